#region
using System.Collections.Generic;
using System.Reflection;
#endregion

/// <summary>
/// Holds the loaded tables by name. A Config* class reads the table named as the class without
/// "Config" (ConfigStageData reads "StageData"); the common key/value settings are the table
/// "Common" (column 0 the key, column 1 the value).
/// </summary>
public class ConfigManager : Singleton<ConfigManager>
{
    public Dictionary<string, SOBase> configs = new Dictionary<string, SOBase>();

    /// <summary>
    /// New rows on each call, in table order; an absent table gives an empty array.
    /// </summary>
    public T[] GetAllConfig<T>() where T : ConfigBase, new()
    {
        SOBase config;
        if (!configs.TryGetValue(typeof(T).Name.Replace("Config", string.Empty), out config))
        {
            return new T[0];
        }
        // The SOSys* wrappers of ConfigParse.transSysConfig hold their rows already built in list.
        FieldInfo list = config.GetType().GetField("list");
        if (list != null)
        {
            return (T[])list.GetValue(config);
        }
        return ConfigParse.GetAllSysConfig<T>(config as ConfigData);
    }

    /// <summary>
    /// The first row whose id matches, or null.
    /// </summary>
    public T GetConfig<T>(int id) where T : ConfigBase, new()
    {
        T[] all = GetAllConfig<T>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].id == id)
            {
                return all[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The value of a key of the Common table, or null when the key or the table is absent.
    /// </summary>
    public string GetCommmonValue(string key)
    {
        SOBase config;
        configs.TryGetValue("Common", out config);
        ConfigData data = config as ConfigData;
        for (int i = 0; data != null && i < data.data.Length; i++)
        {
            if (key.Equals(data.data[i].GetData(0, ConfigDataType.UNKNOWN)))
            {
                return (string)data.data[i].GetData(1, ConfigDataType.UNKNOWN);
            }
        }
        return null;
    }

    public void RemoveConfig(string name)
    {
        configs.Remove(name);
    }
}
