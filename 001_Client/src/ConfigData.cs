/// <summary>
/// A table read from text: the column names, their ConfigDataType codes and the data rows. The
/// rows keep their cells in ConfigCsv.CRow rows of one ConfigCsv, which maps names to columns.
/// </summary>
public class ConfigData : SOBase
{
    public string[] fieldNames;
    public int[] fieldTypes;
    public ConfigSheetLine[] data;

    private ConfigCsv _csv;

    /// <summary>
    /// Made on first use, so fieldNames and fieldTypes must be set before the first row is filled.
    /// </summary>
    public ConfigCsv Csv
    {
        get
        {
            if (_csv == null)
            {
                _csv = new ConfigCsv();
                _csv.Title = fieldNames;
                _csv.FieldType = fieldTypes;
            }
            return _csv;
        }
    }
}
