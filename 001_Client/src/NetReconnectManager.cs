/// <summary>
/// What the player is told when the link to the game server fails, and the retry limits the login
/// connect uses. A drop during a race is told only when the race is over.
/// </summary>
public class NetReconnectManager : Singleton<NetReconnectManager>
{
    /// <summary>
    /// Connect attempts in the login scene before the failure is reported.
    /// </summary>
    public const int LOGIN_CONNECT_COUNT = 3;

    /// <summary>
    /// Failed first-connect attempts after which a "primary#fallback" address uses its fallback.
    /// </summary>
    public const int LOGIN_CONNECT_COUNT2 = 2;

    /// <summary>
    /// Connect attempts in the other scenes before the failure is reported.
    /// </summary>
    public const int CONNECT_SOCKET_COUNT = 5;

    public bool CanReconnect = true;

    private bool _isShowing;
    private bool _fightOverAlert;

    /// <summary>
    /// A received message could not be decoded: no reconnect, the player logs in again.
    /// </summary>
    public void ShowDataError()
    {
        if (_isShowing)
        {
            return;
        }
        _isShowing = Alert.ShowSingleBtnAlert("数据异常，请重新登录", "确定", () =>
        {
            _isShowing = false;
            Singleton<LoginManager>.Instance.IsDataExption = false;
            Singleton<LoginManager>.Instance.EnterGame();
        }) != null;
    }

    /// <summary>
    /// Offers to connect again, unless the player closed the link or a prompt is already up;
    /// during a race the prompt waits for OnFightOverAlert.
    /// </summary>
    public void ShowReconnectFail()
    {
        if (_isShowing || !CanReconnect || SingletonMonoBehaviour<NetAppLayer>.Instance.IsActiveClose())
        {
            return;
        }
        if (SingletonMonoBehaviour<PanelStage>.Active)
        {
            _fightOverAlert = true;
            return;
        }
        ShowReconnectAlert();
    }

    private void ShowReconnectAlert()
    {
        _isShowing = Alert.Show("与服务器的连接已断开", "重新连接", () =>
        {
            _isShowing = false;
            Singleton<LoginManager>.Instance.EnterGame();
        }, "取消", () =>
        {
            _isShowing = false;
        }) != null;
    }

    /// <summary>
    /// Called when the player's race ends: shows the prompt held back during the race and returns
    /// true, so the result is not shown; false when the link held.
    /// </summary>
    public bool OnFightOverAlert()
    {
        if (!_fightOverAlert)
        {
            return false;
        }
        _fightOverAlert = false;
        ShowReconnectAlert();
        return true;
    }
}
