/*
 * Idle state: plays the idle animation with no color effect and, while the role is airborne, lets
 * it fall by gravity with x and z zeroed. A Jump input does not jump from here. It switches to Run
 * instead and, for the local role, asks an active PanelStage to start its start countdown.
 */
using UnityEngine;

public class StatesIdle : FSMState<RoleControl,RoleStatusEnum>
{
    private CharacterController _characterControl;
    private Vector3 _moveDir;

    public override RoleStatusEnum StateID
    {
        get { return RoleStatusEnum.Idle; }
    }
    public override void Enter()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Enter StatesIdle");
        }

        if (_characterControl == null)
        {
            _characterControl = entity.GetCharacterControl();
        }
        entity.PlayAnimator(RoleStatusEnum.Idle);
        entity.PlayEffect((int)ColorStatus.Null);
    }
    public override void Execute()
    {
        if (_characterControl != null && !_characterControl.isGrounded)
        {
            _moveDir = entity.MoveDir;
            _moveDir.x = 0;
            _moveDir.z = 0;
            // Fall speed is stored back into entity.MoveDir, so it builds up frame by frame until
            // the controller reports grounded.
            _moveDir.y -= entity.Gravity * Time.deltaTime;
            entity.MoveDir = _moveDir;
            _characterControl.Move(_moveDir * Time.deltaTime);
        }
    }

    /// <summary>
    /// Returns true only for Jump, marking that input as consumed; every other input is reported as
    /// unhandled.
    /// </summary>
    public override bool EventHandler(int param)
    {
        bool res = false;
        switch (param)
        {
            case LogicActionType.Jump:
                entity.ChangeState(RoleStatusEnum.Run,true);
                if (entity.IsSelf && SingletonMonoBehaviour<PanelStage>.Active)
                {
                    SingletonMonoBehaviour<PanelStage>.Instance.StartCount((int)CountType.COUNT_START);
                }
                res = true;
                break;
        }
        return res;
    }

    public override void Exit()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Exit StatesIdle");
        }
    }
}
