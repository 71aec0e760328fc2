/*
 * Stun state: on entry it removes any speed boost and, when DizTime is positive, plays the idle
 * animation and marks the role Dizzing. Each frame it zeroes horizontal speed and adds gravity
 * while airborne. Once more than DizTime seconds have passed, it sets DizSlow and switches to Run,
 * so the role leaves the stun still slowed.
 */
using UnityEngine;

public class StatesDizziness : FSMState<RoleControl,RoleStatusEnum>
{
    private CharacterController _characterControl;
    private Vector3 _moveDir;
    private float _enterTime;
    public override RoleStatusEnum StateID
    {
        get { return RoleStatusEnum.Dizziness; }
    }
    public override void Enter()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Enter StatesDizziness");
        }
        if (_characterControl == null)
        {
            _characterControl = entity.GetCharacterControl();
        }
        if (entity.DizTime > 0)
        {
            entity.PlayAnimator(RoleStatusEnum.Idle);
            entity.DizzinStatus = DizzinStatusEnum.Dizzing;
        }
        entity.AddSpeed = 0;

        // MoveCheck measures elapsed time from this value. With DizTime 1.5 and entry at 10.0, the
        // switch to Run happens on the first frame after 11.5.
        _enterTime = Time.time;

        if(entity.IsSelf)
        {
            EventManager.Send(EventIdx.RoleSpeedState, 0);
            EventManager.Send(EventIdx.RoleChangeColorResult, 0);
        }
    }
    public override void Execute()
    {
        Move();

        MoveCheck();
    }

    private void Move()
    {
        if (!_characterControl.isGrounded)
        {
            entity.MoveDir.y -= entity.Gravity * Time.deltaTime;
        }
        entity.MoveDir.x = 0;
        _characterControl.Move(entity.MoveDir * Time.deltaTime);
    }

    private void MoveCheck()
    {
        if ((Time.time - _enterTime) > entity.DizTime)
        {
            entity.DizzinStatus = DizzinStatusEnum.DizSlow;
            entity.ChangeState(RoleStatusEnum.Run, true);
        }
    }
    public override void Exit()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Exit StatesDizziness");
        }
    }
}
