/*
 * Drives a legacy Animation component from role status values. Callers request a status with
 * SetAnimation, and Update cross-fades to the matching clip once that request differs from what is
 * already playing. Each call overwrites the pending status, so only the newest request in a frame
 * counts.
 */
using UnityEngine;

public class AnimationControl : MonoBehaviour
{
    protected const float FADE_LENGTH = 0.1f;

    private Animation _anim;
    protected Animation CachedAnim
    {
        get
        {
            if (null == _anim)
            {
                _anim = GetComponent<Animation>();
            }
            return _anim;
        }
    }

    
    private string _curAct;
    private bool _isDestroy;
    private RoleStatusEnum _curActStatus = RoleStatusEnum.NaN;  // 当前状态
    private RoleStatusEnum _toActStatus = RoleStatusEnum.NaN;   // 最新状态

    private void Start()
    {
        if (null != CachedAnim)
        {
            // animation state default
            if (null != CachedAnim["run"])
            {
                // Run and idle are set to loop so they keep playing after one cycle; jump keeps
                // its clip's own wrap mode.
                CachedAnim["run"].wrapMode = WrapMode.Loop;
            }
            if (null != CachedAnim["idle"])
            {
                CachedAnim["idle"].wrapMode = WrapMode.Loop;
            }
        }
    }

    private void Update()
    {
        // Nothing happens until a different status is pending, and after OnDestroy the component
        // stops switching.
        if (_isDestroy || _toActStatus == _curActStatus)
        {
            return;
        }
        // switch animation
        _curActStatus = _toActStatus;
        // Statuses other than Idle, Run and Jump still become current but start no clip, so the
        // previous clip keeps playing.
        Play(_curActStatus);
    }

    public void SetAnimation(RoleStatusEnum actStatus)
    {
        if (_isDestroy || _toActStatus == actStatus)
        {
            return;
        }
        // set animation
        _toActStatus = actStatus;
    }

    private void Play(RoleStatusEnum actStatus)
    {
        switch (actStatus)
        {
            case RoleStatusEnum.Idle:
                CachedAnim.CrossFade("idle", FADE_LENGTH);
                break;
            case RoleStatusEnum.Run:
                CachedAnim.CrossFade("run", FADE_LENGTH);
                break;
            case RoleStatusEnum.Jump:
                CachedAnim.CrossFade("jump", FADE_LENGTH);
                break;
        }
    }

    private void OnDestroy()
    {
        _isDestroy = true;
    }
}
