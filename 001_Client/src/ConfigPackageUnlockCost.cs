/// <summary>
/// Item record that also carries its unlock cost.
/// </summary>
public class ConfigPackageUnlockCost : BaseItemVo
{
    /// <summary>
    /// 解锁花费
    /// </summary>
	public int cost;
}
