/// <summary>
/// Enchant info row holding a single integer array named pros.
/// </summary>
public class ConfigEnchantInfo : ConfigBase
{
    public int[] pros;
}
