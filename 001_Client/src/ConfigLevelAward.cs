using System;

/// <summary>
/// 等级领取奖励
/// </summary>
public class ConfigLevelAward : ConfigBase
{
    /// <summary>
    /// Raw reward strings; each read of Awards reconverts them.
    /// </summary>
    public String[] awards;
    /// <summary>
    /// 如果能领取，就算1级加也算
    /// </summary>
    public int isGet;

    public BaseItemVo[] Awards
    {
        get { return ItemUtil.GetItemsByConfig(awards); }
    }
}
