/// <summary>
/// Integer codes for column value types, stored in ConfigCsv.FieldType and tested by CRow's
/// indexer.
/// </summary>
public class ConfigDataType
{
    public const int UNKNOWN = 0;
    public const int INT = 1;
    public const int BOOL = 2;
    public const int FLOAT = 3;
    public const int LONG = 4;
    public const int DOUBLE = 5;
    public const int STRING = 6;
    public const int ENUM = 7;
    public const int ARRAY = 8;
    public const int CUSTOM = 9;
    public const int DATETIME = 10;
    public const int ENUMString = 11;
}
