/*
 * Online reward row whose array special fields are decoded from item config strings into
 * BaseItemVo arrays.
 */
using System.Reflection;

public class ConfigOnlineAward : ConfigBase
{
    /// <summary>
    /// 奖项
    /// </summary>
    public BaseItemVo[] awards;

    /// <summary>
    /// 如果能领取，就算1级加也算
    /// </summary>
    public int isGet;

    protected override void DecodeSpecialValue(FieldInfo fi, object value)
    {
        System.Type ft = fi.FieldType;
        // Non-array special fields are left unset.
        if (ft.IsArray)
        {
            string[] strs = (string[])value;

            fi.SetValue(this, ItemUtil.GetItemsByConfig(strs));
        }
    }

}
