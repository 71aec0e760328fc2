/// <summary>
/// Refinery output per item.
/// </summary>
public class ConfigRefineryItem : ConfigBase
{
    /// <summary>
    /// 该字段为熔炼产生的灵力，为0时产生灵气经验球
    /// </summary>
    public int reiki;
}
