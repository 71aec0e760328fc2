#region

#endregion

//事件类别枚举
public enum EventIdx
{
    /// <summary>
    /// 退出游戏
    /// </summary>
    QuitGame = 0,

    /// <summary>
    /// 运营中转
    /// </summary>
    IflytekTalkCallBack= 1,

    /// <summary>
    /// 结束语音
    /// </summary>
    IflytekEndTalk = 2,

    /// <summary>
    /// 请求语音
    /// </summary>
    ChatVoiceQuery = 3,

    /// <summary>
    /// 请求语音失败
    /// </summary>
    ChatVoiceQueryFail = 4,


    /// <summary>
    /// 播放语音结束
    /// </summary>
    ChatVoicePlayEnd = 5,

    /// <summary>
    /// 主角创建完毕
    /// </summary>
    CreatedRoleGo = 6,

    /// <summary>
    /// 商船玩家创建完毕
    /// </summary>
    CreatedMsRole = 7,

    /// <summary>
    /// 3D场景初始化时
    /// </summary>
    InitScene = 8,

    /// <summary>
    /// 3D场景初始化完成
    /// </summary>
    InitSceneFinish = 9,

    /// <summary>
    /// 切换场景
    /// </summary>
    ChangeScene = 10,

    /// <summary>
    /// 主角加速状态改变
    /// </summary>
    RoleSpeedState = 11,

    /// <summary>
    /// 主角改变人物颜色结果
    /// </summary>
    RoleChangeColorResult = 12,

    /// <summary>
    /// 游戏得分改变事件
    /// </summary>
    ScoreChange = 13,

    /// <summary>
    /// 镜头转动角色特效
    /// </summary>
    CamTriggerRoleAnim = 14,

    /// <summary>
    /// 镜头转动界面效果触发
    /// </summary>
    CamTriggerUIShow = 15,

}
