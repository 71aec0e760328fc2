/*
 * Drives the main lobby panel: player name and score, a rotatable 3D hero rendered into a
 * RawImage, stage-select and single-match buttons, a matching countdown, and a scrolling broadcast
 * ticker. InitComponent caches the child widgets, and Start needs them, because it wires the click
 * handlers and starts loading the hero, whose load callback then loads the render camera. OnEnable
 * and OnDisable are paired: they show and hide the 3D objects, register and remove the score
 * listener, and schedule and cancel the broadcast. While _isBoradCasting is set, Update moves the
 * ticker text every frame, and a finished scroll pulls the next queued message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Client;

public class PanelMainUI : SingletonMonoBehaviour<PanelMainUI>
{
	 private GameObject _cacheGo;
    private Transform _cacheTfm;
    private Text _txtRoleName;
    private Text _txtRoleLev;

    private GameObject _btnSelectStage;
    private Button _singleMatch;
    private Button _teamMatch;
    private GameObject _btnGuide;

    //匹配
    private GameObject _matchingUI;
    private GameObject _btnCancelMatch;

    //滚动广播

    private GameObject _broadCast;
    private Text _broadCastText;
    private Transform _broadCastTfm;

    private Text _txtMatchTime;
    private int _matchTime;

    private RawImage _roleImg;

    private GameObject _camera3D;
    private GameObject _role3D;
    private GameObject _role3Dprefab;
    private bool _isMatching;
    private bool _isBoradCasting;
    /// <summary>
    /// The ticker starts at x = 1000 and ends once it passes x = -1000 in local space, a run of
    /// 2000 units.
    /// </summary>
    private Vector3 _broadStartPos=new Vector3(1000,0,0);
    private Vector3 _broadEndPos=new Vector3(-1000,0,0);
    private Vector3 _curPos;

    void Start()
    {



        // With sizeDelta zero, the rect's size equals the area spanned by its anchors.
        RectTransform rc = _cacheTfm.GetComponent<RectTransform>();
        rc.localPosition = Vector3.zero;
        rc.sizeDelta = Vector2.zero;

        //角色图片显示
        _roleImg = _cacheTfm.Find("Center/RoleBody").GetComponent<RawImage>();
        //init
        InitEvents();

        InitRole();
    }

    protected override void InitComponent()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;


        _txtRoleName = _cacheTfm.Find("LeftTop/HeadInfo/Lab_Name").GetComponent<Text>();
        _txtRoleLev = _cacheTfm.Find("LeftTop/HeadInfo/Lab_Lev").GetComponent<Text>();

        _btnSelectStage = _cacheTfm.Find("RightBottom/BtnSelectStage").gameObject;
        _btnGuide = _cacheTfm.Find("RightTop/BtnGuide").gameObject;
        _singleMatch = _cacheTfm.Find("RightBottom/BtnSingleMatch").GetComponent<Button>();

        //匹配中
        _matchingUI = _cacheTfm.Find("CenterTop/MatchingUI").gameObject;
        _btnCancelMatch = _cacheTfm.Find("CenterTop/MatchingUI/BtnCancel").gameObject;
        _txtMatchTime = _cacheTfm.Find("CenterTop/MatchingUI/TimeText").GetComponent<Text>();

        _broadCast = _cacheTfm.Find("CenterTop/Broadcast").gameObject;
        _broadCastTfm=_cacheTfm.Find("CenterTop/Broadcast/Mask/TextMsg");
        _broadCastText = _broadCastTfm.GetComponent<Text>();

        _btnSelectStage.SetActive(true);

        string isOpenMatch=Singleton<LocalDataManager>.Instance.GetLocalData("IsOpenMatch",UserType.PLAYER);
        if(isOpenMatch=="true"||isOpenMatch=="TRUE")
            _singleMatch.gameObject.SetActive(true);
        else
            _singleMatch.gameObject.SetActive(false);
        _singleMatch.gameObject.SetActive(true);



        // The name and score are read from Global, so the role data must already be loaded when
        // the panel initializes.
        _txtRoleName.text = Singleton<Global>.Instance.role_base.role_name;
        _txtRoleLev.text = Singleton<Global>.Instance.hero.score.ToString();
    }

    void InitEvents()
    {
        UIEventListener.Get(_btnSelectStage).onClick = OnSelectStage;
        UIEventListener.Get(_singleMatch.gameObject).onClick = OnSingleMatch;
        UIEventListener.Get(_btnGuide.gameObject).onClick = OnGuide;
        UIEventListener.Get(_btnCancelMatch.gameObject).onClick = OnCancelMatch;


        // The same ScoreChange handler as OnEnable's (unique), removed in OnDisable.
        EventManager.Regist(EventIdx.ScoreChange, UpdateScore, true);

    }




    void InitRole()
    {

        string resourcePath = string.Empty;
        // sex 1 loads Hero10001 and passes isBoy false to ChangeRoleImage, which shows RoleHead2.
        // Any other value loads Hero10002 and shows RoleHead.
        if (Singleton<Global>.Instance.hero.sex == 1)
        {
            resourcePath = "Prefab/Hero/Hero10001";
        }
        else
        {
            resourcePath = "Prefab/Hero/Hero10002";
        }

        ChangeRoleImage(!(Singleton<Global>.Instance.hero.sex == 1));
        // The load finishes in a callback that destroys any earlier model and keeps the new
        // prefab. Only then is the camera loaded, because Init3DRoleView instantiates
        // _role3Dprefab.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(resourcePath, delegate(UnityEngine.Object o)
        {
            if (_role3D != null)
                GameObject.DestroyImmediate(_role3D);

            _role3Dprefab = o as GameObject;

            Init3DRoleView();
        }, false, false);
    }
    /// <summary>
    /// 按性别切换头像
    /// </summary>
    /// <param name="isBoy"></param>
    private void ChangeRoleImage(bool isBoy)
    {
        // Exactly one of the two head images is active at a time.
        _cacheTfm.FindChild("LeftTop/HeadInfo/RoleHead").gameObject.SetActive(isBoy);
        _cacheTfm.FindChild("LeftTop/HeadInfo/RoleHead2").gameObject.SetActive(!isBoy);
    }
    void Init3DRoleView()
    {
        // The camera is instantiated with a null parent and the hero is made its child, so neither
        // is under this panel. That is why OnEnable and OnDisable toggle them by hand.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/PanelRole/RoleCamera", delegate(UnityEngine.Object o)
        {
            if (_camera3D != null)
                GameObject.DestroyImmediate(_camera3D);

            GameObject prefab = o as GameObject;
            _camera3D = Util.AddChild(null, prefab, true);



            // The hero is put on the Role3DImg layer so this camera renders it into its target
            // texture, which the RawImage then displays.
            _role3D = Util.AddChild(_camera3D, _role3Dprefab, true);
            Transform roleTfm = _role3D.transform;
            Util.SetLayer(roleTfm, LayerMask.NameToLayer("Role3DImg"));  //设置渲染层
            roleTfm.transform.localPosition = new Vector3(0.06f, -0.46f, 0);
            roleTfm.transform.localRotation = Quaternion.Euler(0f, 150f, 0f);//加入偏移
            Camera cam = _camera3D.GetComponent<Camera>();
            _roleImg.texture = cam.targetTexture;       //让rawImage显示出render的string.image效果
            _roleImg.gameObject.SetActive(true);
            SpinWithMouse sp= _roleImg.gameObject.AddComponent<SpinWithMouse>();
            sp.SetRotatGo(_role3D);



        }, false, false);
    }

    void OnEnable()
    {

        // Guarded because the label may not be cached yet when OnEnable runs.
        if(_txtRoleLev!=null)
            _txtRoleLev.text = Singleton<Global>.Instance.hero.score.ToString();

        if (_role3D != null)
        {
            _role3D.SetActive(true);
        }

        if (_camera3D != null)
        {
            _camera3D.SetActive(true);
        }


        // Paired with the UnRegist in OnDisable, so the score listener exists only while the panel
        // is active.
        EventManager.Regist(EventIdx.ScoreChange, UpdateScore, true);

        // A pending new-player guide takes priority. The UI guide is triggered only when
        // NewGuideId is 0.
        if (Singleton<GuideDataManager>.Instance.NewGuideId != 0)
        {
            SingletonMonoBehaviour<GuideManager>.Instance.OnNewGuideTriger();
        }
        else if (Singleton<GuideDataManager>.Instance.NewUiGuideId != 0)
        {
            SingletonMonoBehaviour<GuideManager>.Instance.OnNewUiGuideTriger();
        }

        // Schedules BroadCast through the timer manager. OnDisable removes this same action.
        SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(BroadCast, 3, true, false);

    }

    void Update()
    {
        if (_isBoradCasting)
        {
            OnBroadCastTween();
        }
    }

    void UpdateScore(object score)
    {
        // The event payload is unboxed to int, so a payload of any other type throws
        // InvalidCastException.
        _txtRoleLev.text = ((int)score).ToString();
    }

    void OnSelectStage(GameObject go)
    {
        // Stage selection is refused with a tip while a match is in progress.
        if (_isMatching)
        {
            SingletonMonoBehaviour<TipManager>.Instance.ShowTip("匹配中无法操作", ColorEnum.White, true);
            return;
        }
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_StageInfo", true);
    }

    void OnSingleMatch(GameObject go)
    {
        if (_isMatching)
            return;

        // Matching is refused with a configured tip until the guide manager reports it open.
        if(!SingletonMonoBehaviour<GuideManager>.Instance.IsOpenMatch())
        {
            SingletonMonoBehaviour<TipManager>.Instance.ShowTip(Singleton<ConfigManager>.Instance.GetCommmonValue("MatchNotOpenTip"),
                ColorEnum.White,false);
            return;
        }
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_MainUI", true);
        // This handler sets no matching state itself. _isMatching changes only through ShowMatchUi
        // and OnCancelMatch.
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TosRoomJoin();

    }

    void OnGuide(GameObject go)
    {

    }



    public void ShowMatchUi(bool isShow)
    {
        // This same flag gates OnSelectStage, OnSingleMatch and OnCancelMatch.
        _isMatching = isShow;
        if (isShow)
        {
            _matchingUI.SetActive(true);
            _txtMatchTime.text = "00:30";
            _matchTime = 30;
            // matchTimeCount is registered with SetInterval and an interval argument of 1. The
            // same delegate is removed on hide or cancel.
            SingletonMonoBehaviour<TimerManager>.Instance.SetInterval(matchTimeCount,1,0,true);
        }
        else
        {
            _matchingUI.SetActive(false);
            _txtMatchTime.text = "00:00";

            SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(matchTimeCount);
        }
    }

    private void matchTimeCount()
    {
        // Counts down from 30 and shows mm:ss through StringUtil.GetCountMsTime while the value is
        // 0 or more. Below zero, the C# remainder is zero or negative and cycles the dots: -1
        // gives ".", -2 gives "..", -3 gives remainder 0 and "...", and -4 starts again with ".".
        _matchTime--;
        if (_matchTime >= 0)
            _txtMatchTime.text = StringUtil.GetCountMsTime(_matchTime);
        else
        {
            int n = _matchTime % 3;
            if (n <= -2)
            {
                _txtMatchTime.text = "..";
            }
            else if (n <= -1)
            {
                _txtMatchTime.text = ".";
            }
            else
            {
                _txtMatchTime.text = "...";
            }
        }
    }

    public void OnCancelMatch(GameObject go)
    {
        if (!_isMatching)
            return;
        _isMatching = false;
        _matchingUI.SetActive(false);
        SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(matchTimeCount);
		SingletonMonoBehaviour<SingleMatchModel>.Instance.TosRoomLeave();
    }

    public void BroadCast()
    {
        // A scroll that is already running keeps going, and OnComplete pulls the next message when
        // it finishes.
        if (_isBoradCasting)
            return;
        p_msg msg=Singleton<ChatDataManager>.Instance.GetBroadCastMsg();
        if (msg != null)
        {
            _broadCastTfm.localPosition = _broadStartPos;
            _broadCastText.text = msg.msg;
            _isBoradCasting=true;
            _broadCast.SetActive(true);
        }
        else
        {
            // When nothing is queued, a coroutine hands a random configured system message to the
            // chat manager. This call shows nothing itself.
            StartCoroutine(BroadCastConfigMsg());
        }
    }

    IEnumerator BroadCastConfigMsg()
    {
        // Yielding a value that is not a yield instruction waits one frame before the message is
        // built.
        yield return 1;
        int[] msgId = new int[] { 30003,30004};
        int radm = UnityEngine.Random.Range(0,msgId.Length);
        p_msg msg=new p_msg();
        msg.id= msgId[radm];
        msg.msg = Lang.GetConfigLang(msg.id).name;
        Singleton<ChatDataManager>.Instance.ReciveSysMsg(ChatChannelEnum.broadCast, msg);
    }

    private void OnBroadCastTween()
    {
        _curPos = _broadCastTfm.localPosition;
        // Moves at 200 units per second, so the 2000-unit run from start to end takes about 10
        // seconds.
        _curPos.x-=Time.deltaTime*200;
        _broadCastTfm.localPosition = _curPos;

        if (_curPos.x < _broadEndPos.x)
        {
            OnComplete();
        }
    }

    private void OnComplete()
    {
        // Each finished scroll either restarts from the start position with the next queued
        // message, or hides the ticker when the queue is empty.
        p_msg msg = Singleton<ChatDataManager>.Instance.GetBroadCastMsg();
        if (msg != null)
        {
            _broadCastTfm.localPosition = _broadStartPos;
            _broadCastText.text = msg.msg;
        }
        else
        {
            OnCleanBroadcast();
        }
    }

    private void OnCleanBroadcast()
    {
        // Clearing the flag stops Update from moving the text.
        _isBoradCasting = false;
        _broadCastText.text = string.Empty;
        _broadCast.SetActive(false);
    }



    void OnDisable()
    {
        if (_role3D != null)
        {
            _role3D.SetActive(false);
        }

        if (_camera3D != null)
        {
            _camera3D.SetActive(false);
        }
        // Exists is checked so that disabling during teardown does not call Instance when no timer
        // manager is present.
        if (SingletonMonoBehaviour<TimerManager>.Exists)
            SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(BroadCast);

        // Any scroll in progress is dropped, not resumed on the next enable.
        OnCleanBroadcast();

        EventManager.UnRegist(EventIdx.ScoreChange, UpdateScore);
    }
}
