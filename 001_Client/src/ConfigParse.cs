/*
 * Turns raw config text into Unity ScriptableObject assets. XML text becomes GuideData or
 * FightNoviceData by file name, and any other name gets a ConfigData holding the text. The
 * WordFilter text file becomes a plain SOBase. transSysConfig turns a ConfigData into a typed
 * asset for five known names by building one ConfigBase object per data row. ReadTextFile reads a
 * file as UTF-8.
 */
using System.IO;
using System.Xml;
using UnityEngine;

public class ConfigParse
{
	/// <summary>
	/// XML转为配置数据格式
	/// </summary>
	public static SOBase CreateConfigDataForXML(string fileName, string xmlText)
    {
        SOBase configdata;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xmlText);
        // Names are matched exactly and case-sensitively, and the two parsed assets get no text
        // here.
        if(fileName == "Guide")
        {
            configdata = ScriptableObject.CreateInstance<GuideData>();
            (configdata as GuideData).ParseXMLToData(doc);
        }else if(fileName == "FightNovice")
        {
            configdata = ScriptableObject.CreateInstance<FightNoviceData>();
            (configdata as FightNoviceData).ParseXMLToData(doc);
        }else
        {
            configdata = ScriptableObject.CreateInstance<ConfigData>();
            configdata.text = xmlText;
        }
		return configdata;
    }
	
	/// <summary>
	/// txt转为配置数据格式
	/// </summary>
	public static SOBase CreateConfigDataForTxt(string fileName, string txt)
	{
        SOBase configdata = null;
		// Any other name yields null.
		if(fileName == "WordFilter")
		{
			configdata = ScriptableObject.CreateInstance<SOBase>();
			configdata.text = txt;
		}
		return configdata;
    }
	
	public static SOBase transSysConfig(ConfigData config, string filename)
	{
		if(filename == "Task")
		{
			ConfigTask[] arrConfig = GetAllSysConfig<ConfigTask>(config);
			SOSysTask SoSys = ScriptableObject.CreateInstance<SOSysTask>();
			SoSys.list = arrConfig;
			return SoSys;
		}
		else if(filename == "Generals")
		{
			BaseItemVo[] arrConfig = GetAllSysConfig<BaseItemVo>(config);
			SOSysGenerals SoSys = ScriptableObject.CreateInstance<SOSysGenerals>();
			SoSys.list = arrConfig;
			return SoSys;
		}
		else if(filename == "EquipConfig")
		{
			EquipVo[] arrConfig = GetAllSysConfig<EquipVo>(config);
			SOSysEquip SoSys = ScriptableObject.CreateInstance<SOSysEquip>();
			SoSys.list = arrConfig;
			return SoSys;
		}
		else if(filename == "Materials")
		{
			ConfigMaterials[] arrConfig = GetAllSysConfig<ConfigMaterials>(config);
			SOSysMaterials SoSys = ScriptableObject.CreateInstance<SOSysMaterials>();
			SoSys.list = arrConfig;
			return SoSys;
		}
		else if(filename == "BaseItemAdd")
		{
			ConfigBaseItemAdd[] arrConfig = GetAllSysConfig<ConfigBaseItemAdd>(config);
			SOSysBaseItemvoAdd SoSys = ScriptableObject.CreateInstance<SOSysBaseItemvoAdd>();
			SoSys.list = arrConfig;
			return SoSys;
		}
		
		
		// Unlisted names return the given ConfigData itself.
		return config;
	}
	
    /// <summary>
    /// Builds one T per row with new T() and LoadConfigByLine, in row order; null data gives null
    /// and zero rows an empty array.
    /// </summary>
    public static T[] GetAllSysConfig<T>(ConfigData datas) where T : ConfigBase, new()
    {
        if (datas != null)
        {
            int len = datas.data.Length;

            T[] AllData = new T[len];

            for (int i = 0; i < len; i++)
            {
                T configdata = new T();
				configdata.LoadConfigByLine(datas, datas.data[i]);
                AllData[i] = configdata;
            }
            return AllData;
        }
        return null;
    }
	
	/// <summary>
	/// 读取xml格式文件
	/// </summary>
	public static string ReadTextFile(FileInfo file)
	{
		
		StreamReader reader = null;
		string text = null;
		
        try
        {
	        // UTF-8 is assumed, though StreamReader still honours a byte order mark at the start.
	        reader = new StreamReader(file.FullName, System.Text.Encoding.UTF8);
	        text = reader.ReadToEnd();
        }
        catch (System.Xml.XmlException ex)
        {
            // Errors are rethrown with the file path and the original stack trace in the message,
            // not as an inner exception.
            throw new System.Xml.XmlException("XML文件格式错误：" + file.FullName + "\r\n" + ex.StackTrace);
        }
        catch (System.IO.IOException ex)
        {
            throw new System.IO.IOException("读取文件出错：" + file.FullName + "\r\n" + ex.StackTrace);
        }
        finally
        {
            // Errors from Close are swallowed, including the null reader left when the constructor
            // failed, so the rethrown error surfaces.
            try { reader.Close(); }
            catch { }
        }

		return text;
	}
}
