/// <summary>
/// Tip row with a level defaulting to 0 and an action name defaulting to empty.
/// </summary>
public class ConfigShowGetTips : ConfigBase
{
    /// <summary>
    /// 用于提示升级必备
    /// </summary>
    public int level = 0;
    public string ActionName = string.Empty;
}
