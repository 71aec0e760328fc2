using System;
using System.Reflection;

/// <summary>
/// One data row of a ConfigData. Each cell is parsed by its column's type into a ConfigCsv.CRow,
/// which hands it back typed (ARRAY cells split on World.SplitFix).
/// </summary>
public class ConfigSheetLine
{
    private string[] _cells;
    private int[] _ints;
    private bool[] _bools;
    private float[] _floats;
    private ConfigCsv.CRow _row;

    public void InitLine(int count)
    {
        _cells = new string[count];
        _ints = new int[count];
        _bools = new bool[count];
        _floats = new float[count];
    }

    /// <summary>
    /// An empty cell leaves a number 0 and a bool false; malformed text throws FormatException.
    /// ENUMString cells are enum names of the property ps[index].
    /// </summary>
    public void SetData(string value, int type, int index, ConfigData data, PropertyInfo[] ps)
    {
        if (_row == null)
        {
            _row = new ConfigCsv.CRow(data.Csv, _cells, _ints, _bools, _floats);
        }
        _cells[index] = value;
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        switch (type)
        {
            case ConfigDataType.INT:
            case ConfigDataType.ENUM:
                _ints[index] = int.Parse(value);
                break;
            case ConfigDataType.ENUMString:
                _ints[index] = Convert.ToInt32(Enum.Parse(ps[index].PropertyType, value, true));
                break;
            case ConfigDataType.BOOL:
                _bools[index] = bool.Parse(value);
                break;
            case ConfigDataType.FLOAT:
                _floats[index] = float.Parse(value);
                break;
        }
    }

    /// <summary>
    /// The cell of column index: type UNKNOWN gives the text as written, any other type the value
    /// of the column's own type (int, bool, float, string, or string[] for ARRAY).
    /// </summary>
    public object GetData(int index, int type)
    {
        if (type == ConfigDataType.UNKNOWN)
        {
            return _cells[index];
        }
        return _row[index];
    }
}
