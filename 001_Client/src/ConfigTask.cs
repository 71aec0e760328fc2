using System.Reflection;
using System;

/// <summary>
/// Task row. Its static columns come from the table, while the fields marked NonSerialized hold
/// live server state.
/// </summary>
[Serializable]
public class ConfigTask : ConfigBase
{
    /// <summary>
    /// 类型 1 普通 2 日常 3 宗族（废了）
    /// </summary>
    public TaskType Type;

    /// <summary>
    /// 最小接受世界收敛
    /// </summary>
	public int min_lvl;

    /// <summary>
    /// 最大接受世界收敛
    /// </summary>
	public int max_lvl;

    /// <summary>
    /// 前置任务
    /// </summary>
	public int preId;

    /// <summary>
    /// 任务描述
    /// </summary>
	public string TaskDescription;

    /// <summary>
    /// 可以接几次
    /// </summary>
    public int times;
    /// <summary>
    /// 任务接受npc
    /// </summary>
    public int acceptNpcId;
    /// <summary>
    /// 任务接受NPC交流内容
    /// </summary>
    public string acceptNpcTalk;

    /// <summary>
    /// 所在场景
    /// </summary>
	public int taskMapId;

    /// <summary>
    /// 进入场景自动触发的NPC
    /// </summary>
    public int enterStageNpc;

    /// <summary>
    /// 任务提交npc
    /// </summary>
    public int finishNpcId;
    /// <summary>
    /// 任务提交NPC交流内容
    /// </summary>
    public string finishNpcTalk;

    /// <summary>
    /// 创建动态任务的npc
    /// </summary>
    public int dynamicNpc;

    /// <summary>
    /// 指定职业
    /// </summary>
	public CareerType career;

    /// <summary>
    /// 时效任务时间
    /// </summary>
	public int finishTime;

    /// <summary>
    /// 时效任务类型
    /// </summary>
    public TimeTaskType timeTaskType;

    /// <summary>
    /// 开始时间
    /// </summary>
    public string startTime;

    /// <summary>
    /// 接受任务截止时间
    /// </summary>
    public string acceptEndTime;

    /// <summary>
    /// 完成任务截止时间
    /// </summary>
    public string finishEndTime;

    private DateTime _startTimeDT;
    /// <summary>
    /// The text is parsed once and then cached. MinValue serves as the "not parsed" marker, so a
    /// setter assigning MinValue makes the next read reparse. Convert.ToDateTime throws on text it
    /// cannot parse.
    /// </summary>
    public DateTime startTimeDT
    {
        get
        {
            if (string.IsNullOrEmpty(this.startTime))
            {
                return this._startTimeDT;
            }
            if (this._startTimeDT == DateTime.MinValue)
            {
                this._startTimeDT = Convert.ToDateTime(this.startTime);
            }
            return this._startTimeDT;
        }
        set
        {
            this._startTimeDT = value;
        }
    }

    private DateTime _acceptEndTimeDT;
    /// <summary>
    /// Cached the same way as startTimeDT, with MinValue meaning "not parsed yet".
    /// </summary>
    public DateTime acceptEndTimeDT
    {
        get
        {
            if (string.IsNullOrEmpty(this.acceptEndTime))
            {
                return this._acceptEndTimeDT;
            }
            if (this._acceptEndTimeDT == DateTime.MinValue)
            {
                this._acceptEndTimeDT = Convert.ToDateTime(this.acceptEndTime);
            }
            return this._acceptEndTimeDT;
        }
        set
        {
            this._acceptEndTimeDT = value;
        }
    }

    private DateTime _finishEndTimeDT;
    /// <summary>
    /// 完成任务截止时间
    /// </summary>
    public DateTime finishEndTimeDT
    {
        get
        {
            if (string.IsNullOrEmpty(this.finishEndTime))
            {
                return this._finishEndTimeDT;
            }
            if (this._finishEndTimeDT == DateTime.MinValue)
            {
                this._finishEndTimeDT = Convert.ToDateTime(this.finishEndTime);
            }
            return this._finishEndTimeDT;
        }
        set
        {
            this._finishEndTimeDT = value;
        }
    }
    /// <summary>
    /// 任务奖励
    /// </summary>
    public TaskAward[] goodAwards;

    /// <summary>
    /// 经验奖励
    /// </summary>
	public int exp;

    /// <summary>
    /// 体力奖励
    /// </summary>
	public int stam;

    /// <summary>
    /// 铜钱奖励
    /// </summary>
	public int silver;

    /// <summary>
    /// 元宝奖励
    /// </summary>
	public int gold;

    /// <summary>
    ///  绑定元宝奖励
    /// </summary>
    public int goldBind;

    /// <summary>
    /// 绑定灵魂奖励
    /// </summary>
	public int star_soul;

    /// <summary>
    /// 经验是否翻倍,TaskAwardType
    /// </summary>
    public TaskAwardType awardType;

    /// <summary>
    /// 好友赠与
    /// </summary>
	public string bastGift;

    /// <summary>
    /// 任务按钮文字
    /// </summary>
	public string taskBtnLabel;

    /// <summary>
    /// 任务舞台描述
    /// </summary>
	public string taskStageDesc;

    /// <summary>
    /// 任务模型 任务属于哪种类型 界面
    /// </summary>
    public TaskModelType taskModel;
    /// <summary>
    /// A larger acceptTime gives a smaller value, so an ascending sort puts the newest task first.
    /// </summary>
    public int newTask
    {
        get
        {
            return -this.acceptTime;
        }
    }

    /// <summary>
    /// 任务展示的模式，在史记做（废）
    /// </summary>
	public String modelShow;

    /// <summary>
    /// 条件整数（凑数）
    /// </summary>
	public int[] modelArgs;

    /// <summary>
    /// 任务行为类型
    /// </summary>
	public TaskActionType actionType;

    /// <summary>
    /// 跳转场景场景
    /// </summary>
	public String GotoScene;

    /// <summary>
    /// 活动名称（废弃 活动列表没有静态数据了）
    /// </summary>
    public String TabName;

    /// <summary>
    /// 经验展示  奖励展示  nomal/n(废弃）
    /// </summary>
	public String AwardDesc;

    /// <summary>
    /// 显示任务数量
    /// </summary>
	public string taskShow;       // 动态任务数量显示 如 1/5

    /// <summary>
    /// 任务更新/完成状态 1未更新 0已更新/完成（废弃）
    /// </summary>
	public string taskIcon;

    /// <summary>
    /// 显示NPC名字
    /// </summary>
	public string DisplayName;

    /// <summary>
    /// Completed sorts before Finished, then Accepted. Any other state gives 4.
    /// </summary>
    public int order
    {
        get
        {
            if (this.taskStauts == (int)TaskState.Completed)
            {
                return 0;
            }
            else if (this.taskStauts == (int)TaskState.Finished)
            {
                return 1;
            }
            else if (this.taskStauts == (int)TaskState.Accepted)
            {
                return 2;
            }
            return 4;
        }
    }

    /// <summary>
    /// Main, then single, team and family loops. Other types go last with 12.
    /// </summary>
    public int typeOrder
    {
        get
        {
            switch (this.Type)
            {
                case TaskType.Main:
                    return 0;
                case TaskType.SingleLoop:
                    return 1;
                case TaskType.TeamLoop:
                    return 2;
                case TaskType.FamilyLoop:
                    return 3;
                default:
                    return 12;
            }
        }
    }

    /// <summary>
    /// 领取任务的时间点,服务端上送,如果时间不为0则表示是新接任务
    /// </summary>
    public int acceptTime;

    /// <summary>
    /// 排序
    /// </summary>
    public int OderKey;

    [NonSerialized]
    public int SpeclOderKey = 1;

    /// <summary>
    /// Each award is "id,value,bind" or, with 4 parts, "career,id,value,bind"; a bind of 0 means
    /// unbound. Any other part count leaves the award at its default values.
    /// </summary>
    protected override void DecodeSpecialValue(FieldInfo fi, object value)
    {
        // 如果字段是结构体数组类型
        System.Type ft = fi.FieldType;
        if (ft.IsArray)
        {
            string[] strs = (string[])value;
            TaskAward[] taskAwardArray = new TaskAward[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                TaskAward taskAward = new TaskAward();
                string[] awardSubs = strs[i].Split(StringUtil.SplitFixDou);
                if (awardSubs.Length == 3)
                {
                    taskAward.awardId = int.Parse(awardSubs[0]);
                    taskAward.awardValue = int.Parse(awardSubs[1]);
                    taskAward.awardIsBind = int.Parse(awardSubs[2]) != 0;
                }
                else if (awardSubs.Length == 4)
                {
                    taskAward.career = int.Parse(awardSubs[0]);
                    taskAward.awardId = int.Parse(awardSubs[1]);
                    taskAward.awardValue = int.Parse(awardSubs[2]);
                    taskAward.awardIsBind = int.Parse(awardSubs[3]) != 0;
                }
                taskAwardArray[i] = taskAward;
            }
            // 保存解析后的自定义结构体数组
            fi.SetValue(this, taskAwardArray);

        }
        else
        {
            TaskAward taskAward = new TaskAward();
            // A non-array field expects "value,bind" and has no id.
            string[] awardSubs = ((string)value).Split(StringUtil.SplitFixDou);

            taskAward.awardValue = (int.Parse(awardSubs[0]));
            taskAward.awardIsBind = int.Parse(awardSubs[1]) != 0;

            fi.SetValue(this, taskAward);
        }
    }

    /// <summary>
    /// 显示进度
    /// </summary>
    [NonSerialized]
    public int progress;
    /// <summary>
    /// 总数
    /// </summary>
    [NonSerialized]
    public int total;
    /// <summary>
    /// 状态
    /// </summary>
    [NonSerialized]
    public int taskStauts;
    /// <summary>
    /// 刷新次数..
    /// </summary>
    [NonSerialized]
    public int refreshTimes;
    /// <summary>
    /// 10压3的字段
    /// </summary>
    [NonSerialized]
    public int quality;
    /// <summary>
    /// 在循环中是第几圈
    /// </summary>

    [NonSerialized]
    public int loopIndex;
    /// <summary>
    /// 在第几次次圈
    /// </summary>
    [NonSerialized]
    public int subIndex;
    /// <summary>
    /// 当前循环任务状态，1已经领取2已完成3已提交，地下4个都不是，5结束
    /// </summary>
    [NonSerialized]
    public int taskType;
}
