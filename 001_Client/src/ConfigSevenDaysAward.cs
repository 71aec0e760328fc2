using System;

/// <summary>
/// Seven-day reward row. The ID declared here hides the inherited ID.
/// </summary>
public class ConfigSevenDaysAward : ConfigBase
{
	/// <summary>
	///奖励_多个奖励直接用| 隔开即可
	/// </summary>
	public String[] awards;
	/// <summary>
	///领取状态
	/// </summary>
	public int isGet;
    /// <summary>
    ///活动ID
    /// </summary>
    public int ID;
    /// <summary>
    ///目标类型
    /// </summary>
    public int Type;

    /// <summary>
    /// The items are rebuilt on every read.
    /// </summary>
    public BaseItemVo[] Awards
    {
        get { return ItemUtil.GetItemsByConfig(awards); }
    }
}
