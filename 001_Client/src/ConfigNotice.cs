/// <summary>
/// Scheduled notice row: type, title, content, month, day, hour, minute and an active flag
/// defaulting to 0.
/// </summary>
public class ConfigNotice : ConfigBase
{
    public int Type;
    public string Title;
    public string Content;
    public int Month;
    public int Day;
    public int Hour;
    public int Min;
    public int IsActive = 0;
}
