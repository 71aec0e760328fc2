
/// <summary>
/// 通用颜色码
/// </summary>
public class ConfigColors : ConfigBase
{
    /// <summary>
    /// Colour code text as given in the table, with no parsing here.
    /// </summary>
    public string color;
}
