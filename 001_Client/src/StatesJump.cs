/*
 * Jump state: on entry it sets the upward speed to JumpValue and plays the rise animation, and
 * each frame it runs MoveCheck and then Move. A Jump input while airborne gives one extra jump,
 * and StopJump ends the reduced gravity of a held jump. After 0.1 seconds, touching ground
 * switches back to Run. In the air, a non-transparent color from CheckColor can cancel the
 * remaining jumps and apply or lift DizSlow. Move also decays the speed boost, picks the jump
 * animation, and pushes speed and position to PanelStage.
 */
using UnityEngine;

public class StatesJump : FSMState<RoleControl, RoleStatusEnum>
{
    private CharacterController _characterControl;
    private bool _isKeepJump;
    /// <summary>
    /// Jumps counted in this airborne phase: 1 after Enter and 2 after the extra jump. A value of 0
    /// means the jumps were cancelled, and Move then stops any upward speed.
    /// </summary>
    private int _jumpNum;
    private Vector3 _moveDir;
    /// <summary>
    /// Stays false for the first 0.1 seconds after Enter. Without it, isGrounded, which still
    /// reflects the last move on the ground, could end the jump on its first frames.
    /// </summary>
    private bool _jumpCheck;
    private bool _isGrounded = true;
    private int _frameCount = 1;
    private float _enterTime;

    private RoleStatusEnum _jumpActStatus;

    public override RoleStatusEnum StateID
    {
        get { return RoleStatusEnum.Jump; }
    }

    public override void Enter()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Enter StatesJump");
        }

        if (_characterControl == null)
        {
            _characterControl = entity.GetCharacterControl();
        }
        _jumpCheck = false;
        _jumpNum = 1;
        _isKeepJump = true;
        _enterTime = Time.time;

        entity.MoveDir.y = entity.JumpValue;

        DoJunmAction(RoleStatusEnum.jump_rise);
    }

    public override void Execute()
    {
        if (!_jumpCheck && (Time.time - _enterTime) > 0.1f)
        {
            _jumpCheck = true;
        }

        MoveCheck();
        Move();
    }

    /// <summary>
    /// Jump is accepted while _jumpNum is below 2: it raises the count, resumes the hold, plays
    /// jump_air and sets the upward speed back to JumpValue, and any further press returns false.
    /// StopJump ends the hold. ChangeColor records the time and returns the result of
    /// OnChangeColor(2).
    /// </summary>
    public override bool EventHandler(int param)
    {
        bool res = false;
        switch (param)
        {
            case LogicActionType.Jump:
                if (_jumpNum < 2)
                {
                    _jumpNum += 1;
                }
                else
                {
                    return false;
                }
                _isKeepJump = true;

                DoJunmAction(RoleStatusEnum.jump_air);

                entity.MoveDir.y = entity.JumpValue;
                res = true;
                break;
            case LogicActionType.StopJump:
                _isKeepJump = false;
                res = true;
                break;
            case LogicActionType.ChangeColor:
                entity.ChangeColorTime = Time.time;
                res = entity.OnChangeColor(2);         
                break;
        }
        return res;
    }
    private void MoveCheck()
    {
        if (_jumpCheck)
        {
            if (_characterControl != null)
            {
                _isGrounded = _characterControl.isGrounded;
            }
            // Landing clears the hold and the jump count before switching to Run.
            if (_isGrounded)
            {
                _isKeepJump = false;
                _jumpNum = 0;
                entity.ChangeState(RoleStatusEnum.Run, true);
            }
            else
            {
                int color = 0;
                if (_jumpNum > 0)
                {
                    color = entity.CheckColor(GlobalColliderType.ACTION);
                }
                // A different non-transparent color, while the role is in the NaN dizzy state,
                // removes the boost and applies DizSlow. Touching the role's own color while
                // slowed lifts DizSlow.
                if (color != (int)ColorEnum.Transparent && entity.DizzinStatus == DizzinStatusEnum.NaN && color != entity.CurColor)
                {
                    entity.AddSpeed = 0;
                    entity.DizzinStatus = DizzinStatusEnum.DizSlow;
                }
                else if (entity.DizzinStatus == DizzinStatusEnum.DizSlow && color == entity.CurColor)
                {
                    entity.DizzinStatus = DizzinStatusEnum.NaN;
                }
                // Any non-transparent color cancels the remaining jumps, reports through
                // SendOpNet, and resets the animation tracker so CheckAction can pick rise or fall
                // again. The rise is actually stopped in Move, which zeroes positive y while
                // _jumpNum is 0.
                if (color != (int)ColorEnum.Transparent)
                {
                    _jumpNum = 0;
                    _moveDir.y = 0;
                    entity.SendOpNet(InputKeyCode.None, RoleStatusEnum.NaN);
                    _jumpActStatus = RoleStatusEnum.NaN;
                }
            }
        }
        // The boost decays by SpeedReduce per second. With AddSpeed 3 and SpeedReduce 2, it
        // reaches zero after 1.5 seconds, and OnSpeedRun(false) is called on that frame only;
        // after that, the else branch just keeps it at 0.
        if (entity.AddSpeed > 0)
        {
            entity.AddSpeed -= entity.SpeedReduce * Time.deltaTime;
            if (entity.AddSpeed <= 0)
            {
                entity.OnSpeedRun(false);
            }
        }
        else
        {
            entity.AddSpeed = 0;
        }
    }
    /// <summary>
    /// Starts from entity.MoveDir, so vertical speed carries over between frames. x becomes base
    /// speed plus boost, and y loses gravity, less KeepJump while the jump is held. With Gravity 30
    /// and KeepJump 20, y drops 10 per second while held and 30 after release. DizSlow then scales
    /// x by DizSlowBuffRate, and a Degree above 0.1 adds x times ClimRate.
    /// </summary>
    private void Move()
    {
        _moveDir = entity.MoveDir;
        _moveDir.x = entity.MoveSpeedX + entity.AddSpeed;
        if (_isKeepJump)
        {
            _moveDir.y -= (entity.Gravity - entity.KeepJump) * Time.deltaTime;
        }
        else
        {
            _moveDir.y -= entity.Gravity * Time.deltaTime;
        }
        if (entity.DizzinStatus == DizzinStatusEnum.DizSlow)
        {
            _moveDir.x *= entity.DizSlowBuffRate;
        }

        if (entity.Degree > 0.1)
        {
            _moveDir.x = _moveDir.x + _moveDir.x * entity.ClimRate;
        }
        // Once jumps are cancelled, rising stops but falling continues.
        if (_jumpNum == 0 && _moveDir.y > 0)
        {
            _moveDir.y = 0;
        }
        entity.MoveDir = _moveDir;
        _characterControl.Move(_moveDir * Time.deltaTime);

        if (SingletonMonoBehaviour<PanelStage>.Active && entity.IsSelf)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.SetSpeed(_moveDir.x);
        }

        if (_isKeepJump)
        {
            entity.SetEffectParticle(1);
        }
        else
        {
            entity.SetEffectParticle(0);
        }

        CheckAction();

        // Rank position is pushed to the panel every 6th frame: _frameCount cycles 1..6 and is reset at
        // 7.
        if (_frameCount % 7 == 0)
        {
            if (SingletonMonoBehaviour<PanelStage>.Active)
            {
                SingletonMonoBehaviour<PanelStage>.Instance.SetRolePos(entity.PlayerInfo.role_id, entity.CachedTransform.localPosition.x);
            }
            _frameCount = 1;
        }
        _frameCount++;
    }

    /// <summary>
    /// After jump_air plays, it is kept for the rest of the airborne phase unless a color hit
    /// resets the tracker. Otherwise the animation follows vertical speed: rise while y is above 0,
    /// fall when it is 0 or below.
    /// </summary>
    private void CheckAction()
    {
        if (_jumpActStatus == RoleStatusEnum.jump_air)
        {
            return;
        }            

        if (_moveDir.y > 0)
        {
            if (_jumpActStatus != RoleStatusEnum.jump_rise)
            {
                DoJunmAction(RoleStatusEnum.jump_rise);
            }
        }
        else
        {
            if(_jumpActStatus != RoleStatusEnum.jump_fall)
            {
                DoJunmAction(RoleStatusEnum.jump_fall);
            }
        }
    }

    /// <summary>
    /// Nothing plays if the requested animation is already the tracked one, so calling this every
    /// frame restarts nothing. Rise and air jumps play the jump sound; fall plays no sound.
    /// </summary>
    private void DoJunmAction(RoleStatusEnum type)
    {
        if (_jumpActStatus == type)
            return;

        switch (type)
        {
            case RoleStatusEnum.jump_rise:
                AudioManager.Instance.PlayAudioEffect(true, AudioManager.AudioName.JumpEffect, 0.2f);
                entity.PlayAnimator(RoleStatusEnum.jump_rise);
                _jumpActStatus = RoleStatusEnum.jump_rise;
                break;
            case RoleStatusEnum.jump_fall:
                entity.PlayAnimator(RoleStatusEnum.jump_fall);
                _jumpActStatus = RoleStatusEnum.jump_fall;
                break;
            case RoleStatusEnum.jump_air:
                AudioManager.Instance.PlayAudioEffect(true, AudioManager.AudioName.JumpEffect, 0.2f);
                entity.PlayAnimator(RoleStatusEnum.jump_air);
                _jumpActStatus = RoleStatusEnum.jump_air;
                break;
        }
    }

    public override void Exit()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Exit StatesJump");
        }
    }
}
