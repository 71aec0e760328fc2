/*
 * Run state: on entry it handles landing for the local role, where OnLand decides whether landing
 * effects apply and fast falls play a roll. It then zeroes velocity and starts the run sound. Each
 * frame MoveCheck runs before Move. MoveCheck refreshes the grounded flag, decays the boost and,
 * for the local role on the ground, compares the ground color with the role's color to stun it,
 * lift DizSlow or try a speed-up. Move applies speed, gravity, slowdown and slope and pushes speed
 * and position to PanelStage.
 */
using UnityEngine;

public class StatesRun : FSMState<RoleControl,RoleStatusEnum>
{
    private CharacterController _characterControl;
	
	private Vector3 _moveDir;
    private int _color;
    private float _enterTime;
    /// <summary>
    /// Result of the latest CanSpeedUp call; for the local role it is read and reset to 0 in the
    /// same grounded frame.
    /// </summary>
    private int _speedUpResult;
    /// <summary>
    /// Set when the role lands on its own color. It sends RoleChangeColorResult 1 once, when the
    /// next speed-up returns 2. A result of 1 or Exit clears it without sending.
    /// </summary>
    private bool _showColorTip;
    private bool _isGrounded = true;
    private int _frameCount = 1;

    public override RoleStatusEnum StateID
    {
        get { return RoleStatusEnum.Run; }
    }
    public override void Enter()
    {
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Enter StatesRun");
        }
        if (_characterControl == null)
        {
            _characterControl = entity.GetCharacterControl();
        }
        _enterTime = Time.time;
        // res stays 0 for other roles, so they skip the landing logic and just play Run. For the
        // local role, 1 runs the landing logic, 2 keeps the current animation, and any other value
        // plays Run.
        int res = 0;
        if (entity.IsSelf)
        {
            res = entity.OnLand();
        }
        if (res == 1)
        {
            int colorValue = entity.CheckColor(GlobalColliderType.GROUND);
            // A downward speed beyond 17, meaning MoveDir.y below -17, plays roll instead of run.
            if(entity.MoveDir.y < -17)
            {
                entity.PlayAnimator(RoleStatusEnum.roll);

                // Landing effects appear only when the account equals "gm". Roll picks effect 1 on
                // yellow ground and 2 otherwise; run picks 3 and 4 the same way.
                if (Singleton<Global>.Instance.account == "gm")
                {
                    if (colorValue == (int)ColorStatus.Yellow)
                    {
                        SingletonMonoBehaviour<StageEffectManager>.Instance.ShowLandEffect(1);
                    }
                    else
                    {
                        SingletonMonoBehaviour<StageEffectManager>.Instance.ShowLandEffect(2);
                    }
                }
            }
            else
            {
                entity.PlayAnimator(RoleStatusEnum.Run);
                if (Singleton<Global>.Instance.account == "gm")
                {
                    if (colorValue == (int)ColorStatus.Yellow)
                    {
                        SingletonMonoBehaviour<StageEffectManager>.Instance.ShowLandEffect(3);
                    }
                    else
                    {
                        SingletonMonoBehaviour<StageEffectManager>.Instance.ShowLandEffect(4);
                    }
                }
            }
            if(colorValue == entity.CurColor)
            {
                _showColorTip = true;
            }
        }
        else if(res != 2)
        {
            entity.PlayAnimator(RoleStatusEnum.Run);
        }

        // Zeroing the velocity keeps the fall speed from the jump from carrying into running.
        entity.MoveDir = Vector3.zero;
        AudioManager.Instance.PlayAudioEffect(true, AudioManager.AudioName.RunEffect, 0.2f);
    }
    public override void Execute()
    {
        MoveCheck();
        Move();
    }

    private void Move()
    {
        _moveDir = entity.MoveDir;
        _moveDir.x = entity.MoveSpeedX + entity.AddSpeed;
        // Gravity is added every frame, but MoveCheck clears MoveDir while grounded. So a grounded
        // frame moves down by a single frame of gravity, enough for CharacterController to keep
        // touching the ground.
        _moveDir.y -= entity.Gravity * Time.deltaTime;

        if (entity.DizzinStatus == DizzinStatusEnum.DizSlow)
        {
            _moveDir.x *= entity.DizSlowBuffRate;
        }

        if (entity.IsSelf)
        {
            if (entity.Degree > 0.1)
            {
                _moveDir.x = _moveDir.x + _moveDir.x * entity.ClimRate;
            }
        }
        else
        {
            // Other roles get the slope adjustment whenever ClimRate is outside ±0.001, rather
            // than by Degree. With ClimRate 0.2, a speed of 10 becomes 12.
            if (entity.ClimRate > 0.001 || entity.ClimRate < -0.001)
            {
                _moveDir.x = _moveDir.x + _moveDir.x * entity.ClimRate;
            }
        }
        entity.MoveDir = _moveDir;
        _characterControl.Move(_moveDir * Time.deltaTime);

        if (SingletonMonoBehaviour<PanelStage>.Active && entity.IsSelf)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.SetSpeed(_moveDir.x);
        }

        // Starting from 1, the first position push happens on the 7th call and then every 6th
        // call. The counter is not reset on Enter, so the timing carries over between entries.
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

    private void MoveCheck()
    {
        if (_characterControl != null)
        {
            _isGrounded = _characterControl.isGrounded;
            if (_isGrounded)
            {
                entity.MoveDir = Vector3.zero;
            }
        }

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
        if (_isGrounded)
        {
            // Color checks start only StartColorCheckGap seconds after entering Run. A different
            // non-transparent color, while the role is in the NaN dizzy state, switches to
            // Dizziness and returns, so Move is skipped for that frame. The own color while slowed
            // lifts DizSlow, reports through SendOpNet and sends RoleSpeedState 1.
            if (entity.IsSelf && (Time.time - _enterTime) > StageDatamanager.Instance.StartColorCheckGap)
            {
                _color = entity.CheckColor(GlobalColliderType.GROUND);
                if (_color != (int)ColorEnum.Transparent && entity.DizzinStatus == DizzinStatusEnum.NaN && _color != entity.CurColor)
                {
                    entity.ChangeState(RoleStatusEnum.Dizziness, true);
                    return;
                }
                else if (entity.DizzinStatus == DizzinStatusEnum.DizSlow && _color == entity.CurColor)
                {
                    entity.DizzinStatus = DizzinStatusEnum.NaN;
                    entity.SendOpNet(InputKeyCode.None, RoleStatusEnum.NaN);
                    if(entity.IsSelf)
                    {
                        EventManager.Send(EventIdx.RoleSpeedState, 1);
                    }        
                }

                // Standing on the own color asks CanSpeedUp, whose result decides the tip handling
                // below.
                if (_color != (int)ColorEnum.Transparent && _color == entity.CurColor)
                {
                    _speedUpResult = entity.CanSpeedUp();
                }
            }
            entity.DoClimbing();
            if (entity.IsSelf)
            {
                entity.SetEffectParticle(1);

                if (_speedUpResult == 1)
                {
                    _showColorTip = false;
                }
                else if(_speedUpResult == 2)
                {
                    if(_showColorTip)
                    {
                        _showColorTip = false;
                        EventManager.Send(EventIdx.RoleChangeColorResult, 1);
                    }
                }
                _speedUpResult = 0;
            }
        }
        else if(entity.IsSelf)
        {
            entity.SetEffectParticle(0);
        }
    }

    /// <summary>
    /// Jump switches to the Jump state. ChangeColor calls OnChangeColor(1), while Jump's own
    /// handler passes 2. SweepHit starts the speed run. The return value tells the caller whether
    /// the input was handled.
    /// </summary>
    public override bool EventHandler(int param)
    {
		bool res = false;
        switch (param)
        {
            case LogicActionType.Jump:
                entity.ChangeState(RoleStatusEnum.Jump,true);
                res = true;
                break;
            case LogicActionType.ChangeColor:
                res = entity.OnChangeColor(1);
                break;
            case LogicActionType.SweepHit:
                entity.OnSpeedRun(true);
                res = true;
                break;
        }
        return res;
    }

    /// <summary>
    /// Clears the pending tip, so it cannot show after a later entry without a new landing, and
    /// stops the run sound started in Enter.
    /// </summary>
    public override void Exit()
    {
        _showColorTip = false;
        if (entity.IsSelf && GameDefine.isShowLog)
        {
            Log.Debug("Exit StatesRun");
        }

        AudioManager.Instance.PlayAudioEffect(false, AudioManager.AudioName.RunEffect, 0.2f);
    }
}
