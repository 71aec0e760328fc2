/// <summary>
/// 商城购买链接表
/// </summary>
public class ConfigShopBuyLink : ConfigBase
{
    /// <summary>
    /// 商城ID
    /// </summary>
    public int shopID;
    /// <summary>
    /// 商城简称
    /// </summary>
    public string shopName;
}
