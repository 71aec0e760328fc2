/// <summary>
/// Dead state for a role: it logs entry and exit for the local role when logging is on, and each
/// frame it applies no movement or gravity.
/// </summary>
public class StatesDead : FSMState<RoleControl,RoleStatusEnum>
{
    public override RoleStatusEnum StateID
    {
        get { return RoleStatusEnum.Dead; }
    }
    public override void Enter()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Enter StatesDead");
        }
    }
    public override void Execute()
    {

    }

    public override void Exit()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Exit StatesDead");
        }
    }
}
