/*
 * Drives a Mecanim Animator from role status values through integer parameters. SetAnimation
 * queues each request, and LateUpdate takes one queued status per frame and passes it to Play,
 * which maps it to ActStatus and jumpType values. On a frame with nothing queued, CleanPlayFlag
 * resets ActStatus to -1, so each value acts as a short pulse rather than a held state. Play keeps
 * its calls at least FADE_LENGTH apart by re-running itself through a coroutine. Several cases
 * skip setting a parameter when the Animator's base layer is already in a matching state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AnimatorControl : MonoBehaviour
{
    protected const float FADE_LENGTH = 0.1f;

    private Animator _anim;
    protected Animator CachedAnim
    {
        get
        {
            if (null == _anim)
            {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }


    private bool _isDestroy;
    private RoleStatusEnum _curActStatus = RoleStatusEnum.NaN;  // 当前状态
    /// <summary>
    /// Scratch copy of the base layer's current state, refreshed before each state-name check in
    /// Play.
    /// </summary>
    private AnimatorStateInfo _aminfo;
    /// <summary>
    /// Time.time of the last jump_air trigger; starting at 0 lets the first one through once
    /// JumpGapTime has passed since startup.
    /// </summary>
    private float _jumpairTime = 0;
    private RoleStatusEnum _toActStatus = RoleStatusEnum.NaN;   // 最新状态

    /// <summary>
    /// FIFO queue of requested statuses; every request is kept, including repeats, and one is
    /// consumed per LateUpdate.
    /// </summary>
    private List<RoleStatusEnum> _actList = new List<RoleStatusEnum>();

    private void Start()
    {
        if (null != CachedAnim)
        {
            
        }
    }

    private void Update()
    {
   
    }


    /// <summary>
    /// Time.time of the last Play attempt, including attempts that were deferred.
    /// </summary>
    private float preActTime;

    private void LateUpdate()
    {
        if (_actList.Count > 0)
        {
            var actStauts = _actList[0];
            _actList.RemoveAt(0);
            Play(actStauts);
        }
        else if(_curActStatus != RoleStatusEnum.NaN)
        {
            // Runs on the first frame after a played status that has nothing queued behind it,
            // clearing ActStatus.
            CleanPlayFlag();
        }
    }

    private void OnDestroy()
    {
        _isDestroy = true;
    }

    public void SetAnimation(RoleStatusEnum actStatus)
    {
        if (_isDestroy)
        {
            return;
        }
        // Requests made in the same frame are not merged; each one is played on its own later
        // frame.
        _actList.Add(actStatus);
    }

    private void DelayToDo(float time, System.Action action)
    {
        StartCoroutine(DelayToDoIEnum(time, action));
    }

    IEnumerator DelayToDoIEnum(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
        {
            action();
        }
    }

    private void Play(RoleStatusEnum actStatus)
    {
        // Example: a Play at time 2.00 and another at 2.04 give a gap of 0.04 < 0.1, so the second
        // call moves preActTime to 2.04 and retries after about 0.1 s. The check then passes
        // unless yet another call has moved preActTime in the meantime.
        if (Time.time - preActTime < FADE_LENGTH)
        {
            preActTime = Time.time;
            DelayToDo(FADE_LENGTH, () => { Play(actStatus); });
            return;
        }
        preActTime = Time.time;
        switch (actStatus)
        {
            // Jump sets no parameter but still becomes the current status, so the next empty frame
            // clears ActStatus.
            case RoleStatusEnum.Jump:
                break;
            case RoleStatusEnum.StageOver:
                _anim.SetInteger("RoleStatus", 1);
                _anim.SetInteger("ActStatus", 0);
                break;
            case RoleStatusEnum.Idle:
                _anim.SetInteger("ActStatus", 0);
                break;

            case RoleStatusEnum.Run:
                _anim.SetInteger("ActStatus", 1);
                _anim.SetInteger("jumpType", 0);
                break;
            case RoleStatusEnum.roll:
                _anim.SetInteger("ActStatus", 5);
                _anim.SetInteger("jumpType", 0);
                break;
            case RoleStatusEnum.jump_rise:
                _anim.SetInteger("ActStatus", 2);
                _anim.SetInteger("jumpType", 1); // jump
                break;
            case RoleStatusEnum.jump_fall:
                _anim.SetInteger("jumpType", 2); // jump
                // If the layer is already in jump_air, only jumpType changes and _curActStatus
                // keeps its old value.
                _aminfo = CachedAnim.GetCurrentAnimatorStateInfo(0);
                if (_aminfo.IsName("Base Layer.jump_air"))
                {
                    return;
                }
                _anim.SetInteger("ActStatus", 3);
                break;
            case RoleStatusEnum.jump_air:
                // Allows at most one jump_air trigger per JumpGapTime seconds; calls in between
                // set nothing.
                if (Time.time - _jumpairTime > Singleton<StageDatamanager>.Instance.JumpGapTime)
                {
                    _jumpairTime = Time.time;
                    _anim.SetInteger("ActStatus", 4);
                }
                break;
            case RoleStatusEnum.turn_right:
                _aminfo = CachedAnim.GetCurrentAnimatorStateInfo(0);
                // Each turn case skips the trigger while the base layer already plays one of the
                // two listed turn states.
                if (_aminfo.IsName("Base Layer.ground_turn_left") || _aminfo.IsName("Base Layer.turn_right"))
                {
                    return;
                }
                _anim.SetInteger("ActStatus", 7);
                break;
            case RoleStatusEnum.ground_turn_right:
                _aminfo = CachedAnim.GetCurrentAnimatorStateInfo(0);
                if (_aminfo.IsName("Base Layer.turn_left") || _aminfo.IsName("Base Layer.ground_turn_right"))
                {
                    return;
                }
                _anim.SetInteger("ActStatus", 9);
                break;
            case RoleStatusEnum.turn_left:
                _aminfo = CachedAnim.GetCurrentAnimatorStateInfo(0);
                if (_aminfo.IsName("Base Layer.turn_left") || _aminfo.IsName("Base Layer.turn_right"))
                {
                    return;
                }
                _anim.SetInteger("ActStatus", 6);
                break;
            case RoleStatusEnum.ground_turn_left:
                _aminfo = CachedAnim.GetCurrentAnimatorStateInfo(0);
                if (_aminfo.IsName("Base Layer.ground_turn_left") || _aminfo.IsName("Base Layer.ground_turn_right"))
                {
                    return;
                }
                _anim.SetInteger("ActStatus", 8);
                break;
            case RoleStatusEnum.ready:
                _anim.SetInteger("ActStatus", 101);
                break;
            case RoleStatusEnum.greet:
                _anim.SetInteger("ActStatus", 102);
                break;
            case RoleStatusEnum.win:
                _anim.SetInteger("ActStatus", 103);
                break;
            case RoleStatusEnum.lose:
                _anim.SetInteger("ActStatus", 104);
                break;
            default:
                Log.Debug("default");
                _anim.SetInteger("ActStatus", -1);
                _curActStatus = RoleStatusEnum.NaN;
                _anim.SetInteger("jumpType", 0);
                break;
        }
        _curActStatus = actStatus;
    }
    private void CleanPlayFlag()
    {
        if (_anim != null)
        {
            _anim.SetInteger("ActStatus", -1);
            _curActStatus = RoleStatusEnum.NaN;
        }
    }
}
