/*
 * Drives one runner in a colour-switching race: it keeps the runner's tuning values, colour, slope
 * and speed bonus, and routes input through a finite-state machine made of six registered state
 * objects. Input arrives through OnInputHandle (from the keyboard, StartRun, or network and bot
 * messages in ReceiveOns) and is consumed once per Update by the current state's EventHandler. The
 * state objects call back into this component for colour, ground probes, climbing, speed and
 * landing, while it fires effects, animations and camera changes. In a network match the local
 * runner packs its state into OptionNetStruct messages, and a queue of delayed bot operations is
 * fed in when IsFirstMatch holds. Start must run first, since the FSM and animator only exist from
 * then on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;


public class RoleControl : MonoBehaviour
{
    /// <summary>
    /// Stays null until Start builds it, and ChangeState returns early while it is null.
    /// </summary>
    private FiniteStateMachine<RoleControl, RoleStatusEnum> FSM = null;
    private GameObject _go = null;
    public GameObject RunEffect1;
    public GameObject RunEffect2;
    public GameObject TrailRedGo;
    public GameObject TrailYellowGo;
    public GameObject TransformYellowEffect;
    public GameObject TransformRedEffect;
    public GameObject SpeedEffect;
    public ParticleSystem YellowParticle;
    public ParticleSystem RedParticle;

    private Transform _transform = null;



    /// <summary>
    /// Shared state objects that Start registers with the FSM; each is created once per component
    /// and reused every time its state is entered.
    /// </summary>
    public StatesIdle StatesIdle = new StatesIdle();
    public StatesRun StatesRun = new StatesRun();
    public StatesJump StatesJump = new StatesJump();
    public StatesDizziness StatesDizziness = new StatesDizziness();
    public StatesDead StatesDead = new StatesDead();
    public StatesStageOver StatesStageOver = new StatesStageOver();

    //玩家输入   
    public int Input = -1;

    //浮动值   
    public float MoveSpeedX = 11f;
    public float JumpValue = 7f;
    public float Gravity = 20f;
    public float KeepJump = 8f;
    public float SpeedRun = 6.0f;
    public float SpeedReduce = 2.0f;

    public float DizTime = 1.0f;
    public float DizSlowBuffRate = 0.5f;
    public float MaxAddSpeed = 40.0f;

    private CameraFollow _cameraFollow;
    private ShaderConrol _shaderConrol;
    private bool _isGrounded = true;
    private bool _isDestroy;

    public bool IsSelf = true;

    AnimatorControl _animatorControl;
    CharacterController _characterControl;

    public Vector3 MoveDir = Vector3.zero;//跳跃的方向 上 or 下 or 无
    private Vector3 _relivePos = Vector3.zero;//复活点

    /// <summary>
    /// 掉落黑洞
    /// </summary>
    public int DizzinStatus = DizzinStatusEnum.NaN;

    /// <summary>
    ///  玩家相对于z轴的旋转度数 这个值 相当于坡度 
    /// </summary>
    public float Degree = 0;

    private float _lastDegree = 0;

    /// <summary>
    /// 人物攀爬速度 根据degree 自动计算攀爬速度
    /// </summary>
    public float ClimRate = 0;//爬坡速度

    /// <summary>
    /// 最后一次改变颜色时间
    /// </summary>
    public float ChangeColorTime = 0;

    /// <summary>
    /// 当前角色颜色状态
    /// </summary>
    public int CurColor = (int)ColorStatus.Null;//当前角色颜色

    /// <summary>
    /// Mirrors the FSM's current state so ChangeState can skip a request for the state already
    /// active.
    /// </summary>
    private RoleStatusEnum _curFSMState = RoleStatusEnum.NaN;//当前动作类型

    /// <summary>
    /// One message object reused by every SendOpNet call; each send overwrites its fields before
    /// handing it on.
    /// </summary>
    private OptionNetStruct _ons = new OptionNetStruct();

    /// <summary>
    /// Set in DelayStart; until then Update neither reads input nor updates the FSM, and ReceiveOns
    /// does not act on input at once.
    /// </summary>
    private bool _started = false; //用于停止所有操作

    /// <summary>
    /// 增加速度值
    /// </summary>
    public float AddSpeed = 0;


    /// <summary>
    /// 玩家信息
    /// </summary>
    public p_player PlayerInfo;

    //是否能发送操作
    private bool _canSendOns = false;

    //是否已经完成动画
    private bool _finished = false;

    // 单人赛自动玩flag
    private int _frameCounter = 0;

    /// <summary>
    /// Caches gameObject on first use and returns null once OnDestroy has set _isDestroy, so
    /// callers running after destruction get null instead of the object.
    /// </summary>
    public GameObject CachedGo
    {
        get
        {
            if (_isDestroy)
                return null;
            if (null == _go)
                _go = gameObject;
            return _go;
        }
    }

    /// <summary>
    /// Caches the transform in the same way as CachedGo and also returns null after OnDestroy.
    /// </summary>
    public Transform CachedTransform
    {
        get
        {
            if (_isDestroy)
                return null;
            if (null == _transform)
                _transform = gameObject.transform;
            return _transform;
        }
    }

    void Start()
    {
        // Tuning values come from the current stage's config and replace the inspector defaults
        // above.
        MoveSpeedX = StageSceneManager.Instance.CurConfigStageData.MoveSpeedX;
        JumpValue = StageSceneManager.Instance.CurConfigStageData.JumpValue;
        Gravity = StageSceneManager.Instance.CurConfigStageData.Gravity;
        KeepJump = StageSceneManager.Instance.CurConfigStageData.KeepJump;
        SpeedRun = StageSceneManager.Instance.CurConfigStageData.SpeedRun;
        SpeedReduce = StageSceneManager.Instance.CurConfigStageData.SpeedReduce;
        DizTime = StageSceneManager.Instance.CurConfigStageData.DizTime;
        DizSlowBuffRate = StageSceneManager.Instance.CurConfigStageData.DizSlowBuffRate;
        MaxAddSpeed = StageDatamanager.Instance.GetMaxAddSpeed();



        // The FSM is built and every state registered before any ChangeState call; until then the
        // FSM is null and a state change is ignored.
        FSM = new FiniteStateMachine<RoleControl, RoleStatusEnum>(this);

        FSM.RegisterState(StatesIdle);
        FSM.RegisterState(StatesRun);
        FSM.RegisterState(StatesJump);
        FSM.RegisterState(StatesDizziness);
        FSM.RegisterState(StatesDead);
        FSM.RegisterState(StatesStageOver);

        _characterControl = CachedGo.GetComponent<CharacterController>();
        // The animator wrapper is added here rather than looked up, so PlayAnimator does nothing
        // before Start.
        _animatorControl = CachedGo.AddComponent<AnimatorControl>();

        // Only the local runner gets camera follow and run and body effects; remote runners skip
        // them.
        if (IsSelf)
        {
            if (_cameraFollow == null)
            {
                _cameraFollow = StageSceneManager.Instance.StageCamera.GetComponent<CameraFollow>();
            }
            _cameraFollow.target = CachedGo.transform;

            //初始化跑步特效
            EffectManager.Instance.InitRunEffect(CachedGo);

            //初始化人体特效
            StageEffectManager.Instance.InitBodyEffect(CachedGo);
        }
        // The 0.1 s delay lets the rest of Start and other components finish before input and the
        // FSM are switched on.
        Invoke("DelayStart", 0.1f);
        //设置初始位置
        this.CachedTransform.localPosition = StageSceneManager.Instance.GetStartPos(this.CachedTransform.localPosition);

        //注册事件
        RegistEvent();
    }

    /// <summary>
    /// Ignores a request for the current state. Only a switch into Dizziness is sent to the
    /// network, and only for the local runner once sending is enabled; other states travel inside
    /// the regular operation messages.
    /// </summary>
    public void ChangeState(RoleStatusEnum newState, bool isSend = true)
    {
        if (_curFSMState == newState || FSM == null)
            return;

        _curFSMState = newState;
        FSM.ChangeState(newState);

        if (!_canSendOns || !IsSelf)
            return;
        switch (newState)
        {
            case RoleStatusEnum.Dizziness:
                SendOpNet(InputKeyCode.None, RoleStatusEnum.Dizziness);
                break;
        }
    }


    private void DelayStart()
    {
        // From here on Update reads input and ticks the FSM.
        _started = true;
        _animatorControl.SetAnimation(RoleStatusEnum.Idle);
        // Enters Idle without a network message, since sending is not yet enabled.
        ChangeState(RoleStatusEnum.Idle, false);
        if (IsSelf)
        {
            // Only the local runner tells the game it is ready, 0.5 s after entering Idle.
            TimerManager.Instance.SetTimeOut(SendReadToServer, 0.5f);
        }
    }

    /// <summary>
    /// 通知服务器开始
    /// </summary>
    void SendReadToServer()
    {
        UILayerManager.Instance.CloseLoadingPanel();
        // Practice and single races start their own countdown. A network match waits 5 s; then a
        // first match counts down 3 and starts the run 3 s later, and any other match asks the
        // server to load the fight.
        switch (StageSceneManager.Instance.StageType)
        {
            case (int)RaceType.Practice:
            case (int)RaceType.Single:

                SingleReadyStart();

                break;
            case (int)RaceType.NetMatch:
                StartCoroutine(DelayToDo(
                    delayTime: 5.0f, 
                    action: () =>
                    {
                        if (SingleMatchDataManager.Instance.IsFirstMatch)
                        {
                            StageSceneManager.Instance.StartCountDown(3);
                            TimerManager.Instance.SetTimeOut(() =>
                                {
                                    StageSceneManager.Instance.StartRun();
                                },3);
                        }
                        else
                        {
                            SingleMatchModel.Instance.TosFightLoad();
                        }
                    }));               
                break;

        }


        // Runs right away, not after the 5 s wait, so the opening camera animation plays during
        // that delay.
        if (StageSceneManager.Exists)
            if (StageSceneManager.Instance.StageType == (int)RaceType.NetMatch)
            {
                StageSceneManager.Instance.TriggerShowCamAnim(0);
            }

    }

    /// <summary>
    /// Sends the event that shows the start countdown UI, then starts the run 2.3 s later.
    /// </summary>
    public void SingleReadyStart()
    {
        EventManager.Send(EventIdx.CamTriggerUIShow, "ShowStartGameTimeCount");
        TimerManager.Instance.SetTimeOut(StageSceneManager.Instance.StartRun, 2.3f);
    }

    // Update is called once per frame
    void Update()
    {
        // _frameCounter runs 1 to 11 and then wraps, so a bot operation is started at most once every 11
        // frames.
        _frameCounter++;
        if (_started)
        {
            //获取键盘输入
            InputAction();
            // The FSM is updated after input is applied, so a state change caused by input takes
            // effect in the same frame.
            FSM.Update();
        }
		// On the fifth frame of each counter cycle, during a first match, at most one queued bot
		// operation is scheduled.
		if (_frameCounter == 5 && SingleMatchDataManager.Instance.IsFirstMatch) 
		{
			DoMachineOpt ();
		}
        if (_frameCounter > 10)
            _frameCounter = 0;
    }

    /// <summary>
    /// 写入玩家信息
    /// </summary>
    public void SetRoleInfo(p_player player)
    {
        this.PlayerInfo = player;
    }

    /// <summary>
    /// Keeps the input for the next InputAction call and also reports it to the guide system.
    /// </summary>
    public void OnInputHandle(int input)
    {
        Input = input;
        GuideManager.Instance.OnUserInput(input);
    }

    /// <summary>
    /// Input 0 means no pending input. The current state decides whether the input applies; only
    /// handled inputs from the local runner are sent, with a colour change sent as the new colour
    /// instead of a plain operation. Input is cleared afterwards so each input is used once.
    /// </summary>
    void InputAction()
    {
        if (Input == 0)
            return;
        //执行走  和  跳
        bool handled = FSM.GetCurrentState().EventHandler(Input);
        if (_canSendOns && handled && IsSelf)
        {
            if (Input == LogicActionType.ChangeColor)
            {
                SendInitColor(CurColor);
            }
            else
            {
                SendOpNet(Input, RoleStatusEnum.NaN);
            }
        }
        Input = 0;
    }

    /// <summary>
    /// Returns 1 and boosts speed when the last colour change was less than CanSpeedTime ago and
    /// the runner is not falling; otherwise returns 2. Resetting ChangeColorTime to 0 makes the
    /// elapsed time equal Time.time, so a later call fails once the game clock passes CanSpeedTime.
    /// </summary>
    public int CanSpeedUp()
    {
        //检查是否能涨幅
        float sinceColorChange = Time.time - ChangeColorTime;
        if (sinceColorChange < StageDatamanager.Instance.CanSpeedTime && DizzinStatus == DizzinStatusEnum.NaN)
        {
            ChangeColorTime = 0;
            OnSpeedRun(true);
            return 1;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// 加速  包含加速和减速
    /// </summary>
    public void OnSpeedRun(bool isSpeedUp)
    {
        bool isMove = true;
        if (isSpeedUp)
        {
            if (AddSpeed < MaxAddSpeed)
                AddSpeed += SpeedRun;
            else
            {
                if (IsSelf)
                {
                    isMove = false;
                    EventManager.Send(EventIdx.RoleSpeedState, 3);
                }
                AddSpeed = MaxAddSpeed;
            }

            if (IsSelf)
            {
                if (_cameraFollow == null)
                {
                    _cameraFollow = StageSceneManager.Instance.StageCamera.GetComponent<CameraFollow>();
                }
                _cameraFollow.IsSpeedUp = true;

                if (_canSendOns)
                    SendOpNet(InputKeyCode.None, RoleStatusEnum.NaN);
                if (isMove)
                    EventManager.Send(EventIdx.RoleSpeedState, 2);
                EventManager.Send(EventIdx.RoleChangeColorResult, 2);
                ShowSpeedEffect();
            }
        }
        else
        {
            AddSpeed = 0;
            if (IsSelf)
            {
                if (_cameraFollow == null)
                {
                    _cameraFollow = StageSceneManager.Instance.StageCamera.GetComponent<CameraFollow>();
                }
                _cameraFollow.IsSpeedUp = false;

                if (_canSendOns)
                {
                    SendOpNet(InputKeyCode.None, RoleStatusEnum.NaN);
                }
            }
        }
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="type">0 关闭，1 播放黄色特效 ， 2 播放红色特效</param>
    public void PlayEffect(int type)
    {
        if (!IsSelf)
            return;
        switch (type)
        {
            case 0:
                SetEffectParticle(0);

                if (TrailRedGo != null)
                    TrailRedGo.SetActive(false);
                if (TrailYellowGo != null)
                    TrailYellowGo.SetActive(false);
                break;
            case 1:
                if (RunEffect1 != null)
                {
                    RunEffect1.SetActive(true);
                }
                if (TrailYellowGo != null)
                    TrailYellowGo.SetActive(true);
                if (TrailRedGo != null)
                    TrailRedGo.SetActive(false);

                // Both colour cases pass 1 here; SetEffectParticle then picks the particle that
                // matches CurColor.
                SetEffectParticle(1);

                break;
            case 2:
                if (RunEffect2 != null)
                {
                    RunEffect2.SetActive(true);
                }
                if (TrailYellowGo != null)
                    TrailYellowGo.SetActive(false);
                if (TrailRedGo != null)
                    TrailRedGo.SetActive(true);

                SetEffectParticle(1);

                break;
        }
    }

    /// <summary>
    /// 只用于初始化颜色
    /// </summary>
    void SetColor(int color)
    {
        if (CurColor == color)
            return;

        CurColor = color;
        PlayEffect(CurColor);
        ChangeBodyColor(false);


        // Only the local runner reports its colour, and only once sending is enabled.
        if (_canSendOns && IsSelf)
        {
            SendInitColor(color);
        }

    }

    /// <summary>
    /// 改变颜色  切换
    /// </summary>
    public bool OnChangeColor(int isGround)
    {
        if (IsSelf)
        {
            if (DizzinStatus == DizzinStatusEnum.Dizzing)
            {
                return false;
            }
        }
        CurColor = (CurColor == (int)ColorStatus.Yellow) ? (int)ColorStatus.Red : (int)ColorStatus.Yellow;
        PlayEffect(CurColor);
        ChangeBodyColor(true, isGround);
        return true;
    }


    /// <summary>
    /// Local runner only. With showAct false nothing plays. With isGround 1 the ground turn
    /// animation plays without the transform effect; otherwise the air turn plays together with the
    /// transform effect for the new colour.
    /// </summary>
    void ChangeBodyColor(bool showAct, int isGround = 0)
    {
        if (!IsSelf)
            return;
        switch (CurColor)
        {
            case (int)ColorStatus.Yellow:
                if (showAct)
                {
                    if (isGround == 1)
                    {
                        PlayAnimator(RoleStatusEnum.ground_turn_left);
                    }
                    else
                    {
                        PlayAnimator(RoleStatusEnum.turn_left);
                        ShowTfmEffect(1);
                    }
                }
                break;
            case (int)ColorStatus.Red:
                if (showAct)
                {
                    if (isGround == 1)
                    {
                        PlayAnimator(RoleStatusEnum.ground_turn_right);
                    }
                    else
                    {
                        PlayAnimator(RoleStatusEnum.turn_right);
                        ShowTfmEffect(2);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示变色特效
    /// </summary>
    /// <param name="type">变色前颜色</param>
    void ShowTfmEffect(int type)
    {
        switch (type)
        {
            case 1:
                TransformYellowEffect.SetActive(true);
                TransformRedEffect.SetActive(false);
                break;
            case 2:
                TransformYellowEffect.SetActive(false);
                TransformRedEffect.SetActive(true);
                break;
        }
        TimerManager.Instance.RemoveAction(HideTfmEffect);
        TimerManager.Instance.SetTimeOut(HideTfmEffect, 0.3f);
    }
    void HideTfmEffect()
    {
        TransformYellowEffect.SetActive(false);
        TransformRedEffect.SetActive(false);
    }

    /// <summary>
    /// 变颜色成功后 显示变色加速
    /// </summary>
    public void ShowSpeedEffect()
    {
        SpeedEffect.SetActive(true);
        TimerManager.Instance.RemoveAction(HideSpeedEffect);
        TimerManager.Instance.SetTimeOut(HideSpeedEffect, 0.7f);
    }
    void HideSpeedEffect()
    {
        SpeedEffect.SetActive(false);
    }

    /// <summary>
    /// Type 0 stops both particles. Any other type cancels a pending HideEffect and acts on
    /// CurColor: type 1 shows that colour's run effect and particle and stops the other colour's
    /// particle, other types stop the current colour's particle. Either way the opposite run effect
    /// is hidden 0.5 s later. Nothing happens while CurColor is neither colour.
    /// </summary>
    public void SetEffectParticle(int type)
    {
        if (type == 0) 
        {
            if (YellowParticle != null)
                YellowParticle.enableEmission = false;
            if (RedParticle != null)
                RedParticle.enableEmission = false;
        }
        else
        {
            TimerManager.Instance.RemoveAction(HideEffect);
            switch (CurColor)
            {
                case (int)ColorStatus.Yellow:
                    if (type == 1)
                    {
                        if (RunEffect1 != null && !RunEffect1.activeSelf)
                        {
                            RunEffect1.SetActive(true);
                        }
                        if (YellowParticle != null)
                            YellowParticle.enableEmission = true;
                        if (RedParticle != null)
                            RedParticle.enableEmission = false;
                        // The argument array picks which run effect HideEffect hides: 2 for
                        // RunEffect2, 1 for RunEffect1.
                        TimerManager.Instance.SetTimeOut(HideEffect, 0.5f, true, false, new object[] { 2 });
                    }
                    else
                    {
                        if (YellowParticle != null)
                            YellowParticle.enableEmission = false;
                        TimerManager.Instance.SetTimeOut(HideEffect, 0.5f, true, false, new object[] { 1 });
                    }
                    break;
                case (int)ColorStatus.Red:
                    if (type == 1)
                    {
                        if (RunEffect2 != null && !RunEffect2.activeSelf)
                        {
                            RunEffect2.SetActive(true);
                        }
                        if (RedParticle != null)
                            RedParticle.enableEmission = true;
                        if (YellowParticle != null)
                            YellowParticle.enableEmission = false;
                        TimerManager.Instance.SetTimeOut(HideEffect, 0.5f, true, false, new object[] { 1 });
                    }
                    else
                    {
                        if (RedParticle != null)
                            RedParticle.enableEmission = false;
                        TimerManager.Instance.SetTimeOut(HideEffect, 0.5f, true, false, new object[] { 2 });
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the selector from the first argument; values other than 1 and 2 are ignored.
    /// </summary>
    void HideEffect(object[] args)
    {
        int tmp = (int)args[0];
        switch (tmp)
        {
            case 1:
                if (RunEffect1 != null)
                {
                    RunEffect1.SetActive(false);
                }
                break;
            case 2:
                if (RunEffect2 != null)
                {
                    RunEffect2.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置人物死亡恢复：起点位置召唤 + 镜头shake     
    /// </summary>
    public void OnRoleDead()
    {
        StartCoroutine(GetRelivePos());
        if (IsSelf)
        {
            if (_cameraFollow == null)
            {
                _cameraFollow = StageSceneManager.Instance.StageCamera.GetComponent<CameraFollow>();
            }
            _cameraFollow.ActiveShake();
        }
        CleanValues();
        Invoke("RoleRelive", 0.3f);
    }
    /// <summary>
    /// Probes backwards from the death point: first 1 unit behind, then every 3 units, stopping at
    /// x &lt;= 0 or after three ground hits in a row. A miss resets the count. Starting at x 20,
    /// hits at 19, 16 and 13 give the ground point under 13. Without three hits in a row the stage
    /// start position is used. The body has no yield before the end, so StartCoroutine runs it
    /// through and _relivePos is set before OnRoleDead goes on.
    /// </summary>
    IEnumerator GetRelivePos()
    {
        int groundHits = 0;
        Vector3 pos = CachedGo.transform.localPosition;
        pos.x -= 1;

        while (pos.x > 0 && groundHits < 3)
        {
            Vector3 htPos = ReliveRayCheck(pos);
            if (htPos == Vector3.zero)
            {
                groundHits = 0;
            }
            else
            {
                groundHits++;
                _relivePos = htPos;
            }
            pos.x -= 3;

        }
        if (groundHits < 3)
            _relivePos = StageSceneManager.Instance.GetStartPos(pos);
        Log.Debug("flag=" + groundHits + " #_relivePos=" + _relivePos);

        // The colour under the relive point is adopted only if it is yellow or red.
        int color = ColorRayCheck(_relivePos);
        if (color == (int)ColorStatus.Yellow || color == (int)ColorStatus.Red)
        {
            CurColor = color;
        }
        yield return 1;
    }

    /// <summary>
    /// Casts down 50 units from 20 above the probe point, against the SceneTerrain layer only.
    /// Vector3.zero means no ground was found.
    /// </summary>
    Vector3 ReliveRayCheck(Vector3 pos)
    {
        Vector3 start = pos + Vector3.up * 20;
        Vector3 dir = Vector3.down;
        RaycastHit raycastHit;

        if (Physics.Raycast(start, dir, out raycastHit, 50, 1 << LayerMask.NameToLayer("SceneTerrain")))
        {
            return raycastHit.point;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 人物复活
    /// </summary>
    public void RoleRelive()
    {
        CachedGo.transform.localPosition = _relivePos;
    }

    /// <summary>
    /// Resets per-life values: speed bonus, slope, climb rate, finish flag, fall status and colour.
    /// Null colour lets CheckColor adopt the colour of the next ground touched.
    /// </summary>
    void CleanValues()
    {
        _finished = false;
        AddSpeed = 0;
        Degree = 0;
        ClimRate = 0;
        _lastDegree = 0;
        //黄红色归0 会取消游戏开始时第一次跳跃换色问题
        CurColor = (int)ColorStatus.Null;//角色归中

        PlayEffect((int)ColorStatus.Null);
        DizzinStatus = DizzinStatusEnum.NaN;
    }


    /// <summary>
    /// 重置方法
    /// </summary>
    public void OnReset()
    {
        Vector3 pos = CachedGo.transform.localPosition;
        pos = StageSceneManager.Instance.GetStartPos(pos);
        CachedGo.transform.localPosition = pos;
        if (_cameraFollow != null)
        {
            _cameraFollow.SetStartPos(pos);
        }
        ChangeState(RoleStatusEnum.Idle, false);



        CleanValues();

        SingleReadyStart();
    }

    /// <summary>
    /// 登顶
    /// </summary>
    public void OnReachFinishLine()
    {
        // Only the local runner with the stage panel open stops the timer and reports its time, in
        // whole milliseconds, once: a race time of 12.3456 s becomes 12345. Other runners are just
        // marked finished.
        if (IsSelf && PanelStage.Active)
        {
            PanelStage.Instance.StartCount((int)CountType.COUNT_STOP);
            int time = (int)(StageDatamanager.Instance.StageRaceTime * 1000);
            if (!_finished)
            {
                _finished = true;
                StageSceneManager.Instance.ReachFinishLine(time);
            }
        }
        else
        {
            _finished = true;
        }
        // Sending stops here so nothing more is sent after the finish.
        _canSendOns = false;
        AddSpeed = 0;

        // The end state and end-of-race flow follow 0.5 s later in OnFinish.
        Invoke("OnFinish", 0.5f);
    }
    //游戏结束状态
    public void OnFinish()
    {
        PlayEffect((int)ColorStatus.Null);


        ChangeState(RoleStatusEnum.StageOver, true);

        //游戏结束
        if (NetReconnectManager.Instance.OnFightOverAlert())
            return;


        // The two guide stages hand the end over to the guide system; other stages continue with
        // the network-match ending.
        if (StageSceneManager.Instance.CurConfigStageData.id == GuideDataManager.FirstStageId
            || StageSceneManager.Instance.CurConfigStageData.id == GuideDataManager.SecondStageId)
        {
            GuideManager.Instance.OnGuideStageOver(StageSceneManager.Instance.CurConfigStageData.StageID);
        }
        else
        {
            if (StageSceneManager.Instance.StageType == (int)RaceType.NetMatch && IsSelf)
            {
                if (StageSceneManager.Exists && !StageSceneManager.Instance.IsPlayedReachEndAnim)
                {
                    StartCoroutine(DelayToDo(
                        delayTime: 1f, 
                        action: () =>
                            {
                                StageSceneManager.Instance.TriggerShowCamAnim(1);
                            }));
                    // The flag is set at once, though the camera animation starts 1 s later, so
                    // the end animation is triggered only once.
                    StageSceneManager.Instance.IsPlayedReachEndAnim = true;
                }

                if (PanelStage.Active)
                {
                    PanelStage.Instance.DisShowRedBlood();
                }
            }
        }
    }

    /// <summary>
    /// 改变后的颜色
    /// </summary>
    /// <returns>0无色；1黄；2红</returns>
    public int CheckColor(int type = GlobalColliderType.GROUND)
    {
        if (!IsSelf)
            return (int)ColorStatus.Null;
        Vector3 pos = CachedTransform.localPosition;
        int color = ColorRayCheck(pos, type);
        // Only an uncoloured runner (after start, reset or death) adopts the colour under it,
        // yellow or red (black track is neither). After that, colour changes come only from
        // OnChangeColor.
        if (CurColor == (int)ColorStatus.Null)
        {
            if (color == (int)ColorStatus.Yellow || color == (int)ColorStatus.Red)
            {
                SetColor(color);
            }
        }
        return color;
    }

    /// <summary>
    /// 攀爬处理
    /// </summary>
    public void DoClimbing()
    {
        if (Mathf.Abs(_lastDegree - Degree) > 0.1 && Degree < 1)
        {
            ClimRate = 0;
            _lastDegree = Degree;
            if (IsSelf && _canSendOns)
                SendOpNet(InputKeyCode.None, RoleStatusEnum.NaN);
        }
        else if (Mathf.Abs(_lastDegree - Degree) > 1)
        {
            _lastDegree = Degree;
            //人物y坐标需要变化的值
            float a = Degree / 180f * 3.1415f;
            if ((Degree > 0 && Degree < 90) || (Degree > 180 && Degree < 270))
            {
                ClimRate = -System.Math.Abs(Mathf.Sin(a));
            }
            else if ((Degree > 90 && Degree < 180) || (Degree > 270 && Degree < 360))
            {
                ClimRate = System.Math.Abs(Mathf.Sin(a));
            }
            if (IsSelf && _canSendOns)
                SendOpNet(InputKeyCode.None, RoleStatusEnum.NaN);

        }
    }

    /// <summary>
    /// 射线检测
    /// </summary>
    int ColorRayCheck(Vector3 pos, int type = GlobalColliderType.GROUND)
    {
        Degree = 0;
        // Rays start one unit above the position, so ground just below still lies within reach.
        Vector3 start = pos + Vector3.up;
        Vector3 dir = Vector3.down;

        Vector3 dirRight = Vector3.right;
        Vector3 dirLeft = Vector3.left;
        Vector3 dirUp = Vector3.up;

        RaycastHit raycastHit;
        // A ground probe tries down, right and left for 1.2 units, then up for 1 unit; the first
        // SceneTerrain hit gives the colour. An action probe only looks up for 0.5 units.
        if (type == GlobalColliderType.GROUND)
        {
            if (Physics.Raycast(start, dir, out raycastHit, 1.2f, 1 << LayerMask.NameToLayer("SceneTerrain")))
            {
                return GetColor(raycastHit);
            }
            else if (Physics.Raycast(start, dirRight, out raycastHit, 1.2f, 1 << LayerMask.NameToLayer("SceneTerrain")))
            {
                return GetColor(raycastHit);
            }
            else if (Physics.Raycast(start, dirLeft, out raycastHit, 1.2f, 1 << LayerMask.NameToLayer("SceneTerrain")))
            {
                return GetColor(raycastHit);
            }
            else if (Physics.Raycast(start, dirUp, out raycastHit, 1, 1 << LayerMask.NameToLayer("SceneTerrain")))
            {
                return GetColor(raycastHit);
            }
            else
            {
                Log.Debug("raycastHit == null");
                return 0;
            }
        }
        else if (type == GlobalColliderType.ACTION)
        {
            if (Physics.Raycast(start, dirUp, out raycastHit, 0.5f, 1 << LayerMask.NameToLayer("SceneTerrain")))
            {
                return GetColor(raycastHit);
            }
            return 0;
        }
        return 0;
    }


    /// <summary>
    /// 获得剔除的颜色
    /// </summary>
    int GetColor(RaycastHit raycastHit)
    {
        Transform t = raycastHit.transform;
        if (raycastHit.transform == null)
        {
            Log.Debug("raycastHit.transform == null");
            return 0;
        }
        //射线获得的旋转角度，用于确定爬坡速度
        Degree = t.localRotation.eulerAngles.z % 360;

        if (t.gameObject.CompareTag("RodeYellow"))
        {
            return (int)ColorStatus.Yellow;
        }
        else if (t.gameObject.CompareTag("RodeRed"))
        {
            return (int)ColorStatus.Red;
        }
        else if (t.gameObject.CompareTag("RodeBlack"))
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Does nothing before Start has added the animator wrapper.
    /// </summary>
    public void PlayAnimator(RoleStatusEnum roleStatus)
    {
        if (null != _animatorControl)
        {
            _animatorControl.SetAnimation(roleStatus);
        }
    }

    /// <summary>
    /// Null before Start has looked up the CharacterController.
    /// </summary>
    public CharacterController GetCharacterControl()
    {
        return _characterControl;
    }


    /// <summary>
    /// Triggers are told apart by the collider's name; names other than the two listed go to the
    /// guide system.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        switch (col.name)
        {
            case "FinishLine":
                OnReachFinishLine();
                break;
            case "DeadCollider":
                break;
            default:
                GuideManager.Instance.OnStageSceneTrigger(col.name);
                break;
        }
    }






    /// <summary>
    /// 开始跑步
    /// </summary>
    public void StartRun()
    {
        if (StageSceneManager.Instance.StageType == (int)RaceType.NetMatch)
        {
            //通过协议控制人物运动
            _canSendOns = true;
        }
        OnInputHandle(LogicActionType.Jump);
    }


    /// <summary>
    /// Returns 1 when the previous FSM state was Jump (and shows the white landing effect), 2 when
    /// it was Dizziness and 0 otherwise.
    /// </summary>
    public int OnLand()
    {
        Vector3 pos = StageSceneManager.Instance.GetMyRolePos();
        pos.z = -1;
        //执行特效显示
        if (FSM.GetPreviousState() is StatesJump)
        {
            StageEffectManager.Instance.ShowLandWhiteEffect();
            return 1;
        }
        else if (FSM.GetPreviousState() is StatesDizziness)
        {
            //落地颜色障碍处理
            return 2;
        }

        return 0;
    }

    /// <summary>
    /// 发送方法
    /// </summary>
    public void SendOpNet(int input, RoleStatusEnum status)
    {
        if (!_canSendOns)
            return;
        if (StageSceneManager.Instance.StageType != (int)RaceType.NetMatch)
            return;
        //发送坐标
        _ons.PosX = (int)(CachedTransform.localPosition.x * 1000);
        _ons.PosY = (int)(CachedTransform.localPosition.y * 1000);
        _ons.Input = input;
        _ons.FSM_Status = (int)status;
        _ons.SpeedX = (int)(MoveDir.x * 1000);
        _ons.SpeedY = (int)(MoveDir.y * 1000);
        _ons.AddSpped = (int)(AddSpeed * 1000);
        _ons.ClimRate = (int)(ClimRate * 1000);
        _ons.DizzinStatus = DizzinStatus;
        if (SingleMatchDataManager.Instance.IsFirstMatch)
        {
            StageSceneManager.Instance.SendMachineOpt(_ons);
        }
        else
        {
            StageSceneManager.Instance.SendOption(_ons);
        }
    }

    /// <summary>
    /// Built on first use and then reused; colour messages set only Color.
    /// </summary>
    private OptionNetStruct _colorOns;
    /// <summary>
    /// 发送颜色
    /// </summary>
    public void SendInitColor(int color)
    {
        if (_colorOns == null) 
        {
            _colorOns = new OptionNetStruct();
        }
        _colorOns.Color = color;
        if (SingleMatchDataManager.Instance.IsFirstMatch)
        {
            StageSceneManager.Instance.SendMachineOpt(_colorOns);
        }
        else
        {
            StageSceneManager.Instance.SendOption(_colorOns);
        }
    }

    /// <summary>
    /// 接收方法
    /// </summary>
    public void ReceiveOns(OptionNetStruct ons)
    {
        if (ons.Color != 0)
        {
            SetColor(ons.Color);
            return;
        }
        Vector3 pos = new Vector3(ons.PosX * 0.001f, ons.PosY * 0.001f, CachedTransform.localPosition.z);
        CachedTransform.localPosition = pos;
        MoveDir.x = ons.SpeedX * 0.001f;
        MoveDir.y = ons.SpeedY * 0.001f;
        AddSpeed = ons.AddSpped * 0.001f;
        ClimRate = ons.ClimRate * 0.001f;
        OnInputHandle(ons.Input);

        //避免跳跃动作先执行，改成每帧统一执行跳跃动作
        if (_started)
            InputAction();


        RoleStatusEnum status = (RoleStatusEnum)ons.FSM_Status;
        if (status != RoleStatusEnum.NaN)
            ChangeState(status);
        DizzinStatus = ons.DizzinStatus;
    }
    /// <summary>
    /// 注册事件
    /// </summary>
    public void RegistEvent()
    {
        // Removed again in OnDestroy.
        EventManager.Regist(EventIdx.CamTriggerRoleAnim, DoCameraAction);
        
    }
    /// <summary>
    /// Value 1 plays the ready animation; value 2 plays win or lose depending on whether this
    /// runner finished.
    /// </summary>
    void DoCameraAction(object roleAnimIdx)
    {
        int state = (int)roleAnimIdx;
        switch (state)
        {
            case 1:
                PlayAnimator(RoleStatusEnum.ready);
                break;
            case 2:
                if (_finished)
                {
                    PlayAnimator(RoleStatusEnum.win);
                }
                else
                {
                    PlayAnimator(RoleStatusEnum.lose);
                }
                break;
        }
    }

    void OnDestroy()
    {
        // From here on CachedGo and CachedTransform return null.
        _isDestroy = true;
        EventManager.UnRegist(EventIdx.CamTriggerRoleAnim, DoCameraAction);
    }

    public bool IsFinish
    {
        get
        {
            return _finished;
        }
    }


    /// <summary>
    /// Waits the given time, then runs the action if there is one.
    /// </summary>
    private IEnumerator DelayToDo(float delayTime, System.Action action)
    {
        yield return new WaitForSeconds(delayTime);
        if (null != action)
            action();
    }

    //单机赛 自动玩时机器的操作列表
    public OptionNetStruct GetCacheOns()
    {
        if (_machineOnsCacheList == null)
        {
            _machineOnsCacheList = new List<OptionNetStruct>();
            return new OptionNetStruct();
        }
        if (_machineOnsCacheList.Count > 0)
        {
            OptionNetStruct t = _machineOnsCacheList[0];
            _machineOnsCacheList.RemoveAt(0);
            return t;
        }
        else
        {
            return new OptionNetStruct();
        }
    }

    /// <summary>
    /// The incoming message is copied into a pooled object, so the caller's instance is not kept in
    /// the queue.
    /// </summary>
    public void RecievMachineOpt(OptionNetStruct ons)
    {
        if (_machineOnsList == null)
        {
            _machineOnsList = new List<OptionNetStruct>();
        }
        OptionNetStruct t = GetCacheOns();
        t.Copy(ons);
        _machineOnsList.Add(t);
    }
    private List<OptionNetStruct> _machineOnsList;
    private List<OptionNetStruct> _machineOnsCacheList;
    /// <summary>
    /// Keeps a second bot operation from being scheduled while one is still waiting.
    /// </summary>
    private bool _isDoingMachingOns = false;
    /// <summary>
    /// Picked once at random between 0.08 and 0.4 s and then reused, since it stays above 0.01
    /// afterwards.
    /// </summary>
    private float _delay = 0;
    void DoMachineOpt()
    {
        if (!_isDoingMachingOns && _machineOnsList != null && _machineOnsList.Count > 0)
        {
            _isDoingMachingOns = true;
            if (_delay < 0.01)
                _delay = UnityEngine.Random.Range(0.08f, 0.4f);
            TimerManager.Instance.SetTimeOut(DelayDoMachineOpt, _delay);
        }
    }
    /// <summary>
    /// Removes the oldest queued operation, applies it as if it came from the network, and puts the
    /// message back into the pool for reuse.
    /// </summary>
    void DelayDoMachineOpt()
    {
        OptionNetStruct _curMachineOns = _machineOnsList[0];
        _machineOnsList.RemoveAt(0);
        ReceiveOns(_curMachineOns);
        if (_machineOnsCacheList != null)
        {
            _machineOnsCacheList.Add(_curMachineOns);
        }
        _isDoingMachingOns = false;
    }
}
