/// <summary>
/// Asset container holding an array of ConfigTask records.
/// </summary>
public class SOSysTask : SOBase
{
    public ConfigTask[] list;
}
