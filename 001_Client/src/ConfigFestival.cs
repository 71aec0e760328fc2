using System; 
using System.Collections.Generic;

/// <summary>
/// 节日表 kaifu|折扣模板1|显示时间:-4
/// </summary>
public class ConfigFestival : ConfigBase
{
    /// <summary>
    /// 描述
    /// </summary>
    public string desc;
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public int startTime;
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public int endTime;
    /// <summary>
    /// 跳转链接id
    /// </summary>
    public int[] linkIdArry;
    /// <summary>
    /// 跳转链接名字
    /// </summary>
    public string[] linkLabelArry;
    /// <summary>
    /// 开放等级
    /// </summary>
    public int level;
    /// <summary>
    /// 活动背景图
    /// </summary>
    public string bgPath;
    /// <summary>
    /// 图片
    /// </summary>
    public string pic;
    /// <summary>
    /// Second picture path, loaded the same way as pic.
    /// </summary>
    public string pic2;
    /// <summary>
    /// 活动时间
    /// </summary>
    public string timeStr;
    /// <summary>
    /// 活动排序
    /// </summary>
    public int sortIndex;
    /// <summary>
    /// When true the festival is shown as upcoming, and its items report state 0.
    /// </summary>
    public bool IsPrep;

    /// <summary>
    /// 当前是第几个按钮，比如第3个（从1开始）
    /// </summary>
    public int curItemBtnKey = -1;
    /// <summary>
    /// 子活动
    /// </summary>
    public List<ConfigFestivalItem> fesItemList = new List<ConfigFestivalItem>();

    /// <summary>
    /// timeStr must hold {0} for the start and {1} for the end, for example "{0}-{1}" gives
    /// "5月1日10时-5月7日22时". Any placeholder above {1} makes string.Format throw.
    /// </summary>
    public String TimeStr
    {
        get
        {
            string startTimeStr = TimeUtil.ConvertIntDateTime(startTime).ToString("M月d日H时");
            string endTimeStr = TimeUtil.ConvertIntDateTime(endTime).ToString("M月d日H时");
            return string.Format(timeStr, startTimeStr, endTimeStr);
        }
    }

}
