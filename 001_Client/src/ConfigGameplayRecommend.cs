/// <summary>
/// Gameplay recommendation button; it is shown after delaySecs once minLv is reached.
/// </summary>
public class ConfigGameplayRecommend : ConfigBase
{
    //按钮文本描述
    public string btnText;
    //功能跳转字符串
    //7#40008=经验袋使用次数#xpconsumelimit"
    //=== 开启更多#属性精通#{"C":[[1,"all","all",2],"S":{}}
    public string action;
    //显示延迟秒数
    public int delaySecs;
    //其实最低等级
    public int minLv;
}
