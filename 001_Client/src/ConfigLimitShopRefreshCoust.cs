/// <summary>
/// Cost to refresh a limited shop.
/// </summary>
public class ConfigLimitShopRefreshCoust : ConfigBase
{
    /// <summary>
    /// 消费
    /// </summary>
    public int coust;
    /// <summary>
    /// 类型，元宝或铜币
    /// </summary>
    public int type;
}
