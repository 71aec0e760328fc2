
/// <summary>
/// 折扣表
/// </summary>
public class ConfigActive : ConfigBase
{
    /// <summary>
    /// 排序:0.折扣 1.热卖 2.赠品 3.超值
    /// </summary>   
    public int sortIndex;
}
