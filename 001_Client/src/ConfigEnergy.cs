/// <summary>
/// Row of ten text values; sortKey parses value4 as an integer on every read and throws if it is
/// not one.
/// </summary>
public class ConfigEnergy : ConfigBase
{
    public string value1;
    public string value2;
    public string value3;
    public string value4;
    public string value5;
    public string value6;
    public string value7;
    public string value8;
    public string value9;
    public string value10;

    public int sortKey { get { return int.Parse(value4); } }
}
