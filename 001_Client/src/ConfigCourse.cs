/// <summary>
/// Activity entry shown in the activity list; fields are filled from a spreadsheet row by name.
/// </summary>
public class ConfigCourse : ConfigBase
{
    /// <summary>
    /// 图标名称（加载/ui/Main/1001Home/activity/{图标名称}.png）
    /// </summary>
    public string icon;
    /// <summary>
    /// 活动类型编号
    /// </summary>
    public int typeid;
    /// <summary>
    /// 活动类别 1为日常；2为商业；3为福利；4为通用；5为跨服
    /// </summary>
    public int type;
    /// <summary>
    /// 排序等级（优先级低的排前面，当低的等级相同时，排序条件为跳转功能ID）
    /// </summary>
    public int level;
    /// <summary>
    /// 开放条件u
    /// </summary>
    public int condition;
    /// <summary>
    ///  核对排序规则时使用的钻石或铜币消耗数值
    /// </summary>
    public int coinNum;
    /// <summary>
    /// 描述 （以ToolTips方式显示）
    /// </summary>
    public string desc;
    /// <summary>
    /// 通用活动奖励类型（若为空白则显示跳转与积分公式，有奖励则优先显示奖励）
    /// </summary>
    public int awardType;
    /// <summary>
    /// 通用活动参与后的获得数量
    /// </summary>
    public int awardNum;
    /// <summary>
    /// Second reward pair, read alongside awardType and awardNum.
    /// </summary>
    public int awardType2;
    public int awardNum2;
    /// <summary>
    /// 开始条件
    /// </summary>
    public int startCondition;
    /// <summary>
    /// 完成次数
    /// </summary>
    public int completionNum;
    /// <summary>
    /// 完成方式
    /// </summary>
    public int completionType;
    /// <summary>
    /// 耗时
    /// </summary>
    public int completionTime;
    /// <summary>
    ///功能跳转参数 功能ID +“#”+ 参数 + “#” + 次要参数
    /// 7#40008=经验袋使用次数#xpconsumelimit;
    /// 开启更多#属性精通#"{""C"":[[1,""all"",""all"",2]],""S"":{}}"
    /// </summary>
    public string action;

}
