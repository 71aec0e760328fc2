/// <summary>
/// Role-selection state of the LoginManager state machine: Enter and Exit only log, and each
/// Execute calls NetAppLayer.ProcessToc without changing state itself.
/// </summary>
[System.Serializable]
public class NetSelectRole : FSMState<LoginManager, NetStatusEnum>
{
    public NetSelectRole()
    {
        
    }

    public override NetStatusEnum StateID { get { return NetStatusEnum.SelectRole; } }

    public override void Enter()
    {
		Log.Debug("Enter State SelectRole");
    }

    public override void Execute()
    {
        SingletonMonoBehaviour<NetAppLayer>.Instance.ProcessToc();
    }

    public override void Exit()
    {
		Log.Debug("Exit State SelectRole");
    }
}
