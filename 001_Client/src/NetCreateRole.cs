/// <summary>
/// Role-creation state of the LoginManager state machine: on entry it opens the PanelCreateRole
/// panel, but only when the login UI controller exists; each Execute then calls
/// NetAppLayer.ProcessToc without changing state itself.
/// </summary>
[System.Serializable]
public class NetCreateRole : FSMState<LoginManager, NetStatusEnum>
{
    public NetCreateRole()
    {
        
    }

    public override NetStatusEnum StateID { get { return NetStatusEnum.CreateRole; } }

    public override void Enter()
    {
		Log.Debug("Enter State CreateRole");

		if (SingletonMonoBehaviour<LoginUIControler>.Exists)
        {
            SingletonMonoBehaviour<LoginUIControler>.Instance.OpenPanel("PanelCreateRole");
        }
    }

    public override void Execute()
    {
        SingletonMonoBehaviour<NetAppLayer>.Instance.ProcessToc();
      
    }

    public override void Exit()
    {
		Log.Debug("Exit State CreateRole");
    }
}
