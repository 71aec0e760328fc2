/*
 * Runs the client side of connecting and logging in. InitFSM builds a state machine over six
 * network-state objects and must run before ChangeState. ConnectServer resolves the selected
 * server's address from serverlistResult and has NetAppLayer connect. It retries failures on a
 * 2-second timer and records the outcome in ConnectResult. The Init methods fill Global and
 * RecordMsg from the SDK name and the device; InitDeviceInfo also sets DeviceId and ClientInfo,
 * which LoginModel's login requests read. ClientLogin picks which login request to send, and
 * CheckLogin gates login on the selected server's status.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginManager : Singleton<LoginManager>
{
	/// <summary>
	/// Registers the six state instances held in fields and returns the machine so LoginModel can
	/// tick it. Calling again replaces FSM with a new machine over the same state objects.
	/// </summary>
	public FiniteStateMachine<LoginManager, NetStatusEnum> InitFSM()
	{
		this.FSM = new FiniteStateMachine<LoginManager, NetStatusEnum>(this);
		this.FSM.RegisterState(this._disconnect);
		this.FSM.RegisterState(this._connecting);
		this.FSM.RegisterState(this._login);
		this.FSM.RegisterState(this._createRole);
		this.FSM.RegisterState(this._selectRole);
		this.FSM.RegisterState(this._listening);
		return this.FSM;
	}

	/// <summary>
	/// FSM is null until InitFSM runs, so an earlier call throws NullReferenceException.
	/// </summary>
	public void ChangeState(NetStatusEnum newState)
	{
		this.FSM.ChangeState(newState);
	}

	public void ConnectServer()
	{
		// Calls made while an attempt is in progress are ignored; any other result, including a
		// failure, lets a new attempt start.
		if (this.ConnectResult != ConnectResultType.SocketConnecting)
		{
			Log.Debug("LoginManager ConnectServer", null);
			if (null == this.serverlistResult)
			{
				Log.Debug("null == serverlistResult", null);
				return;
			}
			if (Singleton<Global>.Instance.loginPlatform)
			{
				// The result is set before ConnectToServer because that method can overwrite it at
				// once with SocketConnectFail for a missing node or a malformed address.
				this.ConnectResult = ConnectResultType.SocketConnecting;
				this.ConnectToServer();
			}
			else
			{
				this.ConnectResult = ConnectResultType.SocketConnecting;
				this.ConnectToServer();
			}
		}
	}

	/// <summary>
	/// Also the retry path, reached from ToReconnect without ConnectServer's guard. Problems found
	/// before the socket call set SocketConnectFail here; the socket's own outcome arrives later
	/// through ConnectCallback or ConnectExceptionCallback.
	/// </summary>
	private void ConnectToServer()
	{
		Log.Debug("ConnectToServer() Global.Instance.selectServerId=" + Singleton<Global>.Instance.selectServerId, null);
		if (null == this.serverlistResult)
		{
			Log.Debug("serverlistResult == null", null);
			return;
		}
		ServerNode serverNode = this.serverlistResult.getServerNode(Singleton<Global>.Instance.selectServerId);
		if (null == serverNode)
		{
			Log.Debug("null == node", null);
			this.ConnectResult = ConnectResultType.SocketConnectFail;
			return;
		}
		RecordMsg.Record_Url = serverNode.error_url;
		RecordMsg.Newcomer_Url = serverNode.newComer_url;
		Log.Debug("node.serverIp=" + serverNode.serverIp, null);
		bool useFallback = false;
		string address;
		// serverIp may hold a second address after '#'. It is used only before any connect has
		// succeeded, once _connectCount reaches LOGIN_CONNECT_COUNT2 failures. For example,
		// "hostA:8000#hostB:9000" gives "hostB:9000" in that case and "hostA:8000" otherwise.
		if (this.IsFirstConnect && this._connectCount >= NetReconnectManager.LOGIN_CONNECT_COUNT2 && serverNode.serverIp.IndexOf('#') != -1)
		{
			address = serverNode.serverIp.Split(new char[]
			{
				'#'
			})[1];
			useFallback = true;
		}
		else
		{
			address = serverNode.serverIp.Split(new char[]
			{
				'#'
			})[0];
		}
		// Anything but exactly two non-empty parts fails. "hostA:8000" gives host "hostA" and port
		// 8000, while "hostA" alone gives one part and ends in SocketConnectFail.
		string[] addressParts = address.Split(new char[]
		{
			':'
		}, StringSplitOptions.RemoveEmptyEntries);
		if (addressParts.Length == 2)
		{
			string host = addressParts[0];
			// int.Parse throws FormatException for a non-numeric port; nothing here catches it.
			int port = int.Parse(addressParts[1]);
			// The port is kept only when the fallback address was chosen and is reset to 0
			// otherwise, so a primary attempt clears a port left by a fallback one.
			if (useFallback)
			{
				this.SecondUdpPort = port;
			}
			else
			{
				this.SecondUdpPort = 0;
			}
			Log.Debug("ip=" + host + " port=" + port, null);
			SingletonMonoBehaviour<NetAppLayer>.Instance.SetConnectBack(new Client.ConnectDelegate(this.ConnectCallback));
			SingletonMonoBehaviour<NetAppLayer>.Instance.SetExceptionConnectBack(new Client.ExceptionDelegate(this.ConnectExceptionCallback));
			SingletonMonoBehaviour<NetAppLayer>.Instance.ConnectServer(host, port);
		}
		else
		{
			Log.Debug("strArray.Length =" + addressParts.Length, null);
			this.ConnectResult = ConnectResultType.SocketConnectFail;
		}
	}

	/// <summary>
	/// Success resets the counter and unregisters the connect callback. Clearing IsFirstConnect
	/// stops later attempts from switching to the fallback address.
	/// </summary>
	private void ConnectCallback(bool result)
	{
		Log.Debug("LoginModel ConnectCallback result:" + result, null);
		if (result)
		{
			this.ConnectResult = ConnectResultType.SocketConnectSuccess;
			this._connectCount = 0;
			SingletonMonoBehaviour<NetAppLayer>.Instance.SetConnectBack(null);
			this.IsFirstConnect = false;
		}
		else
		{
			if (!Singleton<NetReconnectManager>.Instance.CanReconnect)
			{
				this._connectCount = 0;
				this.ConnectResult = ConnectResultType.SocketConnectFail;
				return;
			}
			this._connectCount++;
			// The retry limit is LOGIN_CONNECT_COUNT while loginScene is loaded and
			// CONNECT_SOCKET_COUNT elsewhere. With a limit of 3, the first two failures schedule
			// ToReconnect 2 seconds later, and the third resets the counter and reports
			// SocketConnectFail.
			int maxConnectCount = NetReconnectManager.CONNECT_SOCKET_COUNT;
			if (Application.loadedLevelName == "loginScene")
			{
				maxConnectCount = NetReconnectManager.LOGIN_CONNECT_COUNT;
			}
			if (this._connectCount < maxConnectCount)
			{
				SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(new Action(this.ToReconnect), 2f, true, false);
			}
			else
			{
				Log.Debug("LoginModel ConnectCallback " + this._connectCount + "次连接失败后返回", null);
				this._connectCount = 0;
				this.ConnectResult = ConnectResultType.SocketConnectFail;
			}
		}
	}

	private void ConnectExceptionCallback()
	{
		this.ConnectResult = ConnectResultType.SocketConnectFail;
	}

	/// <summary>
	/// Checks CanReconnect again, since it may have changed during the 2 s wait; if it has, the
	/// connect fails as in ConnectCallback.
	/// </summary>
	private void ToReconnect()
	{
		if (!Singleton<NetReconnectManager>.Instance.CanReconnect)
		{
			this._connectCount = 0;
			this.ConnectResult = ConnectResultType.SocketConnectFail;
			return;
		}
		Log.Debug("LoginModel ConnectCallback 第" + this._connectCount + "次重连开始", null);
		this.ConnectToServer();
	}

	public void ResetConnect()
	{
		this.ConnectResult = ConnectResultType.None;
	}

	/// <summary>
	/// Maps GameDefine.SDKName to Global.SdkType, and for some names to agentID, then copies the
	/// record URL, platform type and device identifier into RecordMsg.
	/// </summary>
	public void InitGameInfo()
	{
		GameDefine.Init();
		RecordMsg.device_type = "Android";
		Log.Debug("GameDefine.SDKName:" + GameDefine.SDKName, null);
		Singleton<AgencyManager>.Instance.LoadChatFont();
		string sdkName = GameDefine.SDKName;
		switch (sdkName)
		{
		case "AndroidUnion":
			Singleton<Global>.Instance.SdkType = 1;
			if (Singleton<Global>.Instance.agentID == 1)
			{
				Singleton<Global>.Instance.agentID = 999;
			}
			break;
		case "AndroidTaiwan":
			Singleton<Global>.Instance.SdkType = 0x14;
			break;
		case "Android4399":
			Singleton<Global>.Instance.SdkType = 0;
			break;
		case "IOSSDK4399":
			Singleton<Global>.Instance.SdkType = 0;
			break;
		case "WinPC4399":
			Singleton<Global>.Instance.SdkType = 0x1E;
			Singleton<Global>.Instance.agentID = 1;
			break;
		default:
			Singleton<Global>.Instance.SdkType = 0;
			// Names containing "AndroidUnionGM" carry the agent ID after it. "AndroidUnionGM12"
			// gives SdkType 1 and agentID 12, while a non-numeric remainder makes int.Parse throw.
			if (sdkName.IndexOf("AndroidUnionGM") != -1)
			{
				Singleton<Global>.Instance.SdkType = 1;
				sdkName = sdkName.Replace("AndroidUnionGM", string.Empty);
				Singleton<Global>.Instance.agentID = int.Parse(sdkName);
			}
			break;
		}
		DeviceMemInfo.SetMemorySize();
		RecordMsg.Record_Url = GameDefine.RECORD_URL;
		RecordMsg.pingtaiType = GameDefine.PingTaiType;
		RecordMsg.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
	}

	public void InitDeviceInfo()
	{
		this.DeviceId = SystemInfo.deviceUniqueIdentifier;
		string[] osWords = SystemInfo.operatingSystem.Split(new char[]
		{
			' '
		});
		string osName = string.Empty;
		string osVersion = string.Empty;
		// Only an OS string of three or more space-separated words is parsed. Word 0 is the name,
		// with "iPhone" renamed "IOS", and word 2 is the version, so "iPhone OS 12.1" gives "IOS"
		// and "12.1". Shorter strings leave both empty.
		if (osWords.Length > 2)
		{
			osName = osWords[0];
			osName = osName.Replace("iPhone", "IOS");
			osVersion = osWords[2];
		}
		string screenSize = Screen.width + "*" + Screen.height;
		string network = string.Empty;
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			network = "WIFI";
		}
		else
		{
			network = "CarrierData";
		}
		string deviceType = string.Empty;
		string platform = "android";
		deviceType = "Android";
		platform = "Android";
		RecordMsg.Os = osName;
		RecordMsg.OsVersion = osVersion;
		RecordMsg.DeviceType = deviceType;
		RecordMsg.Screen = screenSize;
		RecordMsg.NetWork = network;
		// Eight fields, the sixth always empty and the last lower-cased, e.g.
		// "IOS;12.1;<model>;Android;1920*1080;;WIFI;android".
		this.ClientInfo = string.Format("{0};{1};{2};{3};{4};{5};{6};{7}", new object[]
		{
			osName,
			osVersion,
			SystemInfo.deviceModel,
			deviceType,
			screenSize,
			string.Empty,
			network,
			platform.ToLower()
		});
	}

	/// <summary>
	/// A normal login sends localToken as both account and token; a cross login sends role_id as
	/// the account with an empty token. With the SDK active and not cross, suid replaces the
	/// account. SdkType 0 uses TosClientLogin; every other SdkType uses TosUnionClientLogin, which
	/// also carries Global.account and ext.
	/// </summary>
	public void ClientLogin(bool isCross = false)
	{
		string account;
		string token = string.Empty;
		if (!isCross)
		{
			account = Singleton<Global>.Instance.localToken;
			token = Singleton<Global>.Instance.localToken;
		}
		else
		{
			account = Singleton<Global>.Instance.role_id.ToString();
		}
		if (Singleton<Global>.Instance.SdkType == 0)
		{
			if (GameDefine.isActiveSDK && !isCross)
			{
				SingletonMonoBehaviour<LoginModel>.Instance.TosClientLogin(Singleton<Global>.Instance.suid, Singleton<Global>.Instance.selectServerId, Singleton<Global>.Instance.agentID, token);
			}
			else
			{
				SingletonMonoBehaviour<LoginModel>.Instance.TosClientLogin(account, Singleton<Global>.Instance.selectServerId, Singleton<Global>.Instance.agentID, token);
			}
		}
		else if (GameDefine.isActiveSDK && !isCross)
		{
			SingletonMonoBehaviour<LoginModel>.Instance.TosUnionClientLogin(Singleton<Global>.Instance.suid, Singleton<Global>.Instance.selectServerId, Singleton<Global>.Instance.agentID, 1, Singleton<Global>.Instance.account, token, Singleton<Global>.Instance.ext);
		}
		else
		{
			SingletonMonoBehaviour<LoginModel>.Instance.TosUnionClientLogin(account, Singleton<Global>.Instance.selectServerId, Singleton<Global>.Instance.agentID, 1, Singleton<Global>.Instance.account, token, Singleton<Global>.Instance.ext);
		}
	}

	public void OnLoginError()
	{
	}

	/// <summary>
	/// Reuses a platform login from under 240 seconds ago, measured from LoginTime set by
	/// OnFnLoginBack, and enters directly. Otherwise, with the SDK active, it requests a platform
	/// login and marks waiteLogin so OnFnLoginBack continues into EnterGame. With neither, nothing
	/// happens.
	/// </summary>
	public void AndroidLogin()
	{
		if (Singleton<Global>.Instance.IsPlatformLogined && Time.realtimeSinceStartup - this.LoginTime < 240f)
		{
			this.EnterGame();
		}
		else if (GameDefine.isActiveSDK)
		{
			this.waiteLogin = 1;
			Singleton<PlatformPlugin>.Instance.platformLogin(string.Empty);
		}
	}

	public void OnFnLoginBack()
	{
		// LoginTime is refreshed on every callback, but the game is entered only while
		// AndroidLogin is waiting. Clearing the flag first keeps a repeated callback from entering
		// twice.
		this.LoginTime = Time.realtimeSinceStartup;
		if (this.waiteLogin == 1)
		{
			this.waiteLogin = 0;
			this.EnterGame();
		}
	}

	/// <summary>
	/// Without platform login, the account name doubles as localToken, which ClientLogin later
	/// sends. The move to Connecting comes last, after RecordMsg has the account, suid and server.
	/// </summary>
	public void EnterGame()
	{
		if (!Singleton<Global>.Instance.loginPlatform)
		{
			Singleton<Global>.Instance.localToken = Singleton<Global>.Instance.account;
		}
		RecordMsg.account = Singleton<Global>.Instance.account;
		RecordMsg.suid = Singleton<Global>.Instance.suid;
		RecordMsg.selectServerId = Singleton<Global>.Instance.selectServerId;
		this.ChangeState(NetStatusEnum.Connecting);
	}

	public void LoadMainScene()
	{
		// LoadScene finishes on the next frame, so this Find searches the objects loaded now, not
		// those of mainScene.
		SceneManager.LoadScene("mainScene");
		GameObject mainController = GameObject.Find("MainController");
		if (null != mainController)
		{
			mainController.SendMessage("SwitchToMainScence");
		}
	}

	public void ShowAssistant()
	{
		Singleton<PlatformPlugin>.Instance.platformStartAssistant(Singleton<Global>.Instance.selectServerId.ToString());
	}

	/// <summary>
	/// Adds the current agent's offset from ServerIndexDic. With an offset of 100 for the agent,
	/// index 3 gives "103"; with no entry it gives "3".
	/// </summary>
	public string GetAgentServerIndex(int index)
	{
		int serverIndex = index;
		if (this.ServerIndexDic.ContainsKey(Singleton<Global>.Instance.agentID))
		{
			serverIndex = index + this.ServerIndexDic[Singleton<Global>.Instance.agentID];
		}
		return serverIndex.ToString();
	}

	/// <summary>
	/// Returns null when selectServerId is 0 or no list is loaded; otherwise returns the first node
	/// with a matching ID, or null.
	/// </summary>
	public ServerNode GetServerNode()
	{
		ServerNode result = null;
		if (Singleton<Global>.Instance.selectServerId != 0 && this.serverlistResult != null)
		{
			ServerNode[] nodes = this.serverlistResult.serverList.ToArray();
			int count = nodes.Length;
			for (int i = 0; i < count; i++)
			{
				if (nodes[i].server_ID == Singleton<Global>.Instance.selectServerId)
				{
					result = nodes[i];
					break;
				}
			}
		}
		return result;
	}

	public ServerNode GetServerNodeById(int serverId)
	{
		if (this.serverlistResult == null)
		{
			return null;
		}
		ServerNode serverNode = null;
		int count = this.serverlistResult.serverList.Count;
		for (int i = 0; i < count; i++)
		{
			ServerNode node = this.serverlistResult.serverList[i];
			if (node.server_ID == serverId)
			{
				serverNode = node;
				break;
			}
		}
		return serverNode;
	}

	public void ReGetServerList()
	{
		this.IsGetServerlist = true;
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.ReLoadServerList();
	}

	/// <summary>
	/// Returns false when the selected server is unknown, under maintenance (isActive 0) or closed
	/// to this agent (isActive 2). It also returns false when more than 300 seconds have passed
	/// since the last refresh made here, and then starts a refresh. Refreshes in the maintenance
	/// and closed cases are limited to one per 3 seconds. _refreshListTime starts at 0, so a first
	/// call 400 seconds after startup on an open server refreshes and returns false. msgId is only
	/// logged.
	/// </summary>
	public bool CheckLogin(bool checkTime = true)
	{
		bool result = true;
		int msgId = 0;
		ServerNode serverNodeById = this.GetServerNodeById(Singleton<Global>.Instance.selectServerId);
		if (serverNodeById == null)
		{
			msgId = 1;
			result = false;
		}
		else
		{
			// Agent IDs are compared as strings. A match writes isActive 2 into the cached node
			// itself, so later lookups of that node see it closed as well.
			int unOpenCount = serverNodeById.unOpenAgentList.Length;
			if (unOpenCount > 0)
			{
				string agentId = Singleton<Global>.Instance.agentID.ToString();
				for (int i = 0; i < unOpenCount; i++)
				{
					if (serverNodeById.unOpenAgentList[i] == agentId)
					{
						serverNodeById.isActive = 2;
						break;
					}
				}
			}
		}
		if (serverNodeById != null && serverNodeById.isActive == 0)
		{
			SingletonMonoBehaviour<TipManager>.Instance.ShowTip("服务器维护中", ColorEnum.White, true);
			if (Time.realtimeSinceStartup - this._refreshListTime > 3f)
			{
				this._refreshListTime = Time.realtimeSinceStartup;
				this.ReGetServerList();
			}
			msgId = 2;
			result = false;
		}
		else if (serverNodeById != null && serverNodeById.isActive == 2)
		{
			if (!string.IsNullOrEmpty(serverNodeById.msg))
			{
				Alert.ShowSingleBtnAlert(serverNodeById.msg, "确定", null);
			}
			result = false;
			msgId = 3;
			if (Time.realtimeSinceStartup - this._refreshListTime > 3f)
			{
				this._refreshListTime = Time.realtimeSinceStartup;
				this.ReGetServerList();
			}
		}
		else if (serverNodeById != null && Time.realtimeSinceStartup - this._refreshListTime > 300f)
		{
			this._refreshListTime = Time.realtimeSinceStartup;
			this.ReGetServerList();
			result = false;
			msgId = 5;
		}
		if (GameDefine.isShowLog)
		{
			Log.Debug("CheckLogin = " + result + " , msgid =" + msgId, null);
		}
		return result;
	}

	public string GetCurVersion()
	{
		return GameDefine.apkVersion;
	}

	public void LoginReset(bool isActive = true)
	{
		this.IsDataExption = false;
		this.ResetConnect();
		SingletonMonoBehaviour<NetAppLayer>.Instance.Close(isActive);
		this.ChangeState(NetStatusEnum.Disconnect);
	}

	public NetStatusEnum LoginState = NetStatusEnum.Login;

	public NetStatusEnum ListeningState = NetStatusEnum.Listening;

	private NetDisconnect _disconnect = new NetDisconnect();

	private NetConnecting _connecting = new NetConnecting();

	private NetLogin _login = new NetLogin();

	private NetCreateRole _createRole = new NetCreateRole();

	private NetSelectRole _selectRole = new NetSelectRole();

	private NetListening _listening = new NetListening();

	public NetStatusEnum DisconnectState;

	public ConnectResultType ConnectResult;

	public ServerlistAnalyse serverlistResult;

	public int SecondUdpPort;

	public bool IsFirstConnect = true;

	public Dictionary<int, int> ServerIndexDic = new Dictionary<int, int>();

	public bool IsDataExption;

	public bool IsSuptlogout;

	public float LoginTime;

	public bool IsLoginBeforLogDone;

	public string LoginUid = string.Empty;

	public string DeviceId;

	public string ClientInfo;

	private FiniteStateMachine<LoginManager, NetStatusEnum> FSM;

	/// <summary>
	/// Consecutive failed connects; reset on success, on giving up, and when reconnecting is
	/// disallowed.
	/// </summary>
	private int _connectCount;

	/// <summary>
	/// 1 while AndroidLogin waits for the platform login callback, else 0.
	/// </summary>
	private int waiteLogin;

	public int StartGuideStageId;

	public bool IsNewRole;

	public bool IsGetServerlist;

	private float _refreshListTime;
}
