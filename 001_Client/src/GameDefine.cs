/// <summary>
/// The build's settings, read by Init from gameDefine.dat (FirstUtil.AssetsGameDefine, already
/// decoded by the boot part) as key=value lines; flags are 1 for on and 0 for off.
/// </summary>
public static class GameDefine
{
    public static string SDKName = string.Empty;
    public static bool isActiveSDK = false;
    public static bool isShowLog = false;
    public static string SERVERLIST_URL = string.Empty;
    public static string RECORD_URL = string.Empty;
    public static int PingTaiType = 1;
    public static string apkVersion = string.Empty;

    public static void Init()
    {
        TxtConfig config = new TxtConfig();
        config.Load(FirstUtil.AssetsGameDefine);
        config.Analyze();
        SDKName = config.GetString("SDKName", SDKName);
        isActiveSDK = config.GetInt("isActiveSDK", 0) == 1;
        isShowLog = config.GetInt("isShowLog", 0) == 1;
        SERVERLIST_URL = config.GetString("SERVERLIST_URL", SERVERLIST_URL);
        RECORD_URL = config.GetString("RECORD_URL", RECORD_URL);
        PingTaiType = config.GetInt("PingTaiType", PingTaiType);
        apkVersion = config.GetString("apkVersion", apkVersion);
    }
}
