/*
 * Keeps two in-memory lists of string key/value pairs: user data loaded lazily from
 * LocalData/data.txt under the persistent data path, and stage data parsed from the StageCfg
 * string. Get, set and delete each load their list on first use through ReadData, which feeds
 * PraseData. Changes stay in memory until Save writes the list back as {key,val} entries joined by
 * a comma and a line break. Stage data is read from StageCfg but written to stageData.txt, so
 * StageCfg must be assigned before the first stage access. A login account can also be kept in a
 * text file at a relative path.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class LocalDataManager : Singleton<LocalDataManager>
{
	/// <summary>
	/// Type codes accepted by the type parameters; any other value makes GetLocalData return null
	/// and SetLocalData do nothing.
	/// </summary>
	public const int LocalDataTpye = 0;
	public const int StageDataTpye = 1;
	
    private string LocalDataParth;
	private string StageDataParth;
    private List<LocalData> _localDataList;
	private List<LocalData> _stageDataList;
	public string StageCfg = string.Empty;

    //获取
    public string GetLocalData(string key, int type = LocalDataTpye)
    {
        // Stays null unless a key is found, so a missing key yields null while a null or empty key
        // yields string.Empty.
        string val = null;
		if(type==LocalDataTpye)
		{
	        if (_localDataList == null)
	        {
	            ReadData(LocalDataTpye);
	        }

	        if (String.IsNullOrEmpty(key))
	        {
	            return string.Empty;
	        }

	        // Linear scan; the first entry with an equal key wins.
	        foreach (LocalData data in _localDataList)
	        {
	            if (data.key == key)
	            {
	                return data.val;
	            }
	        }
		}
		else if(type==StageDataTpye)
		{
			 if (_stageDataList == null)
	        {
	            ReadData(StageDataTpye);
	        }

	        if (String.IsNullOrEmpty(key))
	        {
	            return string.Empty;
	        }

	        foreach (LocalData data in _stageDataList)
	        {
	            if (data.key == key)
	            {
	                return data.val;
	            }
	        }
		}
		
        return val;
    }

    //设置
    public void SetLocalData(string key, string val, int type =LocalDataTpye)
    {
		if(type==LocalDataTpye)
		{
	        if (_localDataList == null)
	        {
	            ReadData(LocalDataTpye);
	        }
	        // Updates the first matching entry in place or appends a new one; nothing reaches disk
	        // until Save is called.
	        bool isNewKey = true;
	        foreach (LocalData data in _localDataList)
	        {
	            if (data.key == key)
	            {
	                data.val = val;
	                isNewKey = false;
	                break;
	            }
	        }
	        if (isNewKey)
	        {
	            LocalData ld = new LocalData();
	            ld.key = key;
	            ld.val = val;
	            _localDataList.Add(ld);
	        }
		}
		else if(type ==StageDataTpye)
		{
			if (_stageDataList == null)
	        {
	            ReadData(StageDataTpye);
	        }
	        bool isNewKey = true;
	        foreach (LocalData data in _stageDataList)
	        {
	            if (data.key == key)
	            {
	                data.val = val;
	                isNewKey = false;
	                break;
	            }
	        }
	        if (isNewKey)
	        {
	            LocalData ld = new LocalData();
	            ld.key = key;
	            ld.val = val;
	            _stageDataList.Add(ld);
	        }
		}
    }

    //移除
    public void DeleteKey(string key, int type = LocalDataTpye)
    {
        List<LocalData> dataList=null;
		if(type==LocalDataTpye)
		{
			 if (_localDataList == null)
	        {
	            ReadData(LocalDataTpye);
	        }
			dataList = _localDataList;
		}
		else if(type==StageDataTpye)
		{
			if (_stageDataList == null)
	        {
	            ReadData(StageDataTpye);
	        }
			dataList = _stageDataList;
		}
	
		
 		// Count is captured once, so the loop must break right after RemoveAt. Only the first
 		// entry with the key is removed, and a missing key changes nothing.
 		int count = dataList.Count;
        for (int i = 0; i < count; i++)
        {
            LocalData tlocalData = dataList[i];
            if (tlocalData.key == key)
            {
                dataList.RemoveAt(i);
                break;
            }
        }
    }


    //读取，type（0，本地数据，1关卡配置数据）
    private void ReadData(int type=LocalDataTpye)
    {
		// The list is created before any file access, so after ReadData it is non-null even when
		// nothing could be read, and callers never load it twice.
		if(type==LocalDataTpye)
		{
			if (_localDataList == null)
	        {
	            _localDataList = new List<LocalData>();
	        }
		}
		else if(type==StageDataTpye)
		{
			if (_stageDataList == null)
	        {
	            _stageDataList = new List<LocalData>();
	        }
		}
        string FileName = "data.txt";
		
		// Stage data is never read from disk here; it is parsed from StageCfg instead.
		if(type==StageDataTpye)
		{
			ReadStageData();
			return;
		}

        // Save depends on this path: whenever the local list exists, this line has run, so Save
        // has a directory to write to.
        LocalDataParth = Path.Combine(Util.GetPersistentDataPath, "LocalData");
        // A missing directory is created and left empty, as is a missing file; in both cases the
        // list simply starts empty.
        if (!Directory.Exists(LocalDataParth))
        {
            Directory.CreateDirectory(LocalDataParth);
            return;
        }
        else
        {
            if (!File.Exists(Path.Combine(LocalDataParth, FileName)))
            {
                return;
            }
        }
        string DataContext = File.ReadAllText(Path.Combine(LocalDataParth, FileName), Encoding.UTF8);
	
		 DataContext.Replace("\r\n",string.Empty);
		 
		PraseData(DataContext, type);
    }
	
	//读取关卡配置
	private void ReadStageData()
	{
		// An empty StageCfg leaves the list empty, since PraseData ignores null or empty text.
		string StageContext=StageCfg;
		StageContext.Replace("\r\n",string.Empty);
		PraseData(StageContext,StageDataTpye);
	}	
	

    //保存
    public void Save(int type=LocalDataTpye)
    {
		StringBuilder builder = new StringBuilder();
		if(type==LocalDataTpye)
		{
			 if (_localDataList == null)
	        {
	            return;
	        }
			
			// The last entry gets no trailing separator, so two entries give {a,1},\r\n{b,2}, and
			// an empty list writes an empty file.
			int count = _localDataList.Count;
		    for (int i = 0; i < count; i++)
		    {
		        if (i == count - 1)
		        {
		            builder.AppendFormat("{{{0},{1}}}", _localDataList[i].key, _localDataList[i].val);
		        }
		        else
		        {
		            builder.AppendFormat("{{{0},{1}}},\r\n", _localDataList[i].key, _localDataList[i].val);
		        }
		    }
		
		    string DataFileParth = Path.Combine(LocalDataParth, "data.txt");
	
		    // Write failures are logged and swallowed; the in-memory list is unchanged either way.
		    try
		    {
		        File.WriteAllText(DataFileParth, builder.ToString(), Encoding.UTF8);
		    }
		    catch (Exception e)
		    { Log.Exception(e); }
		    
		}
		else if(type==StageDataTpye)
		{
			if (_stageDataList == null)
	        {
	            return;
	        }
			
			int count = _stageDataList.Count;
		    for (int i = 0; i < count; i++)
		    {
		        if (i == count - 1)
		        {
		            builder.AppendFormat("{{{0},{1}}}", _stageDataList[i].key, _stageDataList[i].val);
		        }
		        else
		        {
		            builder.AppendFormat("{{{0},{1}}},\r\n", _stageDataList[i].key, _stageDataList[i].val);
		        }
		    }
		    
		    // Stage data is saved beside the local data.
		    StageDataParth = Path.Combine(Util.GetPersistentDataPath, "LocalData");
		    string DataFileParth = Path.Combine(StageDataParth, "stageData.txt");
			
			Log.Debug("DataFileParth="+DataFileParth);
			
		    try
		    {
		        File.WriteAllText(DataFileParth, builder.ToString(), Encoding.UTF8);
		    }
		    catch (Exception e)
		    { Log.Exception(e); }	
		}
    }
	
	private void PraseData(string val,int type=LocalDataTpye)
	{
		if(string.IsNullOrEmpty(val))
		{
			return;
		}
		// How the text is split into entries is left to StringUtil.ParseStringToArr.
		string[] dataList = StringUtil.ParseStringToArr(val);
        var counts = dataList.Length;
        int index = 0;
        for (int i = 0; i < counts; i++)
        {
            // Each entry is split at its first comma, so values may contain commas: "hp,10,20"
            // gives key "hp" and value "10,20". An entry with no comma would make Substring throw.
            index = dataList[i].IndexOf(',');
            LocalData data = new LocalData();
            data.key = dataList[i].Substring(0, index);
            data.val = dataList[i].Substring(index + 1);
			// Parsed entries are appended, not merged, so duplicate keys in the text stay as
			// separate entries and lookups see the first one.
			if(type==LocalDataTpye)
			{
            	_localDataList.Add(data);
			}
			else if(type==StageDataTpye)
			{
				_stageDataList.Add(data);	
			}
        }	
	}
	
	/// <summary>
	/// 获取所有的关卡配置数据
	/// </summary>
	public List<LocalData> GetAllStageConfig()
	{
		// Parses StageCfg again onto a new list on every call.
		CleanStageConfig();
		ReadData(StageDataTpye);
		return _stageDataList;
	}
	//清除关卡配置
	public void  CleanStageConfig()
	{
		// The next stage access reparses StageCfg, discarding any unsaved stage edits.
		_stageDataList=null;
	}
	
	/// <summary>
	/// 获取保存的登陆账号
	/// </summary>
	public string GetEditorLoginAccount ()
	{
		// Relative to the process working directory; the result is trimmed and is empty when the
		// file is absent.
		string path = "../LocalRes/LoginAccount.txt";
		string id=string.Empty;
		if (File.Exists(path)) {
			id = File.ReadAllText (path, Encoding.UTF8);
			id = id.Trim();
		}
		return id;
	}
	
	/// <summary>
	/// 保存登陆账号，可以快速登陆
	/// </summary>
	/// <param name="id">登陆账号ID</param>
	public void SetEditorLoginAccount (string id)
	{
		string path="../LocalRes/LoginAccount.txt";
		// Creates the folder and an empty file first; WriteAllText then replaces the content with
		// id.
		if (!File.Exists (path)) {
			if(!Directory.Exists("../LocalRes"))
			{
				Directory.CreateDirectory("../LocalRes");
			}
			StreamWriter streamWriter=File.CreateText(path);
			streamWriter.Flush();
			streamWriter.Close();
		}
		File.WriteAllText(path,id,Encoding.UTF8);
	}
}



/// <summary>
/// One stored pair; the manager reads and writes only key and val.
/// </summary>
public class LocalData
{
    /// <summary>
	/// 存储的KEY值
	/// </summary>
    public string key;
	/// <summary>
    /// 对应的设置或显示,保存的值
	/// </summary>
    public string val;
    /// <summary>
	/// 关卡中文名
	/// </summary>
    public string StageNameCn;
    /// <summary>
	/// index
	///关卡索引
	/// </summary>
	public string index;
}
