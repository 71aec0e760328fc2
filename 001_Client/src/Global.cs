/*
 * Holds process-wide login, role and server-clock state in one singleton that other code reads and
 * writes directly. Server time is kept as a base value plus elapsed client time, and the game name
 * is fetched from config once and cached.
 */
using System;

public class Global : Singleton<Global>
{
    #region 平台登录相关属性
    

    public bool isConnectSuccess;
    public bool loginPlatform;
    public int selectServerId =0;

    public string account=string.Empty;
    public string suid = string.Empty;

	public string localToken=string.Empty;
	/// <summary>
	/// Both are taken from AgencyManager when the singleton instance is built, not on each read.
	/// </summary>
	public int localServerID = AgencyManager.GetLocalServerId();
	public int agentID = AgencyManager.GetAgentId();
    public string ext = string.Empty;

    public int SdkType = 0;
    //平台是否登录
    public bool IsPlatformLogined = false; 
    //直接进入游戏
    public bool IsDebugEnter = false;


    #endregion

    #region role info
    public int career;
    public Client.p_hero hero;
    public Client.p_role_attr role_attr;
    public Client.p_role_base role_base;
    public long role_id;
    public int[] titles;
    #endregion

    #region  服务器时间
    private int _serverStartTime;
    private DateTime _clientStartTime;
    public int ServerNowTime
    {
        // Adds whole seconds elapsed on the client clock since the last set, truncated: set to
        // 1000 and read 2.7 s later, it gives 1002.
        get { return _serverStartTime + (int)DateTime.Now.Subtract(_clientStartTime).TotalSeconds; }
        set { _serverStartTime = value; _clientStartTime = DateTime.Now; }
    }
    #endregion

    #region 其他

    private string _gameName;
    public string GetGameName()
    {
        // An empty config result is not cached, so the lookup repeats on the next call.
        if (string.IsNullOrEmpty(_gameName))
        {
            _gameName = Singleton<ConfigManager>.Instance.GetCommmonValue("GameName");
        }
        return _gameName;
    }
    #endregion
}
