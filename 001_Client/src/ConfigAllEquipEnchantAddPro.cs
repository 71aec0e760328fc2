/*
 * Config row whose specially decoded field gets StringUtil.ParseStringToPair's result, such as the
 * int-to-int materials dictionary.
 */
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 全身装备强化加属性配置
/// </summary>
public class ConfigAllEquipEnchantAddPro : ConfigBase
{
    public  Dictionary<int,int> materials;
	protected override void DecodeSpecialValue(FieldInfo fi, object value)
	{
	    fi.SetValue(this, StringUtil.ParseStringToPair((string)value));
	}
}
