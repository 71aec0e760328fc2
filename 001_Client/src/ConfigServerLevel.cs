/// <summary>
/// Experience bonus percent for a player level difference range.
/// </summary>
public class ConfigServerLevel : ConfigBase
{
    /// <summary>
    /// 玩家等级最低差距
    /// </summary>
    public int MinLvDiff;
    /// <summary>
    /// 玩家等级最高差距
    /// </summary>
    public int MaxLvDiff;
    /// <summary>
    /// 经验加成百分比
    /// </summary>
    public int ExpPercent;
}
