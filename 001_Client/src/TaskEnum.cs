#region
using Client;

#endregion

/// <summary>
/// Task categories; the values are not contiguous.
/// </summary>
public enum TaskType
{
    Non = 0,
    Main = 1, //主线
    Sub = 7, //支线
    Daily = 3, //日常
    Act = 5, //活动
    Xing = 9,//星石
    ActDaily = 6,//活动日常
    Fortune = 11, //运势
    Loop = 13, //循环任务
    Adventure = 15, //历练
    Treasure = 16, //宝图
    NewTreasure = 18, //藏宝图
    TeamLoop = 19, //组队循环
    SingleLoop = 20, //单人循环
    FamilyLoop = 21, //工会循环
    WeekLoop = 22,  //周活动任务循环
}

/// <summary>
/// How task rewards are granted.
/// </summary>
public enum TaskAwardType
{
    Default = 0,//标准奖励
    CareerLimit = 1,//职业限制
}

//---------------------------------------------
//任务模块类型 1000以上
public enum TaskModelType
{
    PassLevel = 1001,//通过关卡

}

//---------------------------------------------
public enum TaskActionType
{
    None = 0,
}

/// <summary>
/// Behaviour of timed tasks.
/// </summary>
public enum TimeTaskType
{
    Default = 0,//常规，需要领取奖励任务

    None = 1,//无操作

    Accept = 2,//接受任务

    Daily = 3,//每日任务
}
