/*
 * Runs one race stage as a Unity singleton. FightStart or SetSinglePlayer fills the per-lane
 * player array. LoadGameScene reads the stage config and queues a batch of assets, and
 * OnPreResLoaded calls InitGameScene once every queued path has reported back; that call builds
 * the road lanes, sky, camera and one hero per lane. Each frame, Update turns mouse, keyboard and
 * touch into LogicActionType calls on the local RoleControl, but only once StartRun has set the
 * input status to 1. Other runners sit in a lane-index dictionary that ReciveOption and
 * SendMachineOpt feed, GetOnsBytes and ReadOnsBytes pack OptionNetStruct into a fixed big-endian
 * layout, and CleanScene tears everything down before a return to the menus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client;
using System.Reflection;
using Object = UnityEngine.Object;

public class StageSceneManager : SingletonMonoBehaviour<StageSceneManager>
{
	/// <summary>
	/// Spacing along local z between neighbouring lanes: lane i is offset by i * 2.1, so lane 3
	/// sits 6.3 units from lane 0. Roads and heroes both use it, so each hero lines up with the
	/// road copy of the same index.
	/// </summary>
	private const float ZDistance = 2.1f;
	private GameObject _cacheGo;
	private Transform _cacheTfm;
	private RoleControl _myRoleControl;
	private GameObject _myRoleGo;
	public GameObject StageCamera;
	public GameObject StageSky;
	public GameObject SceneGuideTrigs;
    //统计用
	public m_room_competition_result_toc CompetitionResult;
    /// <summary>
    /// Non-local runners keyed by their index in _players, which is also their lane. The local
    /// runner is never added, so ReciveOption drops options addressed to its lane.
    /// </summary>
    private Dictionary<int, RoleControl> _dicRoleControl = new Dictionary<int, RoleControl>();
    /// <summary>
    /// Per-lane player records, set by FightStart from the server or by SetSinglePlayer. InitHero
    /// indexes it by lane, so it must be set before the scene initialises.
    /// </summary>
    private p_player[] _players;
    /// <summary>
    /// Replaced by LoadGameScene with the result of InitStageData. A null result stops loading at
    /// that point.
    /// </summary>
    public ConfigStageData CurConfigStageData = new ConfigStageData();
    /// <summary>
    /// Holds net_type from FightStart and is compared against RaceType values in UserInput,
    /// ReachFinishLine and ReturnToMainUi. CleanScene sets it back to 0.
    /// </summary>
    public int StageType = 0;//0練習  1正式
    /// <summary>
    /// Set to 1 only by StartRun. FightStart (for a net match), ReStartSingleRace and CleanScene
    /// put it back to 0, and UserInput copies it into _canInput each frame.
    /// </summary>
    private int _inputStatu = 0;//是否能输入 1是
    /// <summary>
    /// Gate read by both input handlers. It only changes inside the switch in UserInput, so for a
    /// StageType outside the three listed cases it keeps its last value.
    /// </summary>
    private bool _canInput = false;
    /// <summary>
    /// Lane count carried from LoadGameScene to InitGameScene, which runs later from a load
    /// callback.
    /// </summary>
    private int _roleNum = 0;
    private List<GameObject> _roadList = new List<GameObject>();
    private List<GameObject> _roleList = new List<GameObject>();
    /// <summary>
    /// Makes InitGameScene build the scene at most once per LoadGameScene call, which clears this
    /// flag.
    /// </summary>
    private bool _startInit = false;
    /// <summary>
    /// Preload paths still outstanding. Each load callback removes its key, and InitGameScene runs
    /// when the dictionary empties. Dictionary.Add throws on a duplicate key, so every entry in
    /// _preLoadPath must be unique.
    /// </summary>
    private Dictionary<string, int> _preLoadDic = new Dictionary<string, int>();
    private List<string> _preLoadPath = new List<string>();
    /// <summary>
    /// Caches this object's GameObject and Transform; InitSceneSky parents the sky under _cacheGo.
    /// </summary>
    protected override void InitComponent()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
    }
    /// <summary>
    /// Reads stage parameters 1, 2 and 9 into StageDatamanager, but only while CanSpeedTime is
    /// still below 0.0001. A later Start repeats the reads only if CanSpeedTime is still that
    /// small, for instance when its text fails to parse and TryParse writes 0.
    /// </summary>
    private void Start()
    {
        if (Singleton<StageDatamanager>.Instance.CanSpeedTime < 0.0001f)
        {
            var p = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>(1);
            float.TryParse(p.Value, out Singleton<StageDatamanager>.Instance.JumpGapTime);
            p = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>(2);
            float.TryParse(p.Value, out Singleton<StageDatamanager>.Instance.StartColorCheckGap);
            p = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>(9);
            float.TryParse(p.Value, out Singleton<StageDatamanager>.Instance.CanSpeedTime);
        }
    }
    private void Update()
    {
        UserInput();
    }
    /// <summary>
    /// Each frame this drops the input when the mouse press or first touch is over a UI element.
    /// Otherwise it refreshes _canInput from _inputStatu and hands over to the keyboard and touch
    /// handlers.
    /// </summary>
    public void UserInput()
    {
        //---C# 暂时约定点中UI的时候不接收场景输入事件
        if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // A touch passes its fingerId. With no touches, -1 is passed, which is the EventSystem
            // id of the left mouse pointer.
            int pointerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(pointerId))
            {
                // Returning here skips the _canInput refresh and both handlers, so a UI tap cannot
                // also trigger a jump or colour change.
                return;
            }
        }

        switch (StageType)
        {
            case (int)RaceType.Practice:
            case (int)RaceType.Single:
            case (int)RaceType.NetMatch:
                if (_inputStatu == 1)
                {
                    _canInput = true;
                }
                else
                {
                    _canInput = false;
                }
                break;
        }
           OnPcInput();
           OnInputTouch();
    }

    /// <summary>
    /// Keyboard controls, read only on the Windows editor and player. With input enabled, F changes
    /// colour, J or Space sends Jump on press and StopJump on release, and releasing Right Arrow
    /// sends SweepHit. S shakes the camera and R calls ResetGame. Several keys can each act in the
    /// same frame.
    /// </summary>
    private void OnPcInput()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
                return;
            }
            // A frame in which Return goes down reads none of the race keys below.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                return;
            }
            if (_canInput)
            {
                //重新開始
                if (Input.GetKeyDown(KeyCode.R))
                {
                    ResetGame();
                }
                if (Input.GetKeyDown(KeyCode.S))
                {
                    // StageCamera carries the CameraFollow that InitSceneCamera adds when it
                    // creates the camera.
                    CameraFollow cf = StageCamera.GetComponent<CameraFollow>();
                    cf.ActiveShake();
                }

                if (Input.GetKeyDown(KeyCode.F) && _myRoleControl != null)
                {
                    _myRoleControl.OnInputHandle(LogicActionType.ChangeColor);
                }
                if (Input.GetKeyDown(KeyCode.J) && _myRoleControl != null)
                {
                    _myRoleControl.OnInputHandle(LogicActionType.Jump);
                }
                if (Input.GetKeyDown(KeyCode.Space) && _myRoleControl != null)
                {
                    _myRoleControl.OnInputHandle(LogicActionType.Jump);
                }
                if (Input.GetKeyUp(KeyCode.J) && _myRoleControl != null)
                {
                    _myRoleControl.OnInputHandle(LogicActionType.StopJump);
                }
                if (Input.GetKeyUp(KeyCode.Space) && _myRoleControl != null)
                {
                    _myRoleControl.OnInputHandle(LogicActionType.StopJump);
                }
                if (Input.GetKeyUp(KeyCode.RightArrow) && _myRoleControl != null)
                {
                    _myRoleControl.OnInputHandle(LogicActionType.SweepHit);
                }
            }
        }
    }
    /// <summary>
    /// Carries the held-jump state from one frame to the next, which is how the handler notices
    /// that a hold has ended.
    /// </summary>
    bool _touchKeepJump = false;
    /// <summary>
    /// Recomputed every frame: true when any current touch lies on the right half of the screen.
    /// </summary>
    bool _touchJump = false;
    /// <summary>
    /// Touch split: a touch that begins on the left half of the screen sends ChangeColor once. A
    /// right-half touch in any phase counts as holding jump, and only its Began phase sends Jump.
    /// StopJump is sent once, on the first frame with no right-half touch. At a width of 1080, a
    /// touch at exactly x = 540 does neither.
    /// </summary>
    private void OnInputTouch()
    {
        // With input off, the method returns before touching either flag, so a hold already in
        // progress keeps _touchKeepJump set until input returns.
        if (!_canInput)
        {
            return;
        }
        int count = Input.touchCount;
        _touchJump = false;
        for (int i = 0; i < count; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase == TouchPhase.Began)
            {
                if (t.position.x < Screen.width * 0.5f)
                {
                    if (_myRoleControl != null)
                    {
                        _myRoleControl.OnInputHandle(LogicActionType.ChangeColor);
                    }
                }
            }
            // This check runs for every phase, including Ended and Canceled. A right-half finger
            // being lifted therefore still counts as held on its last frame, and StopJump is sent
            // on the frame after.
            if (t.position.x > Screen.width * 0.5f)
            {
                _touchJump = true;
                if (t.phase == TouchPhase.Began)
                {
                    _touchKeepJump = true;
                    if (_myRoleControl != null)
                    {
                        _myRoleControl.OnInputHandle(LogicActionType.Jump);
                    }
                }
            }
        }
        if (!_touchJump && _touchKeepJump)
        {
            _touchKeepJump = false;
            if (_myRoleControl != null)
            {
                _myRoleControl.OnInputHandle(LogicActionType.StopJump);
            }
        }
    }

    /// <summary>
    /// Server entry point for a race. It forces a garbage collection, stores the server's player
    /// list and race type, and for a net match locks input until StartRun. The map id becomes the
    /// stage id string and the player count becomes the lane count.
    /// </summary>
    public void FightStart(m_fight_start_toc toc)
    {
        GC.Collect();
        _players = toc.players;
        int playerNum = _players.Length;
        StageType = toc.net_type;//0: 練習 1: 正式
        if (StageType == (int)RaceType.NetMatch)
        {
            _inputStatu = 0;
        }
        LoadGameScene(toc.map_id.ToString(), playerNum);
    }
    /// <summary>
    /// With no list, builds a six-lane roster: the local player's record goes in lane 0, and lanes
    /// 1 to 5 all share one empty p_player instance. A given list fills lanes in order and is cut
    /// down or padded to six with fresh empty records; for example, 2 players fill lanes 0 and 1
    /// and leave lanes 2 to 5 empty.
    /// </summary>
    public void SetSinglePlayer(p_player[] players = null)
    {
        p_player selfP = new p_player();
        selfP.role_name = Singleton<Global>.Instance.role_base.role_name;
        selfP.level = Singleton<Global>.Instance.role_base.level;
        selfP.role_id = Singleton<Global>.Instance.role_id;
        selfP.hero_type = Singleton<Global>.Instance.hero.hero_type;
        if (players == null)
        {
            p_player p = new p_player();
            _players = new p_player[]{ selfP, p, p, p, p, p };
        }
        else
        {
            _players = new p_player[6];
            int len = players.Length;
            for (int i = 0; i < 6; i++)
            {
                if (i < len)
                {
                    _players[i] = players[i];
                }
                else
                {
                    _players[i] = new p_player();
                }
            }
        }
    }
    /// <summary>
    /// Starts loading a stage. It restores a slowed time scale, clears the init guard and loads the
    /// stage config; a null config returns false before any UI changes. Otherwise it opens the
    /// stage panel, hides the main UI, records the lane count, prepares guide data for guided
    /// stages and starts the preload that ends in InitGameScene. A true result only means loading
    /// has started.
    /// </summary>
    public bool LoadGameScene(string stageId,int roleNum)
    {
        // Only values below 1 are reset; a time scale above 1 is left as it is.
        if (Time.timeScale < 1.0f)
            Time.timeScale = 1f;
        _startInit = false;
        CurConfigStageData = Singleton<StageDatamanager>.Instance.InitStageData(stageId);
        if (CurConfigStageData == null)
        {
            return false;
        }
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_Stage", true);
        SingletonMonoBehaviour<UILayerManager>.Instance.ShowPanelMainUi(false);
        _roleNum = roleNum;
        Singleton<GuideDataManager>.Instance.InitStageGuideIdDic();
        if (Singleton<GuideDataManager>.Instance.StageGuideIdDic.ContainsKey(this.CurConfigStageData.id))
        {
            Singleton<GuideDataManager>.Instance.InitData();
        }
        LoadPreRes();
        return true;
    }
    /// <summary>
    /// Queues the stage's road prefab, its guide triggers when the stage has a guide, and the
    /// shared trail, texture, hero, effect and music assets, all in one LoadMultiAsset batch. The
    /// tracking dictionary is filled before the batch starts, so callbacks that arrive during the
    /// LoadMultiAsset call still find their keys.
    /// </summary>
    private void LoadPreRes()
    {
        _preLoadDic.Clear();
        _preLoadPath.Clear();
        // Path.Combine adds no second separator after the trailing slash, so a StageID of 3 gives
        // Prefab/StageScene/RoadPath/3. InitGameScene rebuilds the same path.
        string path = Path.Combine("Prefab/StageScene/RoadPath/", CurConfigStageData.StageID);
        _preLoadPath.Add(path);
        if (Singleton<GuideDataManager>.Instance.StageGuideIdDic.ContainsKey(this.CurConfigStageData.id))
        {
            string guideTriggers = "Prefab/StageScene/StageGuide/Guide" + CurConfigStageData.id;
            _preLoadPath.Add(guideTriggers);
        }
        _preLoadPath.Add("Prefab/Effect/trail_red");
        _preLoadPath.Add("Prefab/Effect/trail_yellow");
        _preLoadPath.Add("Textures/Stage/shitouluGray1");
        _preLoadPath.Add("Textures/Stage/shitouluGray2");
        _preLoadPath.Add("Prefab/Hero/Hero10001");
        _preLoadPath.Add("Prefab/Hero/Hero10002");
        _preLoadPath.Add("Prefab/Effect/fx_bianse_red");
        _preLoadPath.Add("Prefab/Effect/fx_bianse_yellow");
        _preLoadPath.Add("Prefab/Effect/fx_jiasu");
        _preLoadPath.Add("Prefab/Effect/fx_zhongdian");
        _preLoadPath.Add("Music/Race/RaceBgMusic");
        _preLoadPath.Add("Prefab/Effect/fx_daojishi");
        _preLoadPath.Add("Prefab/Effect/fx_daoshu10");
        _preLoadPath.Add("Music/Race/JumpMusic");
        _preLoadPath.Add("Music/Race/RunMusic");
        
        int len = _preLoadPath.Count;
        for (int i = 0; i < len; i++)
        {
            _preLoadDic.Add(_preLoadPath[i], 1);
        }
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadMultiAsset(_preLoadPath, OnPreResLoaded);
    }
    /// <summary>
    /// Called once per finished asset with a LoadCompletItem. Because it removes the key and then
    /// checks the count, InitGameScene starts when the last queued path reports, in whatever order
    /// they arrive. Keys not in the dictionary are ignored, and _startInit blocks a second build if
    /// the count is seen at zero again.
    /// </summary>
    private void OnPreResLoaded(object obj)
    {
        LoadCompletItem item = obj as LoadCompletItem;
        if (_preLoadDic.ContainsKey(item.key))
        {
            _preLoadDic.Remove(item.key);
        }
        if (_preLoadDic.Count < 1)
        {
            InitGameScene();
        }
    }
    /// <summary>
    /// Builds the scene after the preload: refreshes the stage panel's speed data, creates road
    /// lanes, sky, camera and heroes, starts combat music, and loads guide triggers for guided
    /// stages. InitHero takes its models from assets the preload has already loaded, while road,
    /// sky, camera and guide triggers are created in LoadAsset callbacks.
    /// </summary>
    private void InitGameScene()
    {
        if (_startInit)
        {
            return;
        }
        _startInit = true;
        if (SingletonMonoBehaviour<PanelStage>.Active)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.ReadSpeedData();
        }
        string path = Path.Combine("Prefab/StageScene/RoadPath/", CurConfigStageData.StageID);
        InitSceneRoad(path, _roleNum);
        InitSceneSky();
        InitSceneCamera();
        InitHero(_roleNum);
        AudioManager.Instance.PlayMusic(AudioManager.AudioName.InCombat, 0.2f);
        // HasPlayFinishAnim is cleared so that TriggerShowCamAnim no longer refuses animation
        // types below EndToInit in the new race.
        StageCamAnimControl.HasPlayFinishAnim = false;
        IsGameFinishShowCount = false;
        if (Singleton<GuideDataManager>.Instance.StageGuideIdDic.ContainsKey(this.CurConfigStageData.id))
        {
            InitGuideTriggers();
        }
        AudioManager.Instance.InitRunMusicPlayer();
        IsPlayedReachEndAnim = false;
    }
    /// <summary>
    /// Instantiates the stage's guide-trigger prefab with no parent and keeps it in SceneGuideTrigs
    /// so CleanScene can destroy it.
    /// </summary>
    private void InitGuideTriggers()
    {
        string guideTriggers = "Prefab/StageScene/StageGuide/Guide" + CurConfigStageData.id;
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(guideTriggers,
            delegate(UnityEngine.Object o)
            {
                GameObject go = o as GameObject;
                SceneGuideTrigs = Util.AddChild(null, go);
            });
    }
    /// <summary>
    /// Opens input for the next UserInput pass and starts the local runner, so InitHero must
    /// already have created _myRoleControl. CleanScene removes StartRun from TimerManager, so a
    /// pending scheduled start cannot fire after teardown.
    /// </summary>
    public void StartRun()
    {
        _inputStatu = 1;
        _myRoleControl.StartRun();
    }
    /// <summary>
    /// Makes sure a child named SceneRoadContainer exists, destroys the previous lanes, and once
    /// the road prefab loads, instantiates it roleNum times. Lane i moves i * ZDistance along local
    /// z. Every lane but 0 gets a RoadShaderControl: even lanes use RoadTransfrom and odd lanes
    /// RoadTransfrom2, so lane 1 is odd and lane 2 is even.
    /// </summary>
    private void InitSceneRoad(string path,int roleNum)
    {
        Transform tf = transform.Find("SceneRoadContainer");
        GameObject container;
        if (tf == null)
        {
            container = new GameObject();
            container.name = "SceneRoadContainer";
            container.transform.SetParent(transform);
        }
        else
        {
            container = tf.gameObject;
        }
        CleanRoadList();
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(path,
            delegate(UnityEngine.Object o)
            {
                GameObject item = o as GameObject;
                for (int i = 0; i < roleNum; i++)
                {
                    GameObject temp = Util.AddChild(container, item);
                    Vector3 p = temp.transform.localPosition;
                    p.z += i * ZDistance;
                    temp.transform.localPosition = p;
                    if (i > 0)
                    {
                        RoadShaderControl rsc = temp.AddComponent<RoadShaderControl>();
                        if (i%2 == 0)
                        {
                            rsc.InitSetShader((int)ShaderType.RoadTransfrom);
                        }
                        else
                        {
                            rsc.InitSetShader((int)ShaderType.RoadTransfrom2);
                        }
                    }
                    // The road prefab is expected to have a FinishLine child; its local position
                    // places that lane's finish-line effect.
                    p = temp.transform.Find("FinishLine").localPosition;
                    SingletonMonoBehaviour<StageEffectManager>.Instance.ShowFinishLineEffect(temp, p);
                    this._roadList.Add(temp);
                }
                // Batching runs after the loop so every lane is included. Statically batched
                // objects should not be moved afterwards.
                StaticBatchingUtility.Combine(container);
            });
    }
    /// <summary>
    /// Looks up the sky config by StageID parsed as an int (int.Parse throws on non-numeric text).
    /// It falls back to config 1 and gives up if neither exists. The loaded sky is parented under
    /// this object with the configured local position and scale, named SkyScene_ plus the stage id,
    /// and then fog is turned on and the sky is static-batched.
    /// </summary>
    private void InitSceneSky()
    {
        int stageId = int.Parse(CurConfigStageData.StageID);
        ConfigStageSky csd = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageSky>(stageId);
        if (csd == null)
        {
            csd = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageSky>(1);
        }
        if (csd == null)
        {
            return;
        }
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(csd.skyModel,
            delegate(UnityEngine.Object o)
            {
                GameObject go = o as GameObject;
                StageSky = Util.AddChild(_cacheGo, go);
                StageSky.transform.localPosition = new Vector3(csd.skyModelX, csd.skyModelY, csd.skyModelZ);
                StageSky.transform.localScale = new Vector3(csd.skyModelScaX, csd.skyModelScaY, csd.skyModelScaZ);
                StageSky.name = "SkyScene_" + stageId;
                SetSceneFog(true);
                StaticBatchingUtility.Combine(StageSky);
            });
    }
    /// <summary>
    /// Keeps an existing StageCamera. Otherwise it loads the camera prefab with no parent and adds
    /// CameraFollow; CleanScene's Destroy makes the field compare equal to null, so the next race
    /// builds a new camera.
    /// </summary>
    private void InitSceneCamera()
    {
        if (StageCamera != null)
        {
            return;
        }
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/StageScene/StageCamera",
            delegate(UnityEngine.Object o)
            {
                GameObject go = o as GameObject;
                StageCamera = Util.AddChild(null, go);
                StageCamera.name = "StageCamera";
                CameraFollow cf = StageCamera.AddComponent<CameraFollow>();
            });
    }
    /// <summary>
    /// _players must hold at least roleNum entries. A hero_type of 1 or 10001 uses the Hero10001 model,
    /// and every other value uses Hero10002. The local runner is recognised by role_id.
    /// </summary>
    private void InitHero(int roleNum)
    {
        CleanRoleList();
        string path= string.Empty;
        GameObject item = null;
        for (int i = 0; i < roleNum; i++)
        {
            if (_players[i].hero_type == 1 || _players[i].hero_type == 10001)
            {
                item = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Hero/Hero10001") as GameObject;
            }
            else
            {
                item = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Hero/Hero10002") as GameObject;
            }
            // The entry whose role_id matches the logged-in id becomes the input-driven runner. It
            // is kept outside _roleList and _dicRoleControl.
            if (_players[i].role_id == Singleton<Global>.Instance.role_id)
            {
                _myRoleGo = Util.AddChild(null, item);

                GameObject redGo = null;
                GameObject yellowGo = null;
                // The trails hang off the rig's right-hand finger bone. If that path is missing,
                // both trail fields are set to null.
                Transform trainPos = _myRoleGo.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0");
                if (trainPos != null)
                {
                    UnityEngine.Object redTrailPrefab = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Effect/trail_red");
                    UnityEngine.Object yellowTrailPrefab = SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/Effect/trail_yellow");
                    
                    redGo = Util.AddChild(trainPos.gameObject, redTrailPrefab as GameObject);
                    redGo.SetActive(false);
                    yellowGo = Util.AddChild(trainPos.gameObject, yellowTrailPrefab as GameObject);
                    yellowGo.SetActive(false);
                }
                _myRoleGo.name = "Hero_" + Singleton<Global>.Instance.role_base.role_name;
                // Local and other runners alike face 70 degrees about y and start at StartPos
                // shifted by their lane, matching the road lane of the same index.
                _myRoleGo.transform.localRotation = Quaternion.Euler(0f, 70f, 0f);
                _myRoleGo.transform.localPosition = CurConfigStageData.StartPos;
                _myRoleControl = _myRoleGo.AddComponent<RoleControl>();
                _myRoleControl.SetRoleInfo(_players[i]);
                _myRoleControl.TrailRedGo = redGo;
                _myRoleControl.TrailYellowGo = yellowGo;
                // Lane 0 uses StartPos unchanged; lane i moves i * ZDistance along z, so lane 2 is
                // 4.2 further.
                if (i != 0)
                {
                    Vector3 s = CurConfigStageData.StartPos;
                    s.z = s.z + i * ZDistance;
                    _myRoleGo.transform.localPosition = s;
                }
            }
            else
            {
                GameObject temp = Util.AddChild(null,item);
                Vector3 p = CurConfigStageData.StartPos;
                p.z = p.z + i * ZDistance;
                temp.transform.localPosition = p;
                temp.name = "Hero_" + _players[i].role_name;
                temp.transform.localRotation = Quaternion.Euler(0f, 70f, 0f);
                // Other runners are flagged IsSelf = false and registered under their lane index,
                // which ReciveOption and SendMachineOpt use to route options to them.
                RoleControl bot = temp.AddComponent<RoleControl>();
                bot.IsSelf = false;
                bot.SetRoleInfo(_players[i]);
                this._roleList.Add(temp);
                _dicRoleControl.Add(i, bot);
            }
        }
    }
    /// <summary>
    /// Called for the local runner with minSecond. It hides the stage panel's red blood effect and
    /// stops there on a debug entry. Practice reports nothing. Single sends the finish to the
    /// server and, on the stage that opens matching, stores the guide flag and sets the next UI
    /// guide id from MatchOpenGuideId (0 if it fails to parse). NetMatch either runs the
    /// first-match sequence or sends the fight finish.
    /// </summary>
    public void ReachFinishLine(int minSecond)
    {
        if (SingletonMonoBehaviour<PanelStage>.Active)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.DisShowRedBlood();
        }

        if (Singleton<Global>.Instance.IsDebugEnter)
        {
            return;
        }

        if (StageType == (int)RaceType.Practice)//-1
        {
        }
        else if (StageType == (int)RaceType.Single)//0
        {
            SingletonMonoBehaviour<SingleMatchModel>.Instance.TosSingleFinish(CurConfigStageData.id, minSecond);
            if (CurConfigStageData.id == SingletonMonoBehaviour<GuideManager>.Instance.GetMatchOpenStageId())
            {
                SingletonMonoBehaviour<GuideModel>.Instance.TosGuideStore(GuideDataManager.MatchOpenKey, 1);
                int newId = 0;
                int.TryParse(Singleton<ConfigManager>.Instance.GetCommmonValue("MatchOpenGuideId"), out newId);
                Singleton<GuideDataManager>.Instance.NewUiGuideId = newId;
            }
        }
        else if (StageType == (int)RaceType.NetMatch)//1
        {
            if (Singleton<SingleMatchDataManager>.Instance.IsFirstMatch)
            {
                SingletonMonoBehaviour<PanelStage>.Instance.StopRank();
                // For a first match, the rank display stops, the end countdown UI shows, and
                // OnFirstMatchOver runs after 10 seconds in place of TosFightFinish.
                FinishCountdown(10);
                SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(Singleton<SingleMatchDataManager>.Instance.OnFirstMatchOver, 10f, true, false);
            }
            else
            {
                SingletonMonoBehaviour<SingleMatchModel>.Instance.TosFightFinish(minSecond);
            }
        }
        // Effect sounds are cleared in every race type except on a debug entry.
        AudioManager.Instance.ClearEffectPlayer();
    }
    /// <summary>
    /// Values above 1000 are treated as milliseconds: 3000 gives a 3 s delay, so the camera tweens
    /// back to its start state over 2 s. A value of 1000 or less gives a 1 s delay and a tween of
    /// 0. This only runs while the stage panel is active, and it also asks the UI to show the start
    /// countdown.
    /// </summary>
    public void StartCountDown(int time)
    {
        if (SingletonMonoBehaviour<PanelStage>.Active)
        {
            float delayTime = 1f;
            if (time > 1000)
            {
                delayTime = 0.001f * time;
            }
            TriggerStopAnim(0, delayTime - 1);
            EventManager.Send(EventIdx.CamTriggerUIShow, "ShowStartGameTimeCount");
        }
    }
    public void FinishCountdown(int time)
    {
        // Raises CamTriggerUIShow with the end-of-race countdown name.
        EventManager.Send(EventIdx.CamTriggerUIShow, "ShowEndGameTimeCount");
    }
    /// <summary>
    /// Opens the results panel, stops the stage panel's counter and calls OnFinish on the local
    /// runner; TriggerShowCountUI forwards here.
    /// </summary>
    public void ShowResultPanel()
    {
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_StageOver", false);
        if (SingletonMonoBehaviour<PanelStage>.Active)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.StartCount((int)CountType.COUNT_STOP);
        }
        if (_myRoleControl != null)
        {
            _myRoleControl.OnFinish();
        }
    }
    public void ShowStarResultPanel()
    {
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_StarStageOver", false);
    }
    public void ResetGame()
    {
    }
    /// <summary>
    /// Type 1 returns the first gray texture and any other type the second. Both come through
    /// GetExistsAsset from the preload set.
    /// </summary>
    public Texture GetGrayTexture(int type)
    {
        if (type == 1)
        {
            return SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Textures/Stage/shitouluGray1") as Texture;
        }
        return SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Textures/Stage/shitouluGray2") as Texture;
    }
    /// <summary>
    /// Locks input again and resets the local runner and the stage panel without rebuilding the
    /// scene. StartRun has to run again to reopen input.
    /// </summary>
    public void ReStartSingleRace()
    {
        _inputStatu = 0;
        if (_myRoleControl != null)
        {
            _myRoleControl.OnReset();
        }
        if (SingletonMonoBehaviour<PanelStage>.Active)
        {
            SingletonMonoBehaviour<PanelStage>.Instance.OnReset();
        }
    }
    /// <summary>
    /// Tears down the race and returns to the stage info panel with out-of-combat music.
    /// </summary>
    public void ReturnToSelect()
    {
        CleanScene();
        SingletonMonoBehaviour<UILayerManager>.Instance.ShowPanelMainUi(true);
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_StageInfo", false);
        AudioManager.Instance.PlayMusic(AudioManager.AudioName.OutOfCombat, 0.2f);
    }
    public void ReturnToMainUi(int type = 0)
    {
        // StageType is saved before CleanScene sets it to 0. A net match, or type 1, then opens
        // the main UI panel, and anything else opens stage info.
        int ty = StageType;
        CleanScene();
        SingletonMonoBehaviour<UILayerManager>.Instance.ShowPanelMainUi(true);
        if (ty == (int)RaceType.NetMatch || type == 1)
        {
            SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_MainUI", false);
        }
        else
        {
            SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_StageInfo", false);
        }
        AudioManager.Instance.PlayMusic(AudioManager.AudioName.OutOfCombat, 0.2f);
    }
    /// <summary>
    /// Undoes InitGameScene: cancels a pending StartRun, clears stage data and effects, destroys
    /// runners, lanes, camera, sky and guide triggers, and resets input, race type and fog. Camera,
    /// sky and guide triggers use Destroy, which waits until the end of the frame, while runners
    /// and lanes are removed at once with DestroyImmediate.
    /// </summary>
    private void CleanScene()
    {
        SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(StartRun);
        Singleton<StageDatamanager>.Instance.OnClean();
        _myRoleControl = null;
        SingletonMonoBehaviour<StageEffectManager>.Instance.CleanStageEffect();
        CleanRoleList();
        CleanRoadList();
        if (StageCamera != null)
        {
            UnityEngine.Object.Destroy(StageCamera);
        }
        if (StageSky != null)
        {
            UnityEngine.Object.Destroy(StageSky);
        }
        if (SceneGuideTrigs != null)
        {
            UnityEngine.Object.Destroy(SceneGuideTrigs);
        }
        _inputStatu = 0;
        StageType = 0;
        SetSceneFog(false);
    }
    /// <summary>
    /// True applies the stage's fixed linear fog and ambient settings, with fog running from 300 to
    /// 4000 units; fogDensity has no effect in linear mode. False only turns fog off and leaves the
    /// other RenderSettings values as they were.
    /// </summary>
    public void SetSceneFog(bool bol)
    {
        if (bol)
        {
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(0.78f, 0.913f, 0.7f);
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = 0.01f;
            RenderSettings.fogStartDistance = 300f;
            RenderSettings.fogEndDistance = 4000f;
            RenderSettings.ambientLight = new Color(0.667f, 0.953f, 0.741f);
            RenderSettings.haloStrength = 0.5f;
            RenderSettings.flareStrength = 1f;
            RenderSettings.flareFadeSpeed = 3f;
            RenderSettings.ambientIntensity = 0f;
        }
        else
        {
            RenderSettings.fog = false;
        }
    }
    /// <summary>
    /// Keeps the given z, which carries the lane offset, and snaps x and y to the stage start. For
    /// example, (5, 2, 4.2) with StartPos (0, 0, 0) gives (0, 0, 4.2).
    /// </summary>
    public Vector3 GetStartPos(Vector3 pos)
    {
        Vector3 d = pos;
        d.x = CurConfigStageData.StartPos.x;
        d.y = CurConfigStageData.StartPos.y;
        return d;
    }
    /// <summary>
    /// Serialises through GetOnsBytes and sends the bytes to the server as a fight option.
    /// </summary>
    public void SendOption(OptionNetStruct ons)
    {
        byte[] b = GetOnsBytes(ons);
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TosFightOption(b);
    }
    /// <summary>
    /// Routes a received option to the runner in lane index. Indexes with no entry, including the
    /// local runner's lane, are ignored.
    /// </summary>
    public void ReciveOption(int index,OptionNetStruct ons)
    {
        if (_dicRoleControl.ContainsKey(index))
        {
            _dicRoleControl[index].ReceiveOns(ons);
        }
    }
    /// <summary>
    /// Hands one option to every registered runner in lanes 0 to 5, skipping lanes with no entry in
    /// _dicRoleControl.
    /// </summary>
    public void SendMachineOpt(OptionNetStruct ons)
    {
        for (int i = 0; i < 6; i++)
        {
            if (_dicRoleControl.ContainsKey(i))
            {
                _dicRoleControl[i].RecievMachineOpt(ons);
            }
        }
    }
    public p_player[] GetPlayers()
    {
        return _players;
    }
    public Vector3 GetMyRolePos()
    {
        // Vector3.zero is returned while there is no local runner object.
        if (_myRoleGo != null)
        {
            return this._myRoleGo.transform.localPosition;
        }
        return Vector3.zero;
    }
    public void SendFinishOp()
    {
        // Sends one more network option through the local runner, with InputKeyCode.None and
        // RoleStatusEnum.NaN.
        if (_myRoleControl != null)
        {
            _myRoleControl.SendOpNet(InputKeyCode.None,RoleStatusEnum.NaN);
        }
    }
    /// <summary>
    /// DestroyImmediate removes the runners at once, so the heroes InitHero builds right afterwards
    /// never exist alongside the old ones.
    /// </summary>
    private void CleanRoleList()
    {
        if(_myRoleGo!=null){
            UnityEngine.Object.DestroyImmediate(_myRoleGo);
        }
        int len = this._roleList.Count;
        if (len > 0)
        {
            for (int i = 0; i < len; i++)
            {
                UnityEngine.Object.DestroyImmediate(_roleList[i]);
            }
        }
        _roleList.Clear();
        _dicRoleControl.Clear();
    }
    private void CleanRoadList()
    {
        int len = this._roadList.Count;
        if (len > 0)
        {
            for (int i = 0; i < len; i++)
            {
                UnityEngine.Object.DestroyImmediate(_roadList[i]);
            }
        }
        _roadList.Clear();
    }
    /// <summary>
    /// BitConverter uses the machine's byte order; reversing it gives big-endian bytes on
    /// little-endian hardware, so 1 becomes 00 00 00 01.
    /// </summary>
    private byte[] encode_int(int i)
    {
        return BitConverter.GetBytes(i).Reverse().ToArray();
    }
    /// <summary>
    /// Fixed 28-byte layout: Input, FSM_Status and Color as one byte each, then PosX, PosY, SpeedX,
    /// SpeedY, AddSpped and ClimRate as 4-byte big-endian ints, then DizzinStatus as one byte. Only
    /// the low 8 bits of each byte field are kept. ReadOnsBytes must read the fields in this same
    /// order.
    /// </summary>
    public byte[] GetOnsBytes(OptionNetStruct ons)
    {
        MemoryStream st = new MemoryStream();
        FieldInfo[] fs = ons.GetType().GetFields();
        int len = fs.Length;
        st.WriteByte((byte)ons.Input);
        st.WriteByte((byte)ons.FSM_Status);
        st.WriteByte((byte)ons.Color);
        byte[] b = encode_int(ons.PosX);
        st.Write(b, 0, b.Length);
        b = encode_int(ons.PosY);
        st.Write(b, 0, b.Length);
        b = encode_int(ons.SpeedX);
        st.Write(b, 0, b.Length);
        b = encode_int(ons.SpeedY);
        st.Write(b, 0, b.Length);
        b = encode_int(ons.AddSpped);
        st.Write(b, 0, b.Length);
        b = encode_int(ons.ClimRate);
        st.Write(b, 0, b.Length);
        st.WriteByte((byte)ons.DizzinStatus);
        return st.ToArray();
    }
    private byte[] indexBytes = new byte[1];
    private byte[] _byteBuf = new byte[4];
    /// <summary>
    /// Scratch buffer reused by every readInt call.
    /// </summary>
    private byte[] _byt4Buf = new byte[4];
    /// <summary>
    /// Reads four bytes and swaps them end to end (0 with 3, 1 with 2), undoing the big-endian wire
    /// order for BitConverter; 00 00 00 01 reads back as 1 on little-endian hardware.
    /// </summary>
    private int readInt(Stream sm)
    {
        sm.Read(_byt4Buf, 0, _byt4Buf.Length);
        _tmpBuf = _byt4Buf[0];
        _byt4Buf[0] = _byt4Buf[3];
        _byt4Buf[3] = _tmpBuf;
        _tmpBuf = _byt4Buf[1];
        _byt4Buf[1] = _byt4Buf[2];
        _byt4Buf[2] = _tmpBuf;
        return BitConverter.ToInt32(_byt4Buf,0);
    }
    private byte _tmpBuf;
    /// <summary>
    /// Object initialiser members are assigned in the order written, which matches GetOnsBytes. If
    /// the array is too short, ReadByte returns -1 for a missing one-byte field.
    /// </summary>
    public OptionNetStruct ReadOnsBytes(byte[] bytes)
    {
        Stream st = new MemoryStream(bytes);
        return new OptionNetStruct()
            {
                Input = st.ReadByte(),
                FSM_Status = st.ReadByte(),
                Color = st.ReadByte(),
                PosX = readInt(st),
                PosY = readInt(st),
                SpeedX = readInt(st),
                SpeedY = readInt(st),
                AddSpped = readInt(st),
                ClimRate = readInt(st),
                DizzinStatus = st.ReadByte()
            };
    }
    public Transform GetRoleTran()
    {
        if (_myRoleControl == null)
        {
            return null;
        }
        return _myRoleControl.CachedTransform;
    }
    /// <summary>
    /// False when there is no local runner.
    /// </summary>
    public bool IsRoleFinishGame
    {
        get {
            if (_myRoleControl != null)
            {
                return _myRoleControl.IsFinish;
            }
            return false;
        }
    }
    /// <summary>
    /// Cleared by InitGameScene at the start of each race.
    /// </summary>
    public bool IsGameFinishShowCount = false;
    /// <summary>
    /// Cleared by InitGameScene at the start of each race.
    /// </summary>
    public bool IsPlayedReachEndAnim = false;
    /// <summary>
    /// A negative animType is resolved from the local runner: 2 if it has finished, 3 if not; with
    /// no local runner the negative value passes through unchanged. Types below EndToInit are
    /// refused once the finish animation has played. A StageCamAnimControl is added to StageCamera
    /// when none exists, so StageCamera must already exist.
    /// </summary>
    public void TriggerShowCamAnim(int animType)
    {
        if (animType < 0 && this._myRoleControl != null)
        {
            if (_myRoleControl.IsFinish)
            {
                animType = 2;
            }
            else
            {
                animType = 3;
            }
        }
        if ((animType < (int)StageCamAnimControl.StatusType.EndToInit
            ) && StageCamAnimControl.HasPlayFinishAnim)
        {
            return;
        }
        
        if (StageCamAnimControl.Instance == null)
        {
            SingletonMonoBehaviour<StageSceneManager>.Instance.StageCamera.AddComponent<StageCamAnimControl>();
        }
        StageCamAnimControl.Instance.StartInitPlayCamAnim(animType);
    }
    /// <summary>
    /// Does nothing without a camera animation controller. Negative times are clamped to 0, which
    /// covers the delay minus one that StartCountDown passes for short countdowns.
    /// </summary>
    public void TriggerStopAnim(int animType, float time)
    {
        if (StageCamAnimControl.Instance == null)
        {
            return;
        }
        if (time < 0f)
        {
            time = 0f;
        }
        StageCamAnimControl.Instance.TweenToInitCamState(animType, time);
    }
    public void TriggerShowCountUI()
    {
        ShowResultPanel();
    }
    /// <summary>
    /// The rank is the 1-based position of the local role_id in other_role, so index 2 gives 3.
    /// Missing results or an empty array give 1, and a non-empty array without the local id gives
    /// 0.
    /// </summary>
    public int GetCurRoleRank()
    {
        int curRank = 0;
        if (CompetitionResult == null)
        {
            return 1;
        }
        p_rank_role_info[] arr = CompetitionResult.other_role;
        if (arr == null || arr.Length < 1)
        {
            return 1;
        }
        for (int i = 0; i < arr.Length; i++ )
        {
            if (arr[i].role_id == Singleton<Global>.Instance.role_id)
            {
                curRank = i + 1;
                break;
            }
        }
        return curRank ;
    }
    /// <summary>
    /// Stops the local runner through OnFinish without opening any result panel.
    /// </summary>
    public void StopPlayerMove()
    {
        if (_myRoleControl != null)
        {
            _myRoleControl.OnFinish();
        }
    }
    /// <summary>
    /// Length of the roster, which is 6 after SetSinglePlayer, or 0 before any roster is set.
    /// </summary>
    public int GetRoleNum()
    {
        if (_players == null)
        {
            return 0;
        }
        return _players.Length;
    }
}
