/*
 * Maps a table row onto a record's public fields and properties by reflection, converting cell
 * text to typed values on load and back to text on save. Load keeps the row, Save writes every
 * member back into that same row, and Copy clones a record member by member. Records compare and
 * hash by Key, which defaults to ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

public class ConfigSerDataBase
{

    /// <summary>
    /// 唯一编号
    /// </summary>
    public Int32 ID;
    /// <summary>
    /// 名称
    /// </summary>
    public String Name;

    /// <summary>
    /// Row given to the last Load; Save writes into it and returns null before any Load.
    /// </summary>
    protected ConfigCsv.CRow mRow;

    /// <summary>
    /// Hidden from designer property grids, as are KeyString and LastField.
    /// </summary>
    [Browsable(false)]
    public virtual int Key
    {
        get { return this.ID; }
    }

    /// <summary>
    /// Name of the member GetRowValue last read, so after a failed Load it names the member whose
    /// conversion threw.
    /// </summary>
    private string mLastField = string.Empty;

    [Browsable(false)]
    public virtual string KeyString
    {
        get { return this.ID.ToString(); }
    }

    [Browsable(false)]
    public string LastField
    {
        get { return mLastField; }
    }


    public virtual bool Load(ConfigCsv.CRow row)
    {
        this.mRow = row;
        try
        {
            // Rows not loaded from a file go to MakeFieldValue, which does nothing in this class;
            // an exception there makes Load return false.
            if (!this.mRow.IsLoadFromFile)
            {
                this.MakeFieldValue(this.mRow);
                return true;
            }
        }
        catch (System.Exception)
        {
            return false;
        }
        // GetFields returns public fields only, so private state such as mLastField is never read
        // from the row.
        System.Reflection.FieldInfo[] fis = this.GetType().GetFields();
        int count = fis.Length;
        System.Reflection.FieldInfo fi;
        object oValue;
        for (int i = 0; i < count; i++)
        {
            fi = fis[i];
            try
            {
                oValue = this.GetRowValue(fi.Name, fi.FieldType);
                // Null means an empty cell for a non-string, non-array member, so the member keeps
                // its current value.
                if (oValue != null)
                    fi.SetValue(this, oValue);
            }
            catch (System.Exception)
            {
                // The first failing member stops the load; members set before it keep their new
                // values.
                return false;
            }
        }
        // Public properties go through the same conversion after the fields.
        System.Reflection.PropertyInfo[] pis = this.GetType().GetProperties();
        count = pis.Length;
        System.Reflection.PropertyInfo pi;
        for (int i = 0; i < count; i++)
        {
            pi = pis[i];
            try
            {
                oValue = this.GetRowValue(pi.Name, pi.PropertyType);
                if (oValue != null)
                    pi.SetValue(this, oValue, null);
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        return true;
    }

    public virtual ConfigCsv.CRow Save()
    {
        if (this.mRow == null) return null;
        System.Reflection.FieldInfo[] fis = this.GetType().GetFields();
        int count = fis.Length;
        System.Reflection.FieldInfo fi;
        for (int i = 0; i < count; i++)
        {
            fi = fis[i];
            this.SetRowValue(fi.Name, fi.GetValue(this));
        }
        System.Reflection.PropertyInfo[] pis = this.GetType().GetProperties();
        count = pis.Length;
        System.Reflection.PropertyInfo pi;
        for (int i = 0; i < count; i++)
        {
            pi = pis[i];
            this.SetRowValue(pi.Name, pi.GetValue(this, null));
        }
        return this.mRow;
    }

    public T Copy<T>() where T : ConfigSerDataBase, new()
    {
        T target = new T();
        // Members come from this object's runtime type, so T has to be that type or derive from it
        // for SetValue to accept target.
        System.Reflection.FieldInfo[] fis = this.GetType().GetFields();
        int count = fis.Length;
        System.Reflection.FieldInfo fi;
        for (int i = 0; i < count; i++)
        {
            fi = fis[i];
            // Arrays go through Util.ArrayCopy; every other value is assigned as is, so other
            // reference-typed members end up shared between source and copy.
            if (fi.FieldType.IsArray)
            {
                fi.SetValue(target, Util.ArrayCopy(fi.GetValue(this)));
            }
            else
            {
                //值类型copy
                //string 引用类型copy
                fi.SetValue(target, fi.GetValue(this));
            }

        }
        System.Reflection.PropertyInfo[] pis = this.GetType().GetProperties();
        count = pis.Length;
        System.Reflection.PropertyInfo pi;
        for (int i = 0; i < count; i++)
        {
            pi = pis[i];
            // Properties without a setter, such as Key, are skipped.
            if (pi.CanWrite == false)
                continue;
            if (pi.PropertyType.IsArray)
            {
                pi.SetValue(target, Util.ArrayCopy(pi.GetValue(this, null)), null);
            }
            else
            {
                //值类型copy
                //string 引用类型copy
                pi.SetValue(target, pi.GetValue(this, null), null);
            }

        }
        return target;
    }
    public virtual void MakeFieldValue(ConfigCsv.CRow row)
    {
    }

    /// <summary>
    /// Expects a string array; the int, float and bool kinds parse every element and throw on the
    /// first bad one, String returns the same array, and any other kind returns value unchanged.
    /// </summary>
    public object DecodeArrayValue(object value, int arrayType)
    {
        string[] sValue = (string[])value;
        if (arrayType == (int)ArrayType.int1)
        {
            int[] iValue = new int[sValue.Length];
            int aLen = sValue.Length;
            for (int i = 0; i < aLen; i++)
            {
                iValue[i] = int.Parse(sValue[i]);
            }
            return iValue;
        }
        else if (arrayType == (int)ArrayType.String)
        {
            return sValue;
        }
        else if (arrayType == (int)ArrayType.float1)
        {
            float[] fValue = new float[sValue.Length];
            int aLen = sValue.Length;
            for (int i = 0; i < aLen; i++)
            {
                fValue[i] = float.Parse(sValue[i]);
            }
            return fValue;
        }
        else if (arrayType == (int)ArrayType.bool1)
        {
            bool[] bValue = new bool[sValue.Length];

            int aLen = sValue.Length;
            for (int i = 0; i < aLen; i++)
            {
                bValue[i] = bool.Parse(sValue[i]);
            }
            return bValue;
        }
        else
            return value;
    }

    private object GetRowValue(string name, Type t)
    {
        // Recorded before the lookup so LastField names this member if conversion throws.
        mLastField = name;
        return GetValue((string)mRow[name], t);
    }

    public static object GetValue(string value, System.Type t)
    {
        // Strings pass through unchanged, including null or empty cells.
        if (t == typeof(string)) return value;

        if (t.IsArray)
        {
            Type et = t.GetElementType();
            // An empty cell gives a zero-length array of the element type rather than null;
            // otherwise each piece split on World.SplitFix, with empty pieces dropped, is
            // converted recursively with the element type.
            if (string.IsNullOrEmpty(value)) return System.Array.CreateInstance(et, 0);
            string[] strArr = value.Split(World.SplitFix, StringSplitOptions.RemoveEmptyEntries);
            System.Array arr = System.Array.CreateInstance(et, strArr.Length);
            for (int i = 0; i < strArr.Length; i++)
            {
                arr.SetValue(GetValue(strArr[i], et), i);
            }
            return arr;
        }
        // Empty scalar cells give null, so Load skips them.
        if (string.IsNullOrEmpty(value)) return null;
        if (t.IsEnum)
        {
            // Enum names match case-insensitively.
            return System.Enum.Parse(t, value, true);
        }
        else if (t.Name == "Boolean")
        {
            return bool.Parse(value);
        }
        else if (t.Name == "Int32")
        {
            return int.Parse(value);
        }
        else if (t.Name == "Single")
        {
            return float.Parse(value);
        }
        // Types other than enum, bool, int and float fall through to a boxed int 0.
        return 0;
    }

    private void SetRowValue(string name, System.Object value)
    {
        mRow[name] = SetValue(value);
    }

    public static string SetValue(System.Object value)
    {
        // Null becomes an empty string, bool becomes TRUE or FALSE, and arrays become their
        // converted elements joined by semicolons, e.g. an int array 1, 2, 3 gives "1;2;3".
        if (value == null) return string.Empty;
        if (value is bool)
            return ((bool)value ? "TRUE" : "FALSE");
        if (value is System.Array)
        {
            List<string> strs = new List<string>();
            System.Array arrs = value as System.Array;
            foreach (System.Object o in arrs)
            {
                strs.Add(SetValue(o));
            }
            return string.Join(";", strs.ToArray());
        }
        return value.ToString();
    }

    public override string ToString()
    {
        // Key 5 with Name "Sword" gives "[5]Sword"; with no Name it is just "5".
        if (Name == null) return this.Key.ToString();
        return string.Format("[{0}]{1}", this.Key, this.Name);
    }

    public string ToStringAll()
    {
        string result = string.Empty;
        System.Reflection.FieldInfo[] fis = this.GetType().GetFields();
        // Lists public fields only, one name=value pair per line.
        foreach (System.Reflection.FieldInfo fi in fis)
            result += fi.Name + "=" + fi.GetValue(this) + "\r\n";
        return result;
    }

    public override bool Equals(object obj)
    {
        // Another record is reduced to its Key, so two records with the same Key are equal, and a
        // record also equals a boxed int holding its Key.
        if (obj is ConfigSerDataBase)
            obj = (obj as ConfigSerDataBase).Key;
        return this.Key.Equals(obj);
    }

    public override int GetHashCode()
    {
        // Hashing on Key keeps it consistent with Equals.
        return this.Key.GetHashCode();
    }
}
