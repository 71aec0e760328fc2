/*
 * Decodes its special field from a string into an int-to-int map through
 * StringUtil.ParseStringToPair.
 */
using System.Collections.Generic;
using System.Reflection;

public class ConfigMaxEnchantInfo : ConfigBase
{
    public Dictionary<int, int> materials;

    protected override void DecodeSpecialValue(FieldInfo fi, object value)
    {
        fi.SetValue(this, StringUtil.ParseStringToPair((string)value));
    }

}
