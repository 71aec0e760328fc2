/*
 * Sends the login, create-role and select-role requests and handles the replies, driving
 * LoginManager's state machine. Start builds that machine and Update ticks it each frame. A
 * successful login saves account data locally, then either moves to Listening and selects the
 * first role or moves to CreateRole. A created role moves to Listening too. A successful
 * enter-game reply stores the role in Global and loads the main scene.
 */
using System;

public class LoginModel : BaseModel<LoginModel>
{
	protected override void Start()
	{
		base.Start();
		// Update skips ticking until this has run, and until then LoginManager has no machine for
		// ChangeState.
		this._fsm = Singleton<LoginManager>.Instance.InitFSM();
	}

	private void Update()
	{
		if (this._fsm != null)
		{
			this._fsm.Update();
		}
	}

	protected override void InitTocHandle()
	{
		base.AddTocHandle(typeof(Client.m_client_login_toc), new TocHandle(this.TocClientLogin));
		base.AddTocHandle(typeof(Client.m_client_create_role_toc), new TocHandle(this.TocClientCreateRole));
		base.AddTocHandle(typeof(Client.m_client_select_toc), new TocHandle(this.TocSelectRole));
		base.AddTocHandle(typeof(Client.m_client_enter_game_toc), new TocHandle(this.TocClientEnterGame));
	}

	/// <summary>
	/// The client version is sent as returned, without the "0.0.0" fallback that TosClientLogin
	/// applies.
	/// </summary>
	public void TosUnionClientLogin(string account, int serverId, int agentId, int sdk_type, string name, string token, string ext)
	{
		Client.m_client_login_tos tos = new Client.m_client_login_tos();
		tos.account = account;
		tos.server_id = serverId;
		tos.agent_id = agentId;
		tos.sdk_type = 1;
		if (GameDefine.isActiveSDK)
		{
			tos.is_release = true;
		}
		else
		{
			tos.is_release = false;
		}
		tos.name = name;
		tos.token = token;
		tos.ext = ext;
		tos.client_version = Singleton<LoginManager>.Instance.GetCurVersion();
		tos.device_id = Singleton<LoginManager>.Instance.DeviceId;
		tos.client_info = Singleton<LoginManager>.Instance.ClientInfo;
		tos.cm = 1;
		base.SendTos(tos);
	}

	public void TosClientLogin(string account, int serverId, int agentId, string token = "")
	{
		Client.m_client_login_tos tos = new Client.m_client_login_tos();
		string clientVersion = Singleton<LoginManager>.Instance.GetCurVersion();
		// A version that is null, has no dot or is longer than 20 characters is sent as "0.0.0";
		// "1.2.3" passes, "123" does not.
		if (clientVersion == null || clientVersion.IndexOf(".") == -1 || clientVersion.Length > 20)
		{
			clientVersion = "0.0.0";
		}
		tos.account = account;
		tos.server_id = serverId;
		tos.agent_id = agentId;
		tos.token = token;
		tos.client_version = clientVersion;
		tos.device_id = Singleton<LoginManager>.Instance.DeviceId;
		tos.client_info = Singleton<LoginManager>.Instance.ClientInfo;
		if (GameDefine.isActiveSDK)
		{
			tos.is_release = true;
		}
		else
		{
			tos.is_release = false;
		}
		base.SendTos(tos);
		Log.Debug("TosClientLogin.client_version=" + tos.client_version, null);
	}

	/// <summary>
	/// A reply of another type or with succ false is ignored. Account details are taken from the
	/// reply only while LoginUid is empty, so a later login keeps the first LoginUid and suid and
	/// does not notify the platform again unless LoginUid is cleared.
	/// </summary>
	private void TocClientLogin(object obj)
	{
		Client.m_client_login_toc toc = obj as Client.m_client_login_toc;
		if (toc != null)
		{
			if (toc.succ)
			{
				if (string.IsNullOrEmpty(Singleton<LoginManager>.Instance.LoginUid))
				{
					Singleton<PlatformPlugin>.Instance.LoginSucc(toc.account);
					Singleton<LoginManager>.Instance.LoginUid = toc.account;
					Singleton<Global>.Instance.suid = toc.account;
					if (string.IsNullOrEmpty(Singleton<Global>.Instance.account))
					{
						Singleton<Global>.Instance.account = toc.account;
					}
				}
				Singleton<Global>.Instance.isConnectSuccess = true;
				// The local token is stored only for non-platform logins; the last account is
				// stored either way.
				if (!Singleton<Global>.Instance.loginPlatform)
				{
					Singleton<LocalDataManager>.Instance.SetLocalData("LocalToken", Singleton<Global>.Instance.localToken, UserType.PLAYER);
					Singleton<LocalDataManager>.Instance.Save(UserType.PLAYER);
				}
				Singleton<LocalDataManager>.Instance.SetLocalData("LastAccount", Singleton<Global>.Instance.account, UserType.PLAYER);
				Singleton<LocalDataManager>.Instance.Save(UserType.PLAYER);
				// The state moves before the request is sent, and only the first role is selected
				// when several exist.
				if (toc.roles.Length > 0)
				{
					Singleton<LoginManager>.Instance.ChangeState(NetStatusEnum.Listening);
					this.TosSelectRole(toc.roles[0].role_id);
				}
				else
				{
					RecordMsg.isNewRegister = true;
					Singleton<LoginManager>.Instance.ChangeState(NetStatusEnum.CreateRole);
				}
				Singleton<PlatformPlugin>.Instance.platformLogChooseServer(Singleton<Global>.Instance.selectServerId.ToString());
			}
		}
	}

	public void TosClientCreateRole(int heroType, string roleName, int sex)
	{
		Client.m_client_create_role_tos tos = new Client.m_client_create_role_tos();
		tos.hero_id = heroType;
		tos.role_name = roleName;
		tos.sex = sex;
		base.SendTos(tos);
	}

	private void TocClientCreateRole(object obj)
	{
		Client.m_client_create_role_toc toc = obj as Client.m_client_create_role_toc;
		if (toc != null && toc.succ)
		{
			// IsNewRole and the first guide stage are recorded before the move to Listening.
			Singleton<LoginManager>.Instance.IsNewRole = true;
			Singleton<LoginManager>.Instance.StartGuideStageId = GuideDataManager.FirstStageId;
			Singleton<LoginManager>.Instance.ChangeState(NetStatusEnum.Listening);
			Singleton<PlatformPlugin>.Instance.CreateRoleLog(string.Format("{0},{1}", toc.role_id, toc.role_name));
		}
	}

	public void TosSelectRole(long roleId)
	{
		Client.m_client_select_tos tos = new Client.m_client_select_tos();
		tos.role_id = roleId;
		base.SendTos(tos);
	}

	public void TocSelectRole(object obj)
	{
		Client.m_client_select_toc toc = obj as Client.m_client_select_toc;
		if (!toc.succ)
		{
		}
	}

	public void TocClientEnterGame(object obj)
	{
		// A failed reply, which may lack role_base, changes nothing.
		Client.m_client_enter_game_toc toc = obj as Client.m_client_enter_game_toc;
		if (!toc.succ)
		{
			return;
		}
		Singleton<Global>.Instance.role_id = toc.role_base.role_id;
		Singleton<Global>.Instance.role_attr = toc.role_attr;
		Singleton<Global>.Instance.role_base = toc.role_base;
		Singleton<Global>.Instance.hero = toc.hero;
		RecordMsg.RoleId = toc.role_base.role_id;
		if (toc.succ)
		{
			Log.Debug("成功登录上服务器! role_id=" + toc.role_base.role_id, null);
			Singleton<LoginManager>.Instance.LoadMainScene();
			// ShowAssistant runs from a timer 2 seconds after the main scene load is requested.
			SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(new Action(Singleton<LoginManager>.Instance.ShowAssistant), 2f, true, false);
			Singleton<PlatformPlugin>.Instance.EnterGameLog(string.Empty);
		}
	}

	private FiniteStateMachine<LoginManager, NetStatusEnum> _fsm;
}
