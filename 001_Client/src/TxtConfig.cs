/*
 * Key=value settings read from text. Load keeps the text, ignoring null, and Analyze rebuilds the
 * map from it, so lookups find nothing until Analyze has run. GetString and GetInt return the
 * caller's default for missing keys. After dispose the map is null and the instance cannot be
 * analyzed again.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class TxtConfig   
{    
    private string m_Data;
	private Dictionary<string, string> m_mParamMap;


    public TxtConfig()
    {
		m_mParamMap = new Dictionary<string, string> ();
    }
    

    public void Load(string texts){	
		if(texts != null){
			m_Data = texts;
		}
    }
	
    /// <summary>
    /// 分析txt文本
    /// </summary>
    public bool Analyze(){
		if(m_Data == null){
			return false;
		}
		
		//清空数据
		m_mParamMap.Clear();
		
		
		char[] split = new char[]{'\r', '\n'};
		foreach (var line in m_Data.Split(split, StringSplitOptions.RemoveEmptyEntries))
		{
			// Lines starting with # are comments, and other lines with no usable '=' are skipped.
			if(line.IndexOf("#") != 0)
			{
				split = new char[] { '=' };
				// Empty pieces are dropped, so "k=x=y" and "k=x==y" both store x=y under k; a
				// repeated key throws from Add.
				var sline = line.Split(split,StringSplitOptions.RemoveEmptyEntries);
				if (sline.Length == 2)
				{
					m_mParamMap.Add(sline[0], sline[1]);
				}
				//若value中又有“=”,则重组字符串
				if (sline.Length > 2)
				{
					string tempstr = string.Empty;
					for (int i = 1; i < sline.Length; i++)
					{
						if (i != sline.Length - 1)
						{
							tempstr += sline[i] + "=";
						}
						else
						{
							tempstr += sline[i];
						}
					}
					m_mParamMap.Add(sline[0], tempstr);
				}
			}
		}
		return true;
    }
	
    /// <summary>
    /// 搜索并返回string类型
    /// </summary>
    public string GetString(string name, string defaultValue)
    {
        string val;
		if(m_mParamMap.TryGetValue(name, out val))
		{
			return val;
		}
		return defaultValue;
    }
	
	public int GetInt(string name,int defaultValue)
	{
		 string val;
        if (m_mParamMap.TryGetValue(name, out val))
        {
            // Convert.ToInt32 throws on a non-numeric value instead of returning the default.
            return Convert.ToInt32(val);
        }
       return defaultValue;
	}
	
	public override string ToString ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append ("\n");

		foreach (var key in m_mParamMap.Keys)
		{
			sb.AppendFormat ("{0} = {1}\n", key, m_mParamMap[key]);
		}
		return sb.ToString ();
	}
    

    public void dispose()
    {
		if(m_mParamMap != null)
		{			
			m_mParamMap.Clear();
		}
        m_mParamMap = null;
        m_Data = null;
    }    
}
