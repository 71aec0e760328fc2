using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// String helpers: config cell parsing and the race clock texts.
/// </summary>
public static class StringUtil
{
    /// <summary>
    /// The comma that splits the parts of one config entry ("id,value,bind").
    /// </summary>
    public static char[] SplitFixDou = new char[] { ',' };

    public static int Str2Int(string str)
    {
        int value;
        int.TryParse(str, out value);
        return value;
    }

    /// <summary>
    /// The contents of each {...} group: "{a,1},{b,2}" gives "a,1" and "b,2".
    /// </summary>
    public static string[] ParseStringToArr(string str)
    {
        MatchCollection matches = Regex.Matches(str, "\\{([^{}]*)\\}");
        string[] result = new string[matches.Count];
        for (int i = 0; i < matches.Count; i++)
        {
            result[i] = matches[i].Groups[1].Value;
        }
        return result;
    }

    /// <summary>
    /// "id:num|id:num" as a table of num by id.
    /// </summary>
    public static Dictionary<int, int> ParseStringToPair(string str)
    {
        Dictionary<int, int> result = new Dictionary<int, int>();
        if (string.IsNullOrEmpty(str))
        {
            return result;
        }
        string[] pairs = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < pairs.Length; i++)
        {
            string[] kv = pairs[i].Split(':');
            result[Str2Int(kv[0])] = Str2Int(kv[1]);
        }
        return result;
    }

    /// <summary>
    /// Whole seconds as minutes and seconds: 30 gives "00:30".
    /// </summary>
    public static string GetCountMsTime(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Seconds as minutes, seconds and milliseconds: 61.5 gives "01:01.500".
    /// </summary>
    public static string GetCountFmtTime(float seconds)
    {
        int ms = (int)Math.Round(seconds * 1000f);
        return string.Format("{0:D2}:{1:D2}.{2:D3}", ms / 60000, ms / 1000 % 60, ms % 1000);
    }
}
