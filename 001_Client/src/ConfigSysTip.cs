/// <summary>
/// System tip row holding a single tip text.
/// </summary>
public class ConfigSysTip : ConfigBase
{
    public string tip;
}
