 

/// <summary>
/// Plain row holding a title and a description text.
/// </summary>
public class ConfigSpecification : ConfigBase
{
    public string title;
    public string desc;
}
