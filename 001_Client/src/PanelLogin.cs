/*
 * Runs the login panel. It shows the chosen server, a server picker and an account entry view, and
 * hands the actual login to LoginManager. InitComponent finds the child controls, wires their
 * clicks, picks the default server through InitServerName and then fills the fixed server buttons
 * from the same list. The selected server id is held in _lastServerId and copied to Global before
 * each login path. The account comes from the saved LastAccount value or from the account field,
 * and a debug button skips login and loads the main scene directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class PanelLogin : SingletonMonoBehaviour<PanelLogin>
{
    private Button _buttonEnter;
    private Button _debugEnter;
    private Button _btnCurServer;
    private Button _accountEnter;
    private Button _btnAccount;
    private Text _lblServerInfo;
    private Text _gameVersion;
    private InputField _inputAccount;
    private GameObject _labTip;
    private GameObject _serverListView;
    private GameObject _accountView;

    private int _lastServerId;
    private ServerNode[] _serverNodes;

    private List<Button> _btnList = new List<Button>();
    private int _status;

    protected override void InitComponent()
    {
        _buttonEnter = transform.Find("Btn_Enter").GetComponent<Button>();
        _btnCurServer = transform.Find("BtnCurServer").GetComponent<Button>();
        _accountEnter = transform.Find("AccountView/Btn_AccountEnter").GetComponent<Button>();
        _btnAccount = transform.Find("BtnAccount").GetComponent<Button>();
        _lblServerInfo = transform.Find("BtnCurServer/Text").GetComponent<Text>();
        _gameVersion = transform.Find("Version").GetComponent<Text>();
        _serverListView = transform.Find("ServerListView").gameObject;
        _accountView = transform.Find("AccountView").gameObject;
        _labTip = transform.Find("AccountView/LabTip").gameObject;
        _inputAccount = transform.Find("AccountView/UserName/InputAccountField").GetComponent<InputField>();
        _debugEnter = transform.Find("Btn_LocalEnter").GetComponent<Button>();
        _gameVersion.text = "版本号:" + LoginManager.Instance.GetCurVersion();

        UIEventListener.Get(_buttonEnter.gameObject).onClick = OnBtnEnterClick;
        UIEventListener.Get(_btnCurServer.gameObject).onClick = OnBtnServerClick;
        UIEventListener.Get(_accountEnter.gameObject).onClick = OnBtnAccountClick;
        UIEventListener.Get(_btnAccount.gameObject).onClick = OnChangeAccount;
        UIEventListener.Get(_serverListView).onClick = OnServerViewClick;
        UIEventListener.Get(_accountView).onClick = OnAccountViewClick;
        UIEventListener.Get(_debugEnter.gameObject).onClick = OnDebugEnter;

        // This must run before the loop below, because the loop reads the _serverNodes it sets.
        InitServerName();

        Transform trans = transform.Find("ServerListView/ServerList");

        int btnCount = trans.childCount;
        Transform temp;

        int curServerNum = _serverNodes.Length;

        for (int i = 0; i < btnCount; i++)
        {
            temp = trans.GetChild(i);
            _btnList.Add(temp.GetComponent<Button>());

            // The server buttons are fixed children of the list: the first ones each get a server
            // and the rest are hidden. With 10 buttons and 3 servers, buttons 0 to 2 are filled
            // and 3 to 9 are hidden, and servers beyond the button count get no button.
            if (i < curServerNum)
            {
                string info = LoginManager.Instance.GetAgentServerIndex(_serverNodes[i].Index) + ":" + _serverNodes[i].server_name;
                temp.Find("Text").GetComponent<Text>().text = info;
                // The server id is stored as the button's name so that OnSelectServer can read it
                // back with TryParse.
                temp.name = _serverNodes[i].server_ID.ToString();
                UIEventListener.Get(temp.gameObject).onClick = OnSelectServer;
            }
            else
            {
                temp.gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        // Platform login starts only while IsPlatformLogined is false, so showing the panel again
        // after a platform login skips it.
        if (!Global.Instance.IsPlatformLogined)
        {
            Singleton<PlatformPlugin>.Instance.platformLogin(string.Empty);
        }

        Log.Debug("OutDir=" + Util.OutDir);
        ConfigLangTxt cCache = Lang.GetConfigLang(1);
    }

    void Update()
    {

    }

    void OnEnable()
    {
        // Both overlay views start closed every time the panel is shown.
        _accountView.SetActive(false);
        _serverListView.SetActive(false);

    }

    public void OpenAccountLoginView(string account = null)
    {
        _accountView.gameObject.SetActive(true);
        // Only a non-empty account overwrites the field; otherwise whatever is already typed
        // stays.
        if (!string.IsNullOrEmpty(account))
        {
            _inputAccount.text = account;
        }
    }

    //点击按钮事件
    private void OnBtnEnterClick(GameObject go)
    {
        Global.Instance.selectServerId = _lastServerId;

        // If CheckLogin refuses, the buttons stay enabled. Once it passes, they are disabled so
        // the login cannot start twice.
        if (!LoginManager.Instance.CheckLogin(true)) return;

        _buttonEnter.enabled = false;
        _btnCurServer.enabled = false;
        LoginManager.Instance.AndroidLogin();
    }

    public void InitServerName()
    {
        ServerNode[] serverNodes = LoginManager.Instance.serverlistResult.serverList.ToArray();
        _serverNodes = serverNodes;

        int serverCount = serverNodes.Length;

        // With an empty list the method stops before touching _lastServerId or the label.
        if (serverCount < 1)
        {
            Log.Error("未获取到服务器列表");
            return;
        }

        StringBuilder builder = new StringBuilder();
        String serverName = null;

        // The default server is chosen in this order: the saved LastServerId, then a random id
        // from the semicolon-separated SelectServerList, then the last node in the list.
        string cache = Singleton<LocalDataManager>.Instance.GetLocalData("LastServerId", UserType.PLAYER);
        if (!string.IsNullOrEmpty(cache))
        {
            _lastServerId = int.Parse(cache);
        }

        if (_lastServerId == 0 && !string.IsNullOrEmpty(LoginManager.Instance.serverlistResult.SelectServerList))
        {
            string[] ServerListStr = LoginManager.Instance.serverlistResult.SelectServerList.Split(';');
            int ranIdx = UnityEngine.Random.Range(0, ServerListStr.Length);
            _lastServerId = int.Parse(ServerListStr[ranIdx]);
        }

        if (_lastServerId == 0)
        {
            // The label is the agent server index, a colon and the server name, and the builder is
            // cleared after each use.
            builder.Append(LoginManager.Instance.GetAgentServerIndex(serverNodes[serverCount - 1].Index));
            builder.Append(":");
            builder.Append(serverNodes[serverCount - 1].server_name);
            serverName = builder.ToString();
            builder.Remove(0, builder.Length);
            _lastServerId = serverNodes[serverCount - 1].server_ID;
        }
        else
        {
            bool isEnure = false;
            // A saved id that is not in the current list falls back to the last node. With ids 3,
            // 5 and 8 and a saved 7, the label and _lastServerId become server 8.
            for (int i = 0; i < serverCount; i++)
            {
                if (_lastServerId == serverNodes[i].server_ID)
                {
                    isEnure = true;
                    builder.Append(LoginManager.Instance.GetAgentServerIndex(serverNodes[i].Index));
                    builder.Append(":");
                    builder.Append(serverNodes[i].server_name);
                    serverName = builder.ToString();
                    builder.Remove(0, builder.Length);
                }
            }

            if (!isEnure)
            {
                builder.Append(LoginManager.Instance.GetAgentServerIndex(serverNodes[serverCount - 1].Index));
                builder.Append(":");
                builder.Append(serverNodes[serverCount - 1].server_name);
                serverName = builder.ToString();
                builder.Remove(0, builder.Length);
                _lastServerId = serverNodes[serverCount - 1].server_ID;
            }
        }

        _lblServerInfo.text = serverName;
    }

    //直接进入本地帐号进入游戏
    private void OnDebugEnter(GameObject go)
    {
        Global.Instance.IsDebugEnter = true;
        if (Global.Instance.IsDebugEnter)
        {
            Global.Instance.role_base = new Client.p_role_base();
            Global.Instance.role_base.role_name = "Debuger";
            Global.Instance.hero = new Client.p_hero();
        }
        StartCoroutine(LoadMainScenes());
    }


    private void LocalEnter()
    {
        string lastAccount = Singleton<LocalDataManager>.Instance.GetLocalData("LastAccount", UserType.PLAYER);

        Global.Instance.selectServerId = _lastServerId;
        // While the account view is open, the typed account takes priority over the saved one.
        // With neither, the account view opens and login waits.
        if (_accountView.activeSelf)
        {
            lastAccount = _inputAccount.text;
        }
        if (string.IsNullOrEmpty(lastAccount))
        {
            OpenAccountLoginView(null);
            return;
        }

        Global.Instance.loginPlatform = false;
        Global.Instance.account = lastAccount;
        // The chosen server id is saved for the next start before the game is entered.
        Singleton<LocalDataManager>.Instance.SetLocalData("LastServerId", Global.Instance.selectServerId.ToString(), UserType.PLAYER);
        Singleton<LocalDataManager>.Instance.Save(UserType.PLAYER);
        LoginManager.Instance.EnterGame();

    }

    private void OnBtnServerClick(GameObject go)
    {
        // The picker opens only when there are at least two servers to choose from.
        if (_serverNodes.Length < 2) return;

        _serverListView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clicking the list's background closes it; the account view below closes the same way.
    /// </summary>
    private void OnServerViewClick(GameObject go)
    {
        _serverListView.SetActive(false);
    }

    private void OnAccountViewClick(GameObject go)
    {
        _accountView.SetActive(false);
    }

    private void OnSelectServer(GameObject go)
    {
        // Reads back the id stored in the button name. If it does not parse, _lastServerId becomes
        // 0.
        int.TryParse(go.name, out _lastServerId);
        Global.Instance.selectServerId = _lastServerId;
        _lblServerInfo.text = go.transform.Find("Text").GetComponent<Text>().text;
        _serverListView.gameObject.SetActive(false);
        string account = string.Empty;
        // With no known account, the account view opens prefilled with the saved one. Otherwise,
        // selecting a server enters the game at once.
        if (string.IsNullOrEmpty(Global.Instance.account))
        {
            account = Singleton<LocalDataManager>.Instance.GetLocalData("LastAccount", UserType.PLAYER);
            OpenAccountLoginView(account);
        }
        else
        {
            LoginManager.Instance.EnterGame();
        }
    }

    //输入账号进入游戏
    private void OnBtnAccountClick(GameObject go)
    {
        string account = _inputAccount.text;

        if (string.IsNullOrEmpty(account))
        {
            _labTip.gameObject.SetActive(true);
            return;
        }
        else
        {
            _labTip.gameObject.SetActive(false);
            // The button is disabled before LocalEnter, so a second click cannot start another
            // login.
            _accountEnter.enabled = false;
            LocalEnter();
        }
    }

    //更换账号按钮
    private void OnChangeAccount(GameObject go)
    {
        string account = Singleton<LocalDataManager>.Instance.GetLocalData("LastAccount", UserType.PLAYER);
        OpenAccountLoginView(account);
    }

    IEnumerator LoadMainScenes()
    {
        // Waits one frame before loading the scene, then sends SwitchToMainScence to a
        // MainController object if one is found.
        yield return 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene("mainScene");
        GameObject mainController = GameObject.Find("MainController");
        if (null != mainController)
        {
            mainController.SendMessage("SwitchToMainScence");
        }
    }

    //获取到服务器列表的回应
    public void OnReGetServerList()
    {
        if (LoginManager.Instance.IsGetServerlist)
        {
            // Repeats the enter click once after a server list has been received again, then
            // clears the flag so later calls do nothing.
            OnBtnEnterClick(_buttonEnter.gameObject);
            LoginManager.Instance.IsGetServerlist = false;
        }
    }
}
