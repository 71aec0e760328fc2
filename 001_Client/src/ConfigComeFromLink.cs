
/// <summary>
/// 物品来源界面跳转
/// </summary>
public class ConfigComeFromLink : ConfigBase
{
     /// <summary>
     /// Kept as one raw string; this class does not split it.
     /// </summary>
     public string typeIds;
     public string subPanelName;
     public string subTabName;
}
