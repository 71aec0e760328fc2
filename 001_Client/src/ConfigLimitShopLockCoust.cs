/// <summary>
/// Cost to unlock a limited-shop slot, by currency type and VIP condition.
/// </summary>
public class ConfigLimitShopLockCoust : ConfigBase
{
	/// <summary>
	///消费
	/// </summary>
	public int coust;
    /// <summary>
    /// 类型
    /// </summary>
	public int type;
    /// <summary>
    /// 打折条件
    /// </summary>
    public int vip;
}
