using System;

/// <summary>
/// Pattern string for illegal characters.
/// </summary>
public class ConfigRegexFilter : ConfigBase
{
    /// <summary>
    /// 配置的非法字符集
    /// </summary>
    public String reg;
}
