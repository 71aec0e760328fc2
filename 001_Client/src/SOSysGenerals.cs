/// <summary>
/// Asset container holding an array of BaseItemVo records.
/// </summary>
public class SOSysGenerals : SOBase
{
    public BaseItemVo[] list;
}
