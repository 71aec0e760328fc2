using System;

/// <summary>
/// Shop tab names for one shop type. isOpen defaults to 1, which means open.
/// </summary>
public class ConfigShopTab : ConfigBase
{
    /// <summary>
    /// 标签名字
    /// </summary>
    public String[] tabNames;
    /// <summary>
    /// 商城类型
    /// </summary>
    public int type;
    /// <summary>
    /// 标签是否开启
    /// </summary>
    public int isOpen = 1;
}
