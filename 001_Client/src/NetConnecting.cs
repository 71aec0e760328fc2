using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class NetConnecting : FSMState<LoginManager, NetStatusEnum>
{
    float enterTime;
	bool isReconnect;

	public NetConnecting()
    {
        
    }

    public override NetStatusEnum StateID { get { return NetStatusEnum.Connecting; } }

    public override void Enter()
    {
		Log.Debug("Enter State Connecting");

		entity.ConnectServer();

		isReconnect = SingletonMonoBehaviour<NetAppLayer>.Instance.IsReconnect();

		enterTime = Time.realtimeSinceStartup;
    }

    public override void Execute()
    {
        ConnectResultType curConnectResult = entity.ConnectResult;
        if (curConnectResult == ConnectResultType.SocketConnectSuccess)
        {
            if (isReconnect)
            {
				List<object> msgList = SingletonMonoBehaviour<NetAppLayer>.Instance.ProcessToc();

				Log.Debug ("NetConnecting重连状态中接收接口数：" + (msgList == null ? 0 : msgList.Count));

                entity.ChangeState(LoginManager.Instance.DisconnectState);
            }
            else
            {
                entity.ChangeState(LoginManager.Instance.LoginState);
            }

        }
		else if (curConnectResult == ConnectResultType.SocketConnectFail || LoginManager.Instance.IsDataExption)
        {
            entity.ChangeState(LoginManager.Instance.DisconnectState);
        }
    }

    public override void Exit()
    {
		Log.Debug("Exit State Connecting");
    }
}
