/// <summary>
/// Enchant cost row: a gold amount plus an item id and count.
/// </summary>
public class ConfigEnchantCoust : ConfigBase
{
    public int gold;
    public int goodsId;
    public int num;
}
