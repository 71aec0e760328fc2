/// <summary>
/// Asset container holding an array of ConfigBaseItemAdd records.
/// </summary>
public class SOSysBaseItemvoAdd : SOBase
{
    public ConfigBaseItemAdd[] list;
}
