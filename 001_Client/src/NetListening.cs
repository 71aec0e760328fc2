/// <summary>
/// State for an established connection: each Execute checks NetAppLayer.IsConnected and switches
/// the machine to Disconnect once the link is down; otherwise it calls ProcessToc. Enter and Exit
/// only log.
/// </summary>
[System.Serializable]
public class NetListening : FSMState<LoginManager, NetStatusEnum>
{
    public NetListening()
    {
        
    }

    public override NetStatusEnum StateID { get { return NetStatusEnum.Listening; } }

    public override void Enter()
    {
		Log.Debug("Enter State Listening");
    }

    public override void Execute()
    {
        if (!SingletonMonoBehaviour<NetAppLayer>.Instance.IsConnected())
        {
            entity.ChangeState(NetStatusEnum.Disconnect);
        }
        else
        {
            SingletonMonoBehaviour<NetAppLayer>.Instance.ProcessToc();
        }
    }

    public override void Exit()
    {
		Log.Debug("Exit State Listening");
    }
}
