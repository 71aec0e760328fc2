//物品类型
public enum ItemType
{
	/// <summary>
	/// 列举所有
	/// </summary>
	All = 0,
	/// <summary>
	/// 装饰
	/// </summary>
	Fashion = 1,
	/// <summary>
	/// 武器
	/// </summary>
	Weapon = 2,
	/// <summary>
	/// 装备
	/// </summary>
	Equip = 3,
	/// <summary>
	/// 宝石
	/// </summary>
	Stone = 4,
	/// <summary>
	/// 道具
	/// </summary>
	Item = 5,
	/// <summary>
	/// 附魔
	/// </summary>
	MagicStone = 6,
	/// <summary>
	/// 材料
	/// </summary>
	Material = 8,
	/// <summary>
	/// 佣兵卡
	/// </summary>
	Partner = 9,
	/// <summary>
	/// 佣兵装备
	/// </summary>
	PartnerEquip = 10,


    XunLu = 11, //寻道装备

    Jewelry = 12, //饰品
}
