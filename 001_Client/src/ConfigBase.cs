using System;
using System.Reflection;

/// <summary>
/// Base of a table row. LoadConfigByLine fills each public field from the column of the same
/// name; a field of a type that a cell does not give is handed to DecodeSpecialValue.
/// </summary>
public class ConfigBase : IComparable
{
    public int id;
    public string name;

    public virtual int CompareTo(object obj)
    {
        return id.CompareTo(((ConfigBase)obj).id);
    }

    /// <summary>
    /// value is the cell as its column's type gives it (string, int, string[] …).
    /// </summary>
    protected virtual void DecodeSpecialValue(FieldInfo fi, object value)
    {
    }

    /// <summary>
    /// Fields without a column keep their values. A cell that is not of the field's type is
    /// converted from its text when the field is a string, number, bool, enum or an array of these
    /// (an empty cell then keeps a scalar's value); any other field type is special.
    /// </summary>
    public virtual void LoadConfigByLine(ConfigData data, ConfigSheetLine line)
    {
        FieldInfo[] fields = GetType().GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo fi = fields[i];
            int index = data.Csv.IndexOf(fi.Name);
            if (index < 0)
            {
                continue;
            }
            object value = line.GetData(index, data.fieldTypes[index]);
            Type ft = fi.FieldType;
            Type et = ft.IsArray ? ft.GetElementType() : ft;
            if (ft.IsInstanceOfType(value))
            {
                fi.SetValue(this, value);
            }
            else if (et == typeof(string) || et.IsPrimitive || et.IsEnum)
            {
                object v = ConfigSerDataBase.GetValue((string)line.GetData(index, ConfigDataType.UNKNOWN), ft);
                if (v != null)
                {
                    fi.SetValue(this, v);
                }
            }
            else
            {
                DecodeSpecialValue(fi, value);
            }
        }
    }
}
