/*
 * Festival award row; Awards converts the award strings into item objects on every read.
 */
using System;

/// <summary>
/// 节日表 kaifu|折扣模板1
/// </summary>
public class ConfigFestivalAwards : ConfigBase
{
    public String[] awards;

    public BaseItemVo[] Awards
    {
        get
        {
            return ItemUtil.GetItemsByConfig(awards);
        }
    }

}
