/*
 * Login state: Enter sends the client login through LoginManager, then each Execute calls
 * ProcessToc and, after ten seconds, closes the connection, switches to Disconnect and reports a
 * login error.
 */
using UnityEngine;

[System.Serializable]
public class NetLogin : FSMState<LoginManager, NetStatusEnum>
{
    float enterTime;
	float addTime;
    public NetLogin()
    {
        
    }

    public override NetStatusEnum StateID { get { return NetStatusEnum.Login; } }

    public override void Enter()
    {
		Log.Debug("Enter State Login");

        entity.ClientLogin(false);

		enterTime = Global.Instance.ServerNowTime;
		addTime = Global.Instance.ServerNowTime;
    }

    public override void Execute()
    {
		SingletonMonoBehaviour<NetAppLayer>.Instance.ProcessToc();

		addTime += Time.deltaTime;

		// Both fields start equal, so this is frame time summed since Enter; e.g. 201 frames of
		// 0.05 s give 10.05.
		if (addTime - enterTime > 10) 
		{
			Log.Debug ("NetLogin 接收m_client_login_toc接口超时");

			SingletonMonoBehaviour<NetAppLayer>.Instance.Close(false);

			entity.ChangeState(NetStatusEnum.Disconnect);

			LoginManager.Instance.OnLoginError ();
		}
    }

    public override void Exit()
    {
		Log.Debug("Exit State Login");
    }
}
