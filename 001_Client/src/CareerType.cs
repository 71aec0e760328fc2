/// <summary>
/// Player careers; values are config ids.
/// </summary>
public enum CareerType
{
	None = 0,
	Caree1 = 10001,//机油
	Career2 = 10002,//失忆
	Career3 = 10003,//远足狂
	Career4 = 10004,//疯头
}
