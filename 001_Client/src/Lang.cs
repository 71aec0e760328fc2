/*
 * Holds the language text table and fills string fields by reflection. Parse copies every
 * ConfigLangTxt from ConfigManager into a static id map and then removes the LangTxt config, so
 * GetMessage and GetConfigLang work only after Parse. The two instance parse overloads copy values
 * into the public fields of the runtime type whose names match keys. One reads SpecialTxtData
 * name/info arrays and the other reads key=value text lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class Lang
{
    private static Dictionary<int, ConfigLangTxt> _dic;
    public Lang()
    {
    }
    public static Dictionary<int, ConfigLangTxt> Dic
    {
        get { return _dic; }
    }

    public static string GetMessage(int id)
    {
        // _dic is null until Parse finds data, so calling this earlier throws; ids of zero or
        // below return empty.
        if (id > 0 && _dic.ContainsKey(id))
            return _dic[id].name;

        return string.Empty;
    }

    public static ConfigLangTxt GetConfigLang(int id)
    {
        if (id > 0 && _dic.ContainsKey(id))
            return _dic[id];

        return null;
    }

    public static void Parse()
    {
        ConfigLangTxt[] data = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigLangTxt>();
        if (data != null && data.Length > 0)
        {
            int n = data.Length;
            _dic = new Dictionary<int, ConfigLangTxt>(n);

            for (int i = 0; i < n; i++)
            {
                ConfigLangTxt item = data[i];
                // A duplicate id makes Add throw before the config is removed.
                _dic.Add(item.id, item);
            }
            Singleton<ConfigManager>.Instance.RemoveConfig("LangTxt");
        }
    }

    public void parse(SpecialTxtData txtData)
    {
        if (txtData == null)
        {
            return;
        }
        System.Type type = this.GetType();
        FieldInfo[] fields = type.GetFields();
        int fieldLen = fields.Length;

        Dictionary<string, string> dic = new Dictionary<string, string>();
        // name and info are paired by index, and a repeated name makes Add throw.
        for (int i = 0; i < txtData.name.Length; i++)
        {
            dic.Add(txtData.name[i], txtData.info[i]);
        }
        for (int i = 0; i < fieldLen; i++)
        {
            FieldInfo field = fields[i];
            string name = field.Name;
            if (dic.ContainsKey(name))
            {
                field.SetValue(this, dic[name]);
            }
        }
    }

    public void parse(string text)
    {
        if (text == null)
        {
            return;
        }
        System.Type type = this.GetType();
        FieldInfo[] fields = type.GetFields();
        char[] lineSeparators = { '\r', '\n' };
        char[] keyValueSeparator = { '=' };
        Dictionary<string, string> dic = new Dictionary<string, string>();

        string[] infos = text.Split(lineSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        int len = infos.Length;
        for (int i = 0; i < len; i++)
        {
            // Only lines that split into exactly two non-empty parts count, so a=b is kept while
            // a=, =b and a=b=c are skipped; a repeated key throws.
            string[] temp = infos[i].Split(keyValueSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            if (temp.Length == 2)
            {
                dic.Add(temp[0], temp[1]);
            }
        }

        len = fields.Length;
        for (int i = 0; i < len; i++)
        {
            FieldInfo field = fields[i];
            string name = field.Name;
            if (dic.ContainsKey(name))
            {
                field.SetValue(this, dic[name]);
            }
        }
        dic.Clear();
    }
}
[System.Serializable]
public class ConfigLangTxt : ConfigBase
{
    public bool isFriendly;
    public int msgType;
    public List<int> langFilterList = new List<int>();
    protected override void DecodeSpecialValue(FieldInfo fi, object value)
    {
        string content = value.ToString();
        if (string.IsNullOrEmpty(content))
        {
            return;
        }
        // Accepts ids joined by '|'; for example, 3|5|3 adds 3 and 5 once each. The field argument
        // is not used, and non-numeric text makes int.Parse throw.
        string[] idArr = content.Split('|');
        for (int i = 0; i < idArr.Length; i++)
        {
            Debug.LogError(idArr[i]);
            int id = int.Parse(idArr[i]);
            if (langFilterList.Contains(id))
            {
                continue;
            }
            langFilterList.Add(id);
        }
    }
}
