/// <summary>
/// 时装
/// </summary>
public class ConfigBadge : BaseItemVo
{
}
