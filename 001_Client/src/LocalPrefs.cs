/// <summary>
/// String keys for values kept through LocalDataManager, gathered as constants so that readers and
/// writers share one spelling.
/// </summary>
public class LocalPrefs
{
    /// <summary>
    /// 游戏音乐开关状态（1开 ，0关）
    /// </summary>
    public const string MUSIC_BG_SET = "musicBgSet";
    public const string MUSIC_EFFECT_SET = "musicEffectSet";

    public const string HideOtherRole = "HideOtherRole";////低配置不显示其他玩家
    public const string LocalToken = "LocalToken";//本地登录token
    public const string LastServerId = "LastServerId";//最后进入游戏的服务器ID
    public const string LastAccount = "LastAccount";//最后的账号
    public const string LastSuid = "LastSuid";//三种登录方式时返回的玩家唯一标识
    public const string Password = "Password";//旧账户方式保存的密码
    public const string LastRoleId = "LastRoleId"; //最后登录的角色id

    public const string PlayerNumSet = "playerNumSet";
    public const string BgMusicSet = "BgMusicSet";
    public const string SoundMusicSet = "SoundMusicSet";
    /// <summary>
    /// The stored key is FPSSet, not the field name.
    /// </summary>
    public const string LowFPSSet = "FPSSet";

    public const string EnterApp = "EnterApp";//第一次进入app
    /// <summary>
    /// Written by the login and account-switch callbacks in AndroidActionHandler, together with
    /// LastAccount and LocalToken, which holds the suid.
    /// </summary>
    public const string FNEXT = "FNExt";//flynet里返回的ext
    /// <summary>
    /// Written by Android_PushClientID with the raw id text.
    /// </summary>
    public const string PushClientID = "PushClientID";//推送的clientid
    public const string CreateRole = "CreateRole";//是否是创建角色
    public const string OpenLoudSpeaker = "OpenLoudSpeaker";//是否开启喇叭 语音平台接入
    public const string IsOpenMatch = "IsOpenMatch";//是否排队中

}
