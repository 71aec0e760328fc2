/// <summary>
/// Short property naming: a code name, a display name and an abbreviation.
/// </summary>
public class ConfigProSimple : ConfigBase
{
    /// <summary>
    /// 英文属性名（代码中使用）
    /// </summary>
    public string eName;
    /// <summary>
    /// 中文属性名
    /// </summary>
    public string cName;

    /// <summary>
    /// 缩写
    /// </summary>
    public string shortName;
}
