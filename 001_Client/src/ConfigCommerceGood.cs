
/// <summary>
/// 商城物品
/// </summary>
public class ConfigCommerceGood : ConfigBase
{
    /// <summary>
    /// Item type id paired with its shop price.
    /// </summary>
    public int typeid;
    public int price;
}
