/// <summary>
/// Tip row holding only a flag named isFriendly.
/// </summary>
public class ConfigTip : ConfigBase
{
    public bool isFriendly;
}
