/*
 * Plays scripted camera moves for the stage scene, built from ConfigStageCamAnim rows and played
 * through one paused DOTween Sequence per animation type. StartInitPlayCamAnim is the entry point
 * and needs this order: it captures the camera's and role's resting state, groups and sorts the
 * configs (InitStageCamAnimData), turns each row into timed callbacks on the sequence
 * (InitCamAnimWithData and AddTweenFromConfig), then rewinds and plays it (TriggerAnim). Those
 * callbacks start free-standing tweens tagged "CamMove", "CamRot" or "RoleRot", and each new
 * segment kills the running tween of the same tag first. They also set the look-at flag that
 * Update reads. Destroying the component runs OnDestroy, which puts the camera and the role back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StageCamAnimControl : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives this component: once a type above 1 has started, later requests for
    /// types 0 and 1 return early in StartInitPlayCamAnim.
    /// </summary>
    public static bool HasPlayFinishAnim = false;

    /// <summary>
    /// Config rows keyed by animStageType; rebuilt by InitStageCamAnimData on each call.
    /// </summary>
    private Dictionary<int, List<ConfigStageCamAnim>> _camAnimTypeToConfigs = new Dictionary<int, List<ConfigStageCamAnim>>();
    /// <summary>
    /// One sequence per animation type. It is created paused with auto-kill off, so it can be
    /// rewound and replayed, including by its own loop callback.
    /// </summary>
    private Dictionary<int, Sequence> _camAnimTypeToSeq = new Dictionary<int, Sequence>();
    private Transform _sceneCamTran = null;
    private Camera _sceneCam = null;
    private Transform _initCamParentTran = null;
    private Transform _roleTran = null;
    private bool _isLookAtRole = false;

    /// <summary>
    /// Added to every configured position, which makes config positions relative to the player's
    /// role. Set in StartInitPlayCamAnim.
    /// </summary>
    private Vector3 _CamPosOffsetDis;

    private Vector3 _animStartCamPos;
    private Vector3 _initCamTranPos;
    private Quaternion _initCamTranQua;
    private float _initCamFOV = 60f;
    private float _initCamFarClip;
    private Vector3 _initRolePos;
    private Quaternion _initRoleRot;

    /// <summary>
    /// Camera animation types from EndToInit up are end animations (2 finished, 3 not finished).
    /// </summary>
    public enum StatusType
    {
        EndToInit = 2,
    }

    public static StageCamAnimControl Instance = null;
    /// <summary>
    /// Exposes the latest instance through Instance. Also records the far clip of the Camera on
    /// this GameObject, which ResetCam later writes back to the scene camera.
    /// </summary>
    void Awake()
    {
        Instance = this;
        _initCamFarClip = GetComponent<Camera>().farClipPlane;
    }
    public void InitStageCamAnimData(int animType, int playerNum = -1)
    {
        // Kills sequences for types 0 to 3 so that rebuilding never leaves an old sequence firing
        // callbacks.
        for (int i = 0; i < 4; i++)
        {
            if (_camAnimTypeToSeq.ContainsKey(i))
            {
                _camAnimTypeToSeq[i].Pause();
                _camAnimTypeToSeq[i].SetAutoKill(true);
                _camAnimTypeToSeq[i].Kill();
            }
        }
        _camAnimTypeToSeq.Clear();
        if (playerNum < 0)
        {
            // A negative playerNum means "use the scene's current role count".
            playerNum = StageSceneManager.Instance.GetRoleNum();
        }
        // Configs are grouped again on each call. With animType 0, rows whose playerNum differs
        // are dropped.
        _camAnimTypeToConfigs.Clear();
        ConfigStageCamAnim[] camAnim = ConfigManager.Instance.GetAllConfig<ConfigStageCamAnim>();
        for (int i = 0; i < camAnim.Length; i++)
        {
            if (!_camAnimTypeToConfigs.ContainsKey(camAnim[i].animStageType))
            {
                _camAnimTypeToConfigs.Add(camAnim[i].animStageType, new List<ConfigStageCamAnim>());
            }
            if (animType == 0)
            {
                if (playerNum != camAnim[i].playerNum)
                {
                    continue;
                }
                _camAnimTypeToConfigs[camAnim[i].animStageType].Add(camAnim[i]);
            }
            else
            {
                _camAnimTypeToConfigs[camAnim[i].animStageType].Add(camAnim[i]);
            }
        }

        // Only the list for this call's animType is sorted by startTime; lists for other types
        // keep config order.
        if (_camAnimTypeToConfigs.ContainsKey(animType))
        {
            _camAnimTypeToConfigs[animType].Sort((ConfigStageCamAnim s1, ConfigStageCamAnim s2) =>
            {
                return s1.startTime.CompareTo(s2.startTime);
            });
        }
    }
    /// <summary>
    /// Builds the sequence for animType from the sorted config list in three passes. The first pass
    /// applies startup rows (startTime &lt; 0) to the camera at once. The second pass schedules
    /// forward rows. The third pass schedules mirrored copies of rows flagged isReverve. It expects
    /// _sceneCamTran and _CamPosOffsetDis to be set already.
    /// </summary>
    void InitCamAnimWithData(int animType)
    {
        Dictionary<int, ConfigStageCamAnim> effectCamAnimDis = new Dictionary<int, ConfigStageCamAnim>();
        List<ConfigStageCamAnim> reserveCamAnims = new List<ConfigStageCamAnim>();

        Transform tempTran = this._sceneCamTran;

        if (!this._camAnimTypeToSeq.ContainsKey(animType))
        {
            this._camAnimTypeToSeq.Add(animType, DOTween.Sequence());
            this._camAnimTypeToSeq[animType].SetAutoKill(false);
            this._camAnimTypeToSeq[animType].Pause();
        }

        if (this._camAnimTypeToConfigs.ContainsKey(animType))
        {
            int lenInTotle = this._camAnimTypeToConfigs[animType].Count;
            float totleAnimTime = 0;
            float lastAnimDuration = 0;
            bool isLoop = false;
            bool hasSetInitProperty = false;
            for (int i = 0; i < lenInTotle; i++)
            {
                // Rows with a negative startTime are not scheduled; they place the camera at once,
                // and when several exist the last one wins.
                if (this._camAnimTypeToConfigs[animType][i].startTime < 0)
                {
                    this._animStartCamPos = this._camAnimTypeToConfigs[animType][i].EndMovePos;
                    hasSetInitProperty = true;
                    this._sceneCamTran.position = this._animStartCamPos + this._CamPosOffsetDis;
                    this._sceneCamTran.localRotation = Quaternion.Euler(this._camAnimTypeToConfigs[animType][i].EndRot);
                    continue;
                }
                // Dictionary.Add throws ArgumentException if two scheduled rows share an id.
                effectCamAnimDis.Add(this._camAnimTypeToConfigs[animType][i].id, this._camAnimTypeToConfigs[animType][i]);
                if (this._camAnimTypeToConfigs[animType][i].isLoop)
                {
                    isLoop = true;
                }
            }

            for (int i = 0; i < lenInTotle; i++)
            {
                ConfigStageCamAnim configStageCamAnim = this._camAnimTypeToConfigs[animType][i];
                if (configStageCamAnim.startTime < 0)
                {
                    continue;
                }
                // Rows are taken in startTime order until the first id of 1000 or more; every
                // later row is skipped, whatever its id.
                if (configStageCamAnim.id < 1000)
                {
                    reserveCamAnims.Add(this._camAnimTypeToConfigs[animType][i]);
                    AddTweenFromConfig(configStageCamAnim, animType);
                    // Tracks the latest end time of all forward rows. For example, rows (start 0,
                    // dur 2) and (start 1, dur 3) give totleAnimTime 4 and lastAnimDuration 3.
                    if (totleAnimTime < configStageCamAnim.startTime + configStageCamAnim.duration)
                    {
                        totleAnimTime = configStageCamAnim.startTime + configStageCamAnim.duration;
                        lastAnimDuration = configStageCamAnim.duration;
                    }
                }
                else
                {
                    break;
                }
            }

            float beginReserverInTotleAnimTime = totleAnimTime;
            int lenInReserverInTotleAnim = reserveCamAnims.Count;
            int firstStartReserveIdx = 0;
            // Walks the rows backwards so the mirrored copies are scheduled in playback order. The
            // row copy keeps the cached config unchanged. After the loop,
            // beginReserverInTotleAnimTime holds the end of the mirror of the earliest flagged
            // row, which is the latest mirrored end. With no flagged rows it stays totleAnimTime.
            for (int i = lenInReserverInTotleAnim - 1; i >= 0; i--)
            {
                ConfigStageCamAnim retConfig = reserveCamAnims[i].Copy();
                if (retConfig.isReverve)
                {
                    retConfig.startTime = GetReverveTweenStartTime(totleAnimTime, retConfig.startTime, lastAnimDuration, retConfig.duration);
                    retConfig.ChangeAnimReverse();
                    beginReserverInTotleAnimTime = retConfig.startTime + retConfig.duration;
                    AddTweenFromConfig(retConfig, animType);
                }
            }

            if (isLoop)
            {
                // Loops by rewinding and replaying at the end of the forward and mirrored part.
                // Without this callback the sequence plays once and then stays paused at its end,
                // because auto-kill is off.
                this._camAnimTypeToSeq[animType].InsertCallback(beginReserverInTotleAnimTime, delegate
                {
                    this._camAnimTypeToSeq[animType].Rewind(true);
                    this._camAnimTypeToSeq[animType].Play();
                });
            }
        }
    }
    /// <summary>
    /// Mirrors a segment around the forward end time so its copy ends as far after that point as
    /// the original started before it. For example, end 5, start 1, duration 2 gives 5 + 4 - 2 = 7,
    /// so the reversed copy runs from 7 to 9.
    /// </summary>
    float GetReverveTweenStartTime(float endTotleAnimTime, float normalStartTime, float finalAnimDuration, float curDurantion)
    {
        return endTotleAnimTime + (endTotleAnimTime - normalStartTime) - curDurantion;
    }
    /// <summary>
    /// Turns one config row into callbacks at its startTime. The callbacks cover position,
    /// rotation, look-at flag, FOV and events. animObjType &lt;= 0 targets the camera and anything
    /// else targets the role. Position callbacks are only added for the camera; the role only gets
    /// rotation callbacks.
    /// </summary>
    void AddTweenFromConfig(ConfigStageCamAnim camAnimData, int animType)
    {
        Transform animTran;
        bool isCamAnim = false;
        if (camAnimData.animObjType <= 0)/////移动相机
        {
            animTran = this._sceneCamTran;
            isCamAnim = true;
        }
        else //移动角色
        {
            animTran = this._roleTran;
            isCamAnim = false;
        }

        bool isAttachRole = camAnimData.isAttachRole;
        float fov = camAnimData.FOV;

        bool hasPosAnim = false;
        if (camAnimData.StartMovePos != camAnimData.EndMovePos) //有位移动画
        {
            hasPosAnim = true;
            if (isCamAnim)
            {
                // A zero or negative duration snaps to the end position instead of tweening.
                if (camAnimData.duration <= 0)
                {
                    this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
                    {
                        DOTween.Kill(isCamAnim ? "CamMove" : "RoleMove");
                        animTran.localPosition = camAnimData.EndMovePos + this._CamPosOffsetDis;
                    });
                }
                else
                {
                    this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
                    {
                        // Kills the previous move tween by id first, so the segment that starts
                        // later takes over instead of fighting the earlier one.
                        DOTween.Kill(isCamAnim ? "CamMove" : "RoleMove");
                        animTran.localPosition = camAnimData.StartMovePos + this._CamPosOffsetDis;
                        animTran.DOLocalMove(camAnimData.EndMovePos + this._CamPosOffsetDis, camAnimData.duration).SetEase(Ease.Linear).SetId(isCamAnim ? "CamMove" : "RoleMove");
                    });
                }
            }
        }
        else
        {
            if (isCamAnim)
            {
                this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
                {
                    DOTween.Kill(isCamAnim ? "CamMove" : "RoleMove");
                    animTran.localPosition = camAnimData.StartMovePos + this._CamPosOffsetDis;
                });
            }
        }


        if (camAnimData.StartRot != camAnimData.EndRot)//有旋转动画
        {
            if (camAnimData.duration <= 0)
            {
                this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
                {
                    DOTween.Kill(isCamAnim ? "CamRot" : "RoleRot");
                    animTran.localRotation = Quaternion.Euler(camAnimData.EndRot);
                });
            }
            else
            {
                this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
                {
                    DOTween.Kill(isCamAnim ? "CamRot" : "RoleRot");
                    animTran.localRotation = Quaternion.Euler(camAnimData.StartRot);
                    Vector3 startRot = camAnimData.StartRot;
                    Vector3 endRot = camAnimData.EndRot;
                    // Moves the target yaw up by 360 when that brings it closer. For example,
                    // start 350 and end 10: |370 - 350| = 20 < 340, so the tween turns 20 degrees
                    // to 370 instead of turning back 340.
                    if (Mathf.Abs(endRot.y + 360 - startRot.y) < Mathf.Abs(endRot.y - startRot.y))
                    {
                        endRot.y = endRot.y + 360;
                    }
                    animTran.DOLocalRotate(endRot, camAnimData.duration).SetEase(Ease.Linear).SetId(isCamAnim ? "CamRot" : "RoleRot");
                });
            }
        }
        else
        {
            // Without rotation change the rotation is still snapped to StartRot, which also stops
            // any rotation tween left by an earlier segment.
            this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
            {
                DOTween.Kill(isCamAnim ? "CamRot" : "RoleRot");
                animTran.localRotation = Quaternion.Euler(camAnimData.StartRot);
            });
        }

        this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
        {
            _isLookAtRole = isAttachRole;
        });

        // An FOV of -1 or less means "restore the FOV recorded at start".
        if (fov > -1)
        {
            this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
            {
                _sceneCamTran.GetComponent<Camera>().fieldOfView = fov;
            });
        }
        else
        {
            this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
            {
                _sceneCamTran.GetComponent<Camera>().fieldOfView = this._initCamFOV;
            });
        }
        if (camAnimData.triggerEventType != null)
        {
            int lenEventTypes = camAnimData.triggerEventType.Length;
            // triggerEventType and eventParam are read by the same index, so eventParam needs at
            // least as many entries as triggerEventType.
            for (int i = 0; i < lenEventTypes; i++)
            {
                // Copied into per-iteration locals so that each callback captures its own pair.
                string eventTypeStr = camAnimData.triggerEventType[i];
                string eventParamStr = camAnimData.eventParam[i];
                if (!string.IsNullOrEmpty(eventTypeStr))
                {
                    this._camAnimTypeToSeq[animType].InsertCallback(camAnimData.startTime, delegate
                    {
                        if (eventTypeStr == "CamTriggerRoleAnim")
                        {
                            // int.Parse throws if the parameter is not an integer, and it does so
                            // inside the sequence callback when the segment starts.
                            int roleAnimIdx = int.Parse(eventParamStr);
                            EventManager.Send(EventIdx.CamTriggerRoleAnim, roleAnimIdx);
                        }
                        else if (eventTypeStr == "CamTriggerUIShow")
                        {
                            if (eventParamStr == "ShowCount")
                            {
                                if (StageSceneManager.Exists)
                                {
                                    StageSceneManager.Instance.TriggerShowCountUI();
                                }
                            }
                            else
                            {
                                EventManager.Send(EventIdx.CamTriggerUIShow, eventParamStr);
                            }
                        }
                    });
                }
            }
        }

    }

    /// <summary>
    /// Turns off CameraFollow first so it cannot override the scripted pose; ResetCam turns it back
    /// on.
    /// </summary>
    void TriggerAnim(int animStageType)
    {
        if (this._camAnimTypeToSeq.ContainsKey(animStageType))
        {
            this._sceneCamTran.GetComponent<CameraFollow>().enabled = false;

            this._camAnimTypeToSeq[animStageType].Rewind(true);
            this._camAnimTypeToSeq[animStageType].Play();
        }
    }
    /// <summary>
    /// Also sets up and resets _isLookAtRole and _animStartCamPos before building, so nothing left
    /// from a previous run carries over.
    /// </summary>
    public void StartInitPlayCamAnim(int animType, int playerNum = -1)
    {
        if (HasPlayFinishAnim && animType <= 1)
        {
            return;
        }
        if (animType > 1)
        {
            HasPlayFinishAnim = true;
        }
        // The offset is the role position minus a fixed vector; every configured camera position
        // is shifted by it.
        _CamPosOffsetDis = StageSceneManager.Instance.GetMyRolePos() - new Vector3(2F, -0.52F, 0F);

        InitStageCamAnimData(animType, playerNum);
        _roleTran = StageSceneManager.Instance.GetRoleTran();
        _initRolePos = _roleTran.position;
        _initRoleRot = _roleTran.localRotation;
        if (StageSceneManager.Instance.StageCamera != null)
        {
            _sceneCamTran = StageSceneManager.Instance.StageCamera.transform;
            _sceneCam = _sceneCamTran.GetComponent<Camera>();
            _initCamParentTran = _sceneCamTran.parent;
            _initCamFOV = _sceneCam.fieldOfView;
            CameraFollow cf = _sceneCamTran.GetComponent<CameraFollow>();
            if (cf != null)
            {
                // The resting local pose comes from CameraFollow's distances, with the role's
                // height added to Y. TweenToInitCamState and ResetCam return to this pose.
                _initCamTranPos = new Vector3(cf.Xdistance, cf.Ydistance + _initRolePos.y, cf.Zdistance);
                _initCamTranQua = Quaternion.Euler(cf.RotCamX, cf.RotCamY, cf.RotCamZ);
            }
            cf = null;

            if (animType >= 1)
            {
                // Types 1 and up shorten the far clip to 50; ResetCam restores it.
                _sceneCam.farClipPlane = 50f;
            }
        }
        _isLookAtRole = false;
        // Reads _sceneCamTran straight away, so StageCamera needs to have been found on this call
        // or an earlier one.
        _animStartCamPos = _sceneCamTran.position;
        InitCamAnimWithData(animType);
        TriggerAnim(animType);
    }

    /// <summary>
    /// Destroying the component triggers OnDestroy, which resets the camera and restores the role.
    /// </summary>
    public void StopAndDestroyAnim(int animType)
    {
        if (_camAnimTypeToSeq.ContainsKey(animType))
        {
            _camAnimTypeToSeq[animType].Pause();
            _camAnimTypeToSeq[animType].SetAutoKill(true);
            _camAnimTypeToSeq[animType].Kill();
        }
        GameObject.Destroy(this);
    }


    public void StopAllAnim()
    {
        for (int i = 0; i < 4; i++)
        {
            if (_camAnimTypeToSeq.ContainsKey(i))
            {
                _camAnimTypeToSeq[i].Pause();
                _camAnimTypeToSeq[i].SetAutoKill(true);
                _camAnimTypeToSeq[i].Kill();
            }
        }
        GameObject.Destroy(this);
    }
    /// <summary>
    /// Kills the scripted sequences, their running CamMove and CamRot tweens and the look-at. It
    /// then eases position, FOV and rotation back to the resting view and destroys this component
    /// when the rotation finishes.
    /// </summary>
    public void TweenToInitCamState(int animType, float time)
    {
        // Kills types 0 to 3 whatever animType is passed.
        for (int i = 0; i < 4; i++)
        {
            if (_camAnimTypeToSeq.ContainsKey(i))
            {
                _camAnimTypeToSeq[i].SetAutoKill(true);
                _camAnimTypeToSeq[i].Kill();
            }
        }
        DOTween.Kill("CamMove");
        DOTween.Kill("CamRot");
        _isLookAtRole = false;
        if (_sceneCamTran == null)
        {
            return;
        }
        Vector3 curEular = this._sceneCamTran.localRotation.eulerAngles;
        Vector3 initEular = this._initCamTranQua.eulerAngles;

        // Same yaw adjustment as in AddTweenFromConfig, so the camera turns the nearer way back to
        // its resting angle.
        if (Mathf.Abs(initEular.y + 360 - curEular.y) < Mathf.Abs(initEular.y - curEular.y))
        {
            initEular.y = initEular.y + 360;
        }
        this._sceneCamTran.DOLocalMove(this._initCamTranPos, time).SetEase(Ease.Linear);
        DOTween.To(delegate () { return this._sceneCam.fieldOfView; }, delegate (float x) { this._sceneCam.fieldOfView = x; }, this._initCamFOV, time).SetEase(Ease.Linear);
        // All three tweens share the same time and ease; completion of the rotation alone calls
        // StopAllAnim, which destroys this component and so resets the camera exactly.
        this._sceneCamTran.DOLocalRotate(initEular, time).SetEase(Ease.Linear).OnComplete(delegate
        {
            StopAllAnim();
        });
    }
    /// <summary>
    /// Reparents while keeping world position, then overwrites the local pose, FOV, far clip and
    /// follow state with the values saved at start.
    /// </summary>
    public void ResetCam()
    {
        if (_sceneCamTran != null)
        {
            _sceneCamTran.SetParent(_initCamParentTran, true);
            _sceneCamTran.localPosition = _initCamTranPos;
            _sceneCamTran.localRotation = _initCamTranQua;
            _sceneCamTran.GetComponent<Camera>().fieldOfView = _initCamFOV;
            _sceneCamTran.GetComponent<Camera>().farClipPlane = _initCamFarClip;
            _sceneCamTran.GetComponent<CameraFollow>().enabled = true;
        }
    }
    /// <summary>
    /// Runs every frame while a segment with isAttachRole is active, so it overrides any rotation
    /// tween on the camera.
    /// </summary>
    void Update()
    {
        if (_isLookAtRole)
        {
            _sceneCamTran.LookAt(_roleTran);
        }
    }
    /// <summary>
    /// Restores the role to the world position and local rotation captured in StartInitPlayCamAnim,
    /// then clears the caches and the static Instance.
    /// </summary>
    public void OnDestroy()
    {
        ResetCam();
        if (_roleTran != null)
        {
            _roleTran.position = _initRolePos;
            _roleTran.localRotation = _initRoleRot;
        }
        _sceneCamTran = null;
        _initCamParentTran = null;
        _roleTran = null;
        foreach (KeyValuePair<int, List<ConfigStageCamAnim>> pair in _camAnimTypeToConfigs)
        {
            pair.Value.Clear();
        }
        _camAnimTypeToConfigs.Clear();
        _camAnimTypeToSeq.Clear();
        Instance = null;
    }
}
