/// <summary>
/// One level of an energy skill and what it takes to upgrade to it.
/// </summary>
public class ConfigEnergySkill : ConfigBase
{
	/// <summary>
	///技能ID
	/// </summary>
	public int SkillID;
	/// <summary>
	///等级
	/// </summary>
	public int Level;
	/// <summary>
	///家族捐献到达度
	/// </summary>
	public int FamilyDonate;
	/// <summary>
	///升级金钱消耗
	/// </summary>
	public int Gold;
	/// <summary>
	///玩家等级
	/// </summary>
	public int PlayerLevel;
	/// <summary>
	///升级成功率
	/// </summary>
	public int SuccRate;
}
