/// <summary>
/// Extra use button for an item, with a level gate.
/// </summary>
public class ConfigItemUse : ConfigBase
{
    /// <summary>
    /// 按钮标题
    /// </summary>
    public string btnName;
    /// <summary>
    /// 等级限制
    /// </summary>
    public int lvlLimit;
    /// <summary>
    /// 方法或弹窗
    /// </summary>
    public string func;
}
