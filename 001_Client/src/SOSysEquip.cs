/// <summary>
/// Asset container holding an array of EquipVo records.
/// </summary>
public class SOSysEquip : SOBase
{
    public EquipVo[] list;
}
