/// <summary>
/// Asset container holding an array of ConfigMaterials records.
/// </summary>
public class SOSysMaterials : SOBase
{
    public ConfigMaterials[] list;
}
