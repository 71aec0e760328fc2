using System;

/// <summary>
/// Serializable because arrays of it are stored in SOSysBaseItemvoAdd assets.
/// </summary>
[Serializable]
public class ConfigBaseItemAdd : ConfigBase
{
    /// <summary>
    /// 合成后获得的物品ID
    /// </summary>
    public int composeGoodsId;

    /// <summary>
    /// 合成需要的碎片数量
    /// </summary>
    public int composeNeedsNum;

    /// <summary>
    /// 分解返还详情
    /// </summary>
    public string resolveInfo;

    /// <summary>
    /// 糖葫芦花费
    /// </summary>
    public int comcost;

    /// <summary>
    /// 糖葫芦成功数
    /// </summary>
    public int comsucnum;

    /// <summary>
    /// 材料黄金价格
    /// </summary>
    public int goldPrice;
}
