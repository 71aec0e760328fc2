/// <summary>
/// Refinery settings row; the meaning of Value1 depends on the row.
/// </summary>
public class ConfigRefineryCommon : ConfigBase
{
    /// <summary>
    /// 类型为“RefineryBagSize”时，该字段为背包大小
    /// 类型为“RefineryMaxGoods”时，该字段为最大可放物品
    /// 类型为“RefineryOpenBag”时，该字段为开包消费
    /// 类型为“RefineryFusion”时，该字段为熔炼消费
    /// </summary>
    public string Value1;
}
