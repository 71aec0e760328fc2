/// <summary>
/// Asset container holding an array of ConfigLangTxt records.
/// </summary>
public class SOSysLangTxt : SOBase
{
    public ConfigLangTxt[] list;
}
