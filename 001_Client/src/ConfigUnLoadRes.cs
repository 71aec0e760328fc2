/// <summary>
/// Resource unload row holding only an integer type.
/// </summary>
public class ConfigUnLoadRes : ConfigBase
{
    public int type;
}
