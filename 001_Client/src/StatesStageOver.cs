/*
 * End-of-stage state: on entry it plays greet if the role finished and lose otherwise, and it
 * marks the role Dizzing. Each frame, an airborne role keeps moving by entity.MoveDir while
 * gravity is added to it.
 */
using UnityEngine;

public class StatesStageOver : FSMState<RoleControl, RoleStatusEnum>
{
    private CharacterController _characterControl;
    private Vector3 _moveDir;
    private float _enterTime;
    public override RoleStatusEnum StateID
    {
        get { return RoleStatusEnum.StageOver; }
    }
    public override void Enter()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Enter StatesStageOver");
        }
        if (_characterControl == null)
        {
            _characterControl = entity.GetCharacterControl();
        }
        if (entity.IsFinish)
        {
            entity.PlayAnimator(RoleStatusEnum.greet);
        }
        else
        {
            entity.PlayAnimator(RoleStatusEnum.lose);
        }
        entity.DizzinStatus = DizzinStatusEnum.Dizzing;
        _enterTime = Time.time;
    }
    public override void Execute()
    {
        // Once the controller reports grounded, no further Move is made, so the role stays where
        // it landed.
        if (_characterControl != null && !_characterControl.isGrounded)
        {
            entity.MoveDir.y -= entity.Gravity * Time.deltaTime;
            _characterControl.Move(entity.MoveDir * Time.deltaTime);
        }
    }

    public override void Exit()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Exit StatesStageOver");
        }
    }
}
