/// <summary>
/// Element types of an array column for ConfigSerDataBase.DecodeArrayValue, with the codes of
/// ConfigDataType.
/// </summary>
public enum ArrayType
{
    int1 = ConfigDataType.INT,
    bool1 = ConfigDataType.BOOL,
    float1 = ConfigDataType.FLOAT,
    String = ConfigDataType.STRING,
}
