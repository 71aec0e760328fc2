/*
 * Disconnect state of the LoginManager state machine. On entry it closes the NetAppLayer
 * connection and clears the global connect-success flag. After a data exception it shows the
 * data-error prompt and returns without resetting the connection. Otherwise it resets the
 * connection and shows the reconnect-failure prompt. Execute is empty, so this state does not
 * switch to another state on its own.
 */
using System;

[Serializable]

public class NetDisconnect : FSMState<LoginManager, NetStatusEnum>
{
    public NetStatusEnum nextState = NetStatusEnum.Connecting;

    public NetDisconnect()
    {
        
    }

    public override NetStatusEnum StateID { get { return NetStatusEnum.Disconnect; } }

    public override void Enter()
    {
        Log.Debug("Enter State NetDisconnect");

        SingletonMonoBehaviour<NetAppLayer>.Instance.Close (false);

		Singleton<Global>.Instance.isConnectSuccess = false;

        if (LoginManager.Instance.IsDataExption) 
        {
             NetReconnectManager.Instance.ShowDataError ();
        	// 如果数据异常则不进入重连
        	return;
        }

        ConnectResultType curConnectResult = entity.ConnectResult;

        if (curConnectResult == ConnectResultType.SocketConnectFail)
        {
			NetReconnectManager.Instance.ShowReconnectFail();
        }
        // Reached only when there was no data exception, and after ConnectResult has been read for
        // the check above.
        entity.ResetConnect();

		NetReconnectManager.Instance.ShowReconnectFail();
    }

    public override void Execute()
    {

    }

    public override void Exit()
    {
        Log.Debug("Exit State Disconnect");
    }
}
