/*
 * Drives the race HUD: progress-bar icons, a four-block speed bar, the race timer, start and
 * finish countdowns, star-time targets for single races, a live name ranking for network matches,
 * and animated speed and color-result tips. InitComponent finds the child widgets, reads tip
 * offsets from stage config, starts asynchronous sprite and prefab loads, and registers the
 * speed-state and color-result event handlers. OnEnable resets per-race state and rebuilds the
 * icon map and the speed thresholds from the current stage. Callers feed data in through SetSpeed,
 * SetRolePos, StartCount, the countdown methods and AddHasFinishRoleID. Update redraws the speed
 * bar, the timer and the ranking at different frame or time intervals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PanelStage : SingletonMonoBehaviour<PanelStage>
{
	#region 成员变量

	//定义常量	
	/// <summary>
	/// 图标起始位置
	/// </summary>
	const float _RoleIconInitPosX  = 24;

	/// <summary>
	/// 速度条的block个数
	/// </summary>
	const int _SpeedBlockCount = 4;

	/// <summary>
	/// 多人比赛中，最多显示的玩家人数
	/// </summary>
	const int _MulPlayerMostCount = 6;

	/// <summary>
	/// 两个速度提示之间的最小间隔时间
	/// </summary>
	const int _TwoSpeedTipShowTime = 3;

	/// <summary>
	/// 单位速度条的UI长度
	/// </summary>
	const float _PerSpeedBlockUILength = 34f;

	/// <summary>
	/// 减速动画的帧数
	/// </summary>
	const int _InSpeedDownFrameCount = 10;

	GameObject _cacheGo;
	Transform _cacheTfm;

	/// <summary>
	/// The _btn select.
	/// 选择场景按钮
	/// 
	/// </summary>
	GameObject _btnSelect;

	/// <summary>
	/// The _self icon.
	///  玩家进度条上角色图标
	/// </summary>
	GameObject _selfIcon;

	/// <summary>
	/// The _sky box btn.
	/// 显示场景球体按钮
	/// </summary>
	GameObject _skyBoxBtn;

	/// <summary>
	/// The _sky light btn.
	/// 显示关闭灯光按钮
	/// </summary>
	GameObject _skyLightBtn;

	/// <summary>
	/// The _btn replay.
	/// 从头开始按钮
	/// </summary>
	GameObject _btnReplay;


	/// <summary>
	/// The _txt speed.
	/// 速度显示label
	/// </summary>
	GameObject _rankTimeShow;
	/// <summary>
	/// InitComponent fills this label with the player's role name.
	/// </summary>
	Text _txtSpeed;

	/// <summary>
	/// The _txt time.
	/// 使用时间显示label
	/// </summary>
	Text _txtTime;

	/// <summary>
	/// The _start count time.
	/// 开始倒计时显示label
	/// </summary>
	Text _startCountTime;

	/// <summary>
	/// The _finish count time.
	/// 完成倒计时
	/// </summary>
	Text _finishCountTime;

	/// <summary>
	/// Shows the time target for the next star in a single race; ShowRankTime updates it.
	/// </summary>
	Text _rankTime;

	/// <summary>
	/// The _is counting.
	/// 游戏是否开始计时
	/// 
	/// </summary>
	bool _isCounting;

	/// <summary>
	/// The _start time.
	/// 游戏开始时间戳
	/// 
	/// </summary>
	float _startTime;

	/// <summary>
	/// The _time.
	/// 游戏总时间
	/// 
	/// </summary>
	float _time;

	/// <summary>
	/// The _speed.
	/// 速度
	/// 
	/// </summary>
	float _speed;
	
	/// <summary>
	/// The _frameTick.
	/// 赛事每一帧
	/// </summary>
	int _frameTick;

	/// <summary>
	/// The _start reduce time.
	/// 开始计数时间
	/// </summary>
	int _startReduceTime;

	/// <summary>
	/// The _finish reduce time.
	/// </summary>
	int _finishReduceTime;

	/// <summary>
	/// The _start pos.
	/// 开始位置
	/// </summary>
	float _startPos;

	/// <summary>
	/// The _finish pos.
	/// 结束位置
	/// </summary>
	float _finishPos;

	/// <summary>
	/// The _distance.
	/// 总距离
	/// </summary>
	float _distance;

	/// <summary>
	/// The _percent.
	/// 百分比
	/// </summary>
	float _percent;

	/// <summary>
	/// 当前玩家时间排位
	/// </summary>
	int _rankNum;

	
	/// <summary>
	/// The list of role icon.
	/// 玩家进度条小图标gameobject
	/// </summary>
	List<GameObject> _roleIconList = new List<GameObject>();

	/// <summary>
	/// The role icon dic.
	/// 当前显示进度条小图标dic
	/// </summary>
	Dictionary<long, GameObject> _roleIconDic = new Dictionary<long, GameObject>();

	/// <summary>
	/// The FPS fields are only advanced when GameDefine.isShowLog is set; the label is recomputed
	/// every _frameCountTime seconds.
	/// </summary>
	Text fpsText = null;
	int _frameCount;
	float _frameStartTime;
	float _frameCountTime = 0.5f;//修改为0.5秒计算一次帧率
	float _curFrameTime;

	/// <summary>
	/// 速度块的显示正
	/// </summary>
	UnityEngine.UI.Image[] _speedBlockImages;

	/// <summary>
	/// 速度块的显示区域trans
	/// </summary>
	RectTransform[] _speedBlockParentTrans;


	/// <summary>
	/// 速度块的显示图片trans
	/// </summary>
	RectTransform[] _speedBlockTrans;

	/// <summary>
	/// 速度块显示的几种状态图片
	/// </summary>
	Sprite[] _speedBlockSprites;


	/// <summary>
	/// 玩家名称集合
	/// </summary>
	Text[] _mulPlayerRankNames;

	/// <summary>
	/// 多人名称
	/// </summary>
	Dictionary<long, string> _roleIDToNameDict = new Dictionary<long, string>();

	/// <summary>
	/// Role id to hero transform, filled gradually by InitIDToRoleTran; GetPlayerRankIDs reads each
	/// transform's local x as race progress.
	/// </summary>
	Dictionary<long,Transform> _roleIDToTranDict = new Dictionary<long,Transform>();

	/// <summary>
	/// One entry per match player, the player included; posX is refreshed and the list re-sorted on
	/// each ranking pass.
	/// </summary>
	List<PlayerIDToPosClass> _roleIDPosPairsList = new List<PlayerIDToPosClass>();

	/// <summary>
	/// The _is in single game.
	/// 是否单人比赛
	/// </summary>
	bool _isInSingleGame;

	/// <summary>
	/// The _cur mul player num.
	/// 当前多人游戏人数
	/// </summary>
	int _curMulPlayerNum;

	/// <summary>
	/// Reused buffer of ranked role ids, six long, rewritten in place by GetPlayerRankIDs on every
	/// refresh.
	/// </summary>
	long[] _plaerIDsTemp;

	/// <summary>
	/// Full-screen red overlay that pulses while the speed bar sits in its lowest block.
	/// </summary>
	Image _redBLoodImage;
	Sequence _bloodAnimSequence;

	/// <summary>
	/// 显示提示图片
	/// </summary>
	Image _speedStateTipImage;

	/// <summary>
	/// Tip sprites keyed by asset name and filled by asynchronous loads; ShowColorResult and
	/// ShowSpeedStateTip index it directly, so a key must have finished loading before it is looked
	/// up.
	/// </summary>
	Dictionary<string, Sprite> _showTipSprite = new Dictionary<string,Sprite>();
	GameObject _speedStateTipObj;
	RectTransform _speedStateTipTran;
	Sequence _speedStateTipSequence;
	
	/// <summary>
	/// 显示变色结果图片
	/// </summary>
	Image _changeColResultTipImage;
	GameObject _changeColResultTipObj;
	Sequence _changeColorTipSequence;
	Sequence _changeColorNoAnimSequence;
	RectTransform _changeColorTipTran;
	Text _changeColorTipText;
	RectTransform _changeColorTextTran;
	
	/// <summary>
	/// 加速遮罩
	/// </summary>
	GameObject _speedUpTipCover;
	Text _stageNameText;

	GameObject _roleRanks;
	
	/// <summary>
	/// Starts at -3 so that the first tip at any time is never held back by the three-second
	/// throttle.
	/// </summary>
	float _preSpeedStateTipTime = -_TwoSpeedTipShowTime;
	/// <summary>
	/// 上一次的速度级别
	/// </summary>
	int _preSpeedState = -4;

	/// <summary>
	/// Sign of the last value passed to ShowSpeedStateTip: positive for speed up, negative for slow
	/// down, 0 after a reset.
	/// </summary>
	int _isPreInSpeedUp;
	
	/// <summary>
	/// 玩家上一次完美时间
	/// </summary>
	float _curShowPerfectTime = -10;
	
	/// <summary>
	/// Combo window in seconds; the default of 2 is overwritten from stage config in InitComponent.
	/// </summary>
	float _TwoPerfectCombTime = 2;
	/// <summary>
	/// Current perfect streak, shown as the number on the color-result tip.
	/// </summary>
	int _curCombNum;
	
	/// <summary>
	/// The _ change color tip canvas.
	/// 变色提示ui
	/// </summary>
	Canvas _ChangeColorTipCanvas;
	
	/// <summary>
	/// 赛车摄像机
	/// </summary>
	Camera _roleCamera;
	/// <summary>
	/// Mirrors whether _bloodAnimSequence is playing, so ShowRedBloodAnim can skip redundant play
	/// and pause calls.
	/// </summary>
	bool _isInShowRedBlood;
	float _preSpeed = 0;
	
	/// <summary>
	/// 为true时不更新速度条
	/// </summary>
	public bool isManSet = false;

	/// <summary>
	/// 图标所在条长度
	/// </summary>
	readonly int _barLeng = 336;

	/// <summary>
	/// 减速效果
	/// </summary>
	bool _isInSpeedDownAnim = false;
	/// <summary>
	/// Frame counter and per-frame speed delta for the slow-down coroutine; both are set in
	/// StartSpeedDownShowNumAnim.
	/// </summary>
	int _StartSpeedDownFrameNum = 0;
	float _SpeedDownPerFrameChangeNum = 0f;
	
	/// <summary>
	/// Anchored offsets for the speed tip and the color-result tip, parsed from stage config in
	/// InitComponent.
	/// </summary>
	float _SpeedTipPosX = 0;
	float _SpeedTipPosY = 0;
	/// <summary>
	/// ReadSpeedData sets it to one third of the range between minimum and maximum speed.
	/// </summary>
	float _PerSpeedBlockLenth = 7;
	float _ChangeColorTipPosX = 0;
	float _ChangeColorTipPosY = 0;
	
	/// <summary>
	/// The _PerSpeed.
	/// 每级速度条长度
	/// </summary>
	float[] _perSpeedBlockLengths;
	/// <summary>
	/// Speed range taken from the stage in ReadSpeedData.
	/// </summary>
	float _curMinSpeed = 0;
	float _curMaxSpeed = 0;
	float _curSpeedDownStartSpeed = 0;

	
	/// <summary>
	/// Orange used for the player's own name in the network-match ranking.
	/// </summary>
	Color _slefColor = new Color(1, 0.6f, 0, 1);

	/// <summary>
	/// Running slow-down coroutine, kept so that a new animation can stop the previous one.
	/// </summary>
	IEnumerator _speedDownIEnum;
	bool _isGameFInish = false;

	/// <summary>
	/// 更新排位时间
	/// </summary>
	float _UpdateRankTime = 0.3f;
	/// <summary>
	/// 当前更新排位时间间隔
	/// </summary>
	float _curUpdateRankTimeCount = 0;

	/// <summary>
	/// The _has finish role i ds.
	/// 已经完成比赛的玩家ID
	/// </summary>
	List<long> _hasFinishRoleIDS = new List<long>();

	/// <summary>
	/// Star-time panel; it slides to x = half its width and back through tweener.
	/// </summary>
	RectTransform _rectShow;

	/// <summary>
	/// Resting local position of the star-time panel, captured once so ResetRankShowData can snap
	/// it back.
	/// </summary>
	Vector3 _rectStartPosition;

	Image _star1;
	Image _star2;
	Image _star3;

	/// <summary>
	/// Paused, non-auto-killed slide tween for the star panel, created in SetRankShowData and
	/// killed in OnDisable.
	/// </summary>
	Tweener tweener;
	int _stageId;
	/// <summary>
	/// Star thresholds for the current stage; ShowRankTime compares RankTime1..3 against elapsed
	/// milliseconds.
	/// </summary>
	ConfigStarStageOpen StarOpenInfo;

	StageCamAnimControl script;
	StringBuilder _stdb = new StringBuilder();

	#endregion
	/// <summary>
	/// Relies on the widgets found in InitComponent, so that method must have run before Start.
	/// </summary>
	private void Start() {
		_redBLoodImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 800);

		InitEvents();
	}

	/// <summary>
	/// Every Find path must exist under this panel, or the following GetComponent or gameObject
	/// access throws. The tip prefabs and sprites load asynchronously, so their fields stay null
	/// until the load callbacks run.
	/// </summary>
	protected override void InitComponent() {
		_cacheGo = gameObject;
		_cacheTfm = this.transform;

		//初始化成员变量
		//得到父节点
		_roleRanks = _cacheTfm.Find("RightTop/SinglePlaySohw").gameObject;
		_btnSelect = _cacheTfm.Find("RightTop/SinglePlaySohw/BtnSelect").gameObject;
		_skyBoxBtn = _cacheTfm.Find("RightTop/BtnShowScene").gameObject;
		_skyLightBtn = _cacheTfm.Find("RightTop/BtnLight").gameObject;
		_selfIcon = _cacheTfm.Find("LeftTop/PercentBar/SelfIcon").gameObject;
		_btnReplay = _cacheTfm.Find("RightTop/SinglePlaySohw/BtnReplay").gameObject;

		_rankTimeShow = _cacheTfm.Find("RightTop/RankTimeShow").gameObject;
		_txtSpeed = _cacheTfm.Find("TopCenter/LabSpeed").GetComponent<Text>();
		_txtTime = _cacheTfm.Find("TopCenter/LabTime").GetComponent<Text>();

		_startCountTime = _cacheTfm.Find("Center/StartCountTime").GetComponent<Text>();
		_finishCountTime = _cacheTfm.Find("Center/FinishCountTime").GetComponent<Text>();
		_redBLoodImage = _cacheTfm.Find("Center/RedBloodImage").GetComponent<Image>();
		_stageNameText = _cacheTfm.Find("LeftTop/StageNameShow/StageNameText").GetComponent<Text>();

		_rankTime = _cacheTfm.Find("RightTop/RankTimeShow/Text").GetComponent<Text>();

		_rectStartPosition = _rankTimeShow.transform.localPosition;
		_rectShow = _rankTimeShow.GetComponent<RectTransform>();
		_star1 = _cacheTfm.Find("RightTop/RankTimeShow/Star1").GetComponent<Image>();
		_star2 = _cacheTfm.Find("RightTop/RankTimeShow/Star2").GetComponent<Image>();
		_star3 = _cacheTfm.Find("RightTop/RankTimeShow/Star3").GetComponent<Image>();

		fpsText = _cacheTfm.Find("RightTop/FPSText").GetComponent<Text>();
		// The FPS label and the sky and light buttons are debug tools that appear only when
		// GameDefine.isShowLog is set.
		if(!GameDefine.isShowLog){
			this.fpsText.gameObject.SetActive(false);
		}

		// Five opponent icons; together with the player's own icon they cover the six-player
		// maximum.
		GameObject roleIcon1 = _cacheTfm.Find("LeftTop/PercentBar/RoleIcon1").gameObject;
		GameObject roleIcon2 = _cacheTfm.Find("LeftTop/PercentBar/RoleIcon2").gameObject;
		GameObject roleIcon3 = _cacheTfm.Find("LeftTop/PercentBar/RoleIcon3").gameObject;
		GameObject roleIcon4 = _cacheTfm.Find("LeftTop/PercentBar/RoleIcon4").gameObject;
		GameObject roleIcon5 = _cacheTfm.Find("LeftTop/PercentBar/RoleIcon5").gameObject;

		_roleIconList.Add(roleIcon1);
		_roleIconList.Add(roleIcon2);
		_roleIconList.Add(roleIcon3);
		_roleIconList.Add(roleIcon4);
		_roleIconList.Add(roleIcon5);

		// Needs _redBLoodImage from above, because the sequence built there captures it.
		InitRedBloodAnim();
		//创建速度块的区域
		if(_speedBlockImages == null){
			_speedBlockImages = new UnityEngine.UI.Image[_SpeedBlockCount];
			_speedBlockSprites = new UnityEngine.Sprite[_SpeedBlockCount+1];
			_speedBlockParentTrans = new RectTransform[_SpeedBlockCount];
			_speedBlockTrans = new RectTransform[_SpeedBlockCount];
			for(int i =0; i < _SpeedBlockCount; i++){
				// Block children are named SpeedBlock1..SpeedBlock4, so the one-based name is
				// built from the zero-based index.
				_speedBlockTrans[i] = _cacheTfm.FindChild( string.Format("TopCenter/SpeedShow/SpeedBlock{0}/ShowBlock/Image", i + 1 ) ) as RectTransform;
				_speedBlockImages[i] = _speedBlockTrans[i].GetComponent<UnityEngine.UI.Image>();
				
				_speedBlockParentTrans[i] = _speedBlockTrans[i].parent as RectTransform;
			}
			// Sprite index equals the speed state 0..3, so ShowSpeedState can use the state
			// directly as an index.
			InitSpeedBlockSprite("icon_speed_red_cn",0);
			InitSpeedBlockSprite("icon_speed_orange_cn",1);
			InitSpeedBlockSprite("icon_speed_yellow_cn",2);
			InitSpeedBlockSprite("icon_speed_green_cn",3);
			InitSpeedBlockSprite("bg_slot_speed",_SpeedBlockCount);
		}

		// float.TryParse writes 0 to the out field when the text does not parse, so a bad config
		// value replaces the default, for example the two-second combo window, with 0.
		ConfigStageParam param = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>((int)ConfigStageParam.Type.SpeedTwoPerfectComTime);
		float.TryParse(param.Value, out _TwoPerfectCombTime);
		
		param = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>((int)ConfigStageParam.Type.SpeedTipPosX);
		float.TryParse(param.Value, out _SpeedTipPosX);
		
		param = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>((int)ConfigStageParam.Type.SpeedTipPosY);
		float.TryParse(param.Value, out _SpeedTipPosY);
		
		param = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>((int)ConfigStageParam.Type.ChangeColorTipPosX);
		float.TryParse(param.Value, out _ChangeColorTipPosX);
		
		param = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageParam>((int)ConfigStageParam.Type.ChangeColorTipPosY);
		float.TryParse(param.Value, out _ChangeColorTipPosY);
		
		// The callback parents the tip under the scene layer of the main UI canvas and sets its
		// start scale to match the first keyframe of its sequence. It then hides the tip until
		// ShowSpeedStateTip plays it.
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/SpeedStateTip",delegate (UnityEngine.Object o){
			GameObject prefab = o as GameObject;
			GameObject sceneRoot = GameObject.Find("MainUIRoot_Canvas/SceneLayer");
			_speedStateTipObj = Util.AddChild(sceneRoot, prefab);
			_speedStateTipObj.name = "SpeedStateTipImage";
			_speedStateTipTran = _speedStateTipObj.transform as RectTransform;
			_speedStateTipTran.localScale = new Vector3(2,0.2f,1);
			_speedStateTipTran.anchoredPosition = new Vector2(_SpeedTipPosX, _SpeedTipPosY);
			_speedStateTipImage = _speedStateTipObj.GetComponent<UnityEngine.UI.Image>();
			_speedStateTipImage.SetNativeSize();
			
			_speedUpTipCover = _speedStateTipTran.FindChild("SpeedUpCover").gameObject;
			
			InitSpeedStateTipAnim();
			_speedStateTipObj.SetActive(false);
		});
		
		// The color-result tip is tilted 35 degrees and starts at scale 0.2, which is the value
		// its sequence resets to on each play.
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/ChangeColorResultTip",delegate (UnityEngine.Object o){
			GameObject prefab = o as GameObject;
			GameObject sceneRoot = GameObject.Find("MainUIRoot_Canvas/SceneLayer");
			_changeColResultTipObj = Util.AddChild(sceneRoot, prefab);
			_changeColResultTipObj.name = "ChangeColResultTip";
			_changeColResultTipObj.transform.rotation = Quaternion.Euler(0,0,35);
			_changeColorTipTran = _changeColResultTipObj.transform.FindChild("ChangeColorResultTipImage") as RectTransform;
			_changeColorTipTran.localScale = new Vector3(0.2f,0.2f,1);
			_changeColResultTipImage = _changeColorTipTran.GetComponent<UnityEngine.UI.Image>();
			_changeColResultTipImage.SetNativeSize();
			
			_changeColorTextTran = _changeColResultTipObj.transform.FindChild("CombText") as RectTransform;
			_changeColorTipText = _changeColorTextTran.GetComponent<UnityEngine.UI.Text>();
			InitChangeColorResultAnim();
			_changeColResultTipObj.SetActive(false);
		});
		
		InitTipSprite();
		
		//绑定速度事件
		EventManager.Regist(EventIdx.RoleSpeedState, UpdateSpeedState);
		EventManager.Regist(EventIdx.RoleChangeColorResult, ShowColorResult);
		
		// Allocated here, so ResetMulplayData in OnEnable can clear _plaerIDsTemp and
		// ReadSpeedData can fill _perSpeedBlockLengths.
		_plaerIDsTemp = new long[_MulPlayerMostCount];
		_perSpeedBlockLengths = new float[_SpeedBlockCount];
		
		//初始化显示界面
		_txtTime.text = "00:00.000";
		this._txtSpeed.text = Singleton<Global>.Instance.role_base.role_name;
		if(GameDefine.isShowLog){
			this._skyBoxBtn.SetActive(true);
			this._skyLightBtn.SetActive(true);
		}
	}


	/// <summary>
	/// 初始化事件。
	/// </summary>
	void InitEvents(){
		
		UIEventListener.Get(this._btnSelect).onClick = OnSelectStage;
		UIEventListener.Get(this._skyBoxBtn).onClick = OnShowStageSky;
		UIEventListener.Get(this._skyLightBtn).onClick = OnBtnLight;
		UIEventListener.Get(this._btnReplay).onClick = OnReplay;
	}
		
	/// <summary>
	/// Order matters: ResetMulplayData clears the id dictionaries and zeroes _speed before
	/// SetRoleIconData refills them, and ReadSpeedData then sets the thresholds that the speed bar
	/// will use.
	/// </summary>
	void OnEnable(){
		_roleRanks.SetActive(true);
		ResetMulplayData();
		StartCount((int)CountType.COUNT_RESET);
		SetRoleIconData();
		DisShowRedBlood();
		ReadSpeedData();

		if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.Single){
			SetRankShowData();
			_rankTimeShow.SetActive(true);
		}else{
			_rankTimeShow.SetActive(false);
		}

		_stageNameText.text = string.Format("地图名称:{0}", SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageNameCn);
	}
	
	/// <summary>
	/// Splits the bar into four segments that always sum to the maximum speed. Example: MoveSpeedX
	/// 10, DizSlowBuffRate 0.5, max 20, SpeedRun 4 give segments 5, 5, 4 and 6, whose total is 20.
	/// </summary>
	public void ReadSpeedData()
	{
		_curMaxSpeed = Singleton<StageDatamanager>.Instance.GetStageMaxSpeed();
		
		_curMinSpeed = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.MoveSpeedX * SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.DizSlowBuffRate;
		_PerSpeedBlockLenth = (_curMaxSpeed - _curMinSpeed) / 3.0f;
		
		_perSpeedBlockLengths[0] = _curMinSpeed;
		_perSpeedBlockLengths[1] = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.MoveSpeedX - _curMinSpeed;
		_perSpeedBlockLengths[2] = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.SpeedRun;
		_perSpeedBlockLengths[3] = _curMaxSpeed - SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.MoveSpeedX - _perSpeedBlockLengths[2];
	}

	/// <summary>
	/// Timer and ranking work is thinned out per frame or per interval instead of running on every
	/// frame.
	/// </summary>
	private void Update() {
		if(GameDefine.isShowLog){
			_frameCount++;
			_curFrameTime = Time.time - _frameStartTime;
			if(_curFrameTime >= _frameCountTime)
			{
				float fps = 1.0f * _frameCount / _curFrameTime;
				if(fpsText != null)
				{
					fpsText.text = string.Format("FPS: {0}", fps);
				}

				_frameCount = 0;
				_frameStartTime = Time.time;
			}
		}

		// _frameTick only counts frames. The speed bar redraws every 5th frame and the timer label
		// every 3rd, to cut per-frame UI work.
		_frameTick++;
		// The early return when isManSet is true leaves Update entirely, so on those frames the
		// timer and the ranking are skipped too.
		if (_frameTick % 5 == 0 ) {
			if (isManSet) {
				return;
			}
			if (_speed > 0.01f && _isGameFInish != true) {
					SetSpeedShowToNum(_speed);
			}
		}

		// Elapsed time comes from Time.time minus the start stamp, so skipping frames only delays
		// the label and never loses time.
		if (_isCounting && _frameTick %3 == 0) {
			this._time = (Time.time - this._startTime);
			this._txtTime.text = StringUtil.GetCountFmtTime(this._time);
			if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.Single){
				ShowRankTime(_time);
			}
		}

		// Time.deltaTime accumulates until it passes 0.3 seconds, and then the ranked names are
		// rebuilt once.
		if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.NetMatch)
		{
			_curUpdateRankTimeCount += Time.deltaTime;
			if(_curUpdateRankTimeCount > _UpdateRankTime)
			{
				_curUpdateRankTimeCount = 0;
				UpdateMulPlayerNames(this._plaerIDsTemp);
			}
		}
	}

	/// <summary>
	/// 设置玩家图标数据。
	/// </summary>
	public void SetRoleIconData() {
		// Cleared first because the Add calls below throw on duplicate keys when this runs again
		// for a new race.
		this._roleIconDic.Clear();
		this._startPos	= SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StartX;
		this._finishPos	= SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.FinishX;
		// Progress in SetRolePos is measured along this start-to-finish distance on x.
		this._distance	= this._finishPos - this._startPos;

		var temPos = new Vector3();
		//单人比赛
		if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.Single || SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.Practice) {
			this._roleIconDic.Add(Singleton<Global>.Instance.role_id, this._selfIcon);
			int iconCount = this._roleIconList.Count;
			for(int i = 0; i < iconCount; i++) {
				this._roleIconList[i].SetActive(false);
			}
		} else if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.NetMatch) {
			//多人比赛
			Client.p_player[] playerArr = SingletonMonoBehaviour<StageSceneManager>.Instance.GetPlayers();
			int playerCount = playerArr.Length;
			_curMulPlayerNum = playerCount;
			if(_roleIDPosPairsList == null)
			{
				_roleIDPosPairsList = new List<PlayerIDToPosClass>();
			}else{
				_roleIDPosPairsList.Clear();
			}
			int num = 0;
			// Opponents take icons in player-array order, so a match may have at most five players
			// besides the player.
			for(int i = 0; i < playerCount; i ++) {
				if(playerArr[i].role_id != Singleton<Global>.Instance.role_id) {
					temPos = this._roleIconList[num].transform.localPosition;
					temPos.x = _RoleIconInitPosX;
					this._roleIconList[num].transform.localPosition = temPos;
					this._roleIconList[num].SetActive(true);
					this._roleIconDic.Add(playerArr[i].role_id, this._roleIconList[num]);
					
					num ++;
				}
				
				// Names are stored for every player, the player included, so the ranking can label
				// each rank.
				if(this._roleIDToNameDict.ContainsKey(playerArr[i].role_id)){
					_roleIDToNameDict[playerArr[i].role_id] = playerArr[i].role_name;
				}else{
					this._roleIDToNameDict.Add(playerArr[i].role_id, playerArr[i].role_name);
				}
				// Each player starts at posX 0 until GetPlayerRankIDs reads the real hero
				// positions.
				PlayerIDToPosClass temClass = new PlayerIDToPosClass();
				temClass.id = playerArr[i].role_id;
				temClass.posX = 0;
				_roleIDPosPairsList.Add(temClass);
			}
			int roleIconCount = this._roleIconList.Count;
			for(int i = num; i < roleIconCount; i ++) {
				this._roleIconList[i].SetActive(false);
			}
			this._roleIconDic.Add(Singleton<Global>.Instance.role_id, this._selfIcon);
			// Starts the search for hero transforms, which retries itself until every player is
			// found.
			InitIDToRoleTran();
		}
		
		temPos = _selfIcon.transform.localPosition;
		temPos.x = _RoleIconInitPosX;
		_selfIcon.transform.localPosition = temPos;
		
		//设置GamePlay
		ChangeGamePlayType( !(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.NetMatch) );
	}

	/// <summary>
	/// 开始计算流程时间
	/// </summary>
	public void StartCount(int type) {
		// COUNT_STOP stores the last _time computed by Update, which refreshes only every third
		// frame, so the stored race time can lag by up to two frames.
		switch(type) {
			case (int)CountType.COUNT_RESET:
				this._time = 0.0f;
				if(this._txtTime != null) {
					this._txtTime.text = "00:00.000";
				}
				this._isCounting = false;
				break;
			case (int)CountType.COUNT_START:
				this._startTime = Time.time;
				this._isCounting = true;
				break;
			case (int)CountType.COUNT_STOP:
				Singleton<StageDatamanager>.Instance.StageRaceTime = _time;
				this._isCounting = false;
				break;
		}
	}

	/// <summary>
	/// Used for a restart: clears the timer and red overlay, fires the start guide trigger and, in
	/// single races, restores the star panel.
	/// </summary>
	public void OnReset() {
		StartCount((int)CountType.COUNT_RESET);
		this.DisShowRedBlood();

		SingletonMonoBehaviour<GuideManager>.Instance.OnStageTrigger((int)GuideManager.StageGuideTrigger.StartGuide);
		if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == (int)RaceType.Single){
			ResetRankShowData();
		}
	}
	
	/// <summary>
	/// 设置速度条速度
	/// 
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void SetSpeed(float speed) {
		// Only stores the value; Update draws it on the next fifth frame.
		this._speed = speed;
	}

	/// <summary>
	/// 设置赛车进度条。
	/// </summary>
	public void SetRolePos(long roleId, float pos) {
		// Worked example: start 0, finish 1000, pos 250 give percent 0.25 and x = 336 * 0.25 + 24
		// = 108. Positions outside the track clamp to 24 or 360, and unknown ids are ignored.
		if(this._roleIconDic.ContainsKey(roleId)) {
			this._percent = pos - this._startPos;
			this._percent = this._percent / this._distance;
			if(this._percent > 1) {
				this._percent = 1;
			}
			if(this._percent < 0) {
				this._percent = 0;
			}
			Vector3 temPos = this._roleIconDic[roleId].transform.localPosition;
			temPos.x = this._barLeng * this._percent + _RoleIconInitPosX;
			this._roleIconDic[roleId].transform.localPosition = temPos;
		}
	}

	#region 玩家界面控制。
	/// <summary>
	/// 玩家选择场景模式。
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnSelectStage(GameObject go) {
		SingletonMonoBehaviour<StageSceneManager>.Instance.ReturnToSelect();
	}

	/// <summary>
	/// 玩家显示场景天空盒。
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnShowStageSky(GameObject go) {
		// Toggles the stage sky object on or off.
		if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageSky != null) {
			bool visible = SingletonMonoBehaviour<StageSceneManager>.Instance.StageSky.activeSelf;
			SingletonMonoBehaviour<StageSceneManager>.Instance.StageSky.SetActive(!visible);
		}
	}

	/// <summary>
	/// 玩家关闭或显示场景灯光。
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnBtnLight(GameObject go) {
		if(SingletonMonoBehaviour<StageSceneManager>.Instance.StageSky != null) {
			// Toggles a child named Light under the stage sky.
			GameObject skyLightObj = SingletonMonoBehaviour<StageSceneManager>.Instance.StageSky.transform.Find("Light").gameObject;
			bool visible = skyLightObj.activeSelf;
			skyLightObj.SetActive(!visible);
		}
	}

	/// <summary>
	/// 玩家重新开始比赛计时。
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnReplay(GameObject go) {
		SingletonMonoBehaviour<StageSceneManager>.Instance.ReStartSingleRace();
	}
	#endregion

	#region 玩家开始、结束倒计时控制。
	/// <summary>
	/// 显示游戏开始倒计时。
	/// </summary>
	/// <param name="minSecond">Minute second.</param>
	public void StartReduceTime(int minSecond) {
		// Milliseconds are cut to whole seconds by integer division, so 3500 shows 3;
		// OnStartReduce then ticks once per second.
		this._startReduceTime = minSecond/1000;
		_startCountTime.gameObject.SetActive(true);
		_startCountTime.text = _startReduceTime.ToString();
		SingletonMonoBehaviour<TimerManager>.Instance.SetInterval( OnStartReduce, 1f );
	}
	
	/// <summary>
	/// 显示游戏开始倒计时减1帧方法。
	/// </summary>
	void OnStartReduce() {
		// Hides the label once the count drops below 1, for example after three ticks from 3.
		this._startReduceTime--;
		if(this._startReduceTime < 1) {
			this._startCountTime.text = string.Empty;
			SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(OnStartReduce);
			this._startCountTime.gameObject.SetActive(false);
		}else{
			this._startCountTime.text = this._startReduceTime.ToString();
		}
	}
	
	/// <summary>
	/// Removes the countdown interval in case it is still running, then clears the GO text half a
	/// second later.
	/// </summary>
	public void ShowGo()
	{
		SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(OnStartReduce);
		this._startCountTime.text = "G O !";
		SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(HideStartTimeCount,0.5f);
	}
	
	void HideStartTimeCount(){
		_startCountTime.text = string.Empty;
		_startCountTime.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 显示游戏完成倒计时。
	/// </summary>
	/// <param name="second">Second.</param>
	public void ShowFinishReduceTime(int second) {
		// Example with 3: ticks at 1 s and 2 s show 2 and 1, and the tick at 3 s hides the label
		// and sends the finish operation.
		this._finishReduceTime = second;
		_finishCountTime.gameObject.SetActive(true);
		_finishCountTime.text = _finishReduceTime.ToString();
		SingletonMonoBehaviour<TimerManager>.Instance.SetInterval(OnFinisReduce, 1f );
	}
	
	/// <summary>
	/// 显示游戏完成倒计时减1帧方法。
	/// </summary>
	void OnFinisReduce() {
		this._finishReduceTime--;
		if(this._finishReduceTime < 1) {
			this._finishCountTime.text = string.Empty;
			SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(OnFinisReduce);
			this._finishCountTime.gameObject.SetActive(false);
			SingletonMonoBehaviour<StageSceneManager>.Instance.SendFinishOp();
		}else {
			this._finishCountTime.text = this._finishReduceTime.ToString();
		}
	}
	#endregion
	/// <summary>
	/// Drops the two event handlers registered in InitComponent.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.UnRegist(EventIdx.RoleSpeedState, UpdateSpeedState);
		EventManager.UnRegist(EventIdx.RoleChangeColorResult, ShowColorResult);
	}

	/// <summary>
	/// 根据分数显示不同的UI状态
	/// </summary>
	/// <param name="speedState">Speed state.</param>
	public void UpdateSpeedState(object speedState)
	{
		// The payload must be a boxed int. After clamping to 0..3, only state 0, a slow-down tip,
		// and state 2, a speed-up tip, trigger anything.
		int index = (int)speedState;
		if(index < 0)
		{
			index = 0;
		}
		if(index > 3)
		{
			index = 3;
		}
		switch(index)
		{
			case 0:
				ShowSpeedStateTip(-1);
				break;
			case 2:
				ShowSpeedStateTip(1);
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Blocks 0..state all take the colour sprite of the state and the rest take the empty sprite;
	/// state 2, for example, gives three yellow blocks and one empty slot. Entering state 0 starts
	/// the red overlay, and leaving it stops the overlay.
	/// </summary>
	private void ShowSpeedState(int state)
	{
		state = UnityEngine.Mathf.Clamp(state,0, _SpeedBlockCount-1);
		
		for(int i = 0; i <= state; i++ )
		{
			this._speedBlockImages[i].sprite = _speedBlockSprites[state];
		}
		for(int i = state + 1; i < _SpeedBlockCount; i++)
		{
			this._speedBlockImages[i].sprite = _speedBlockSprites[_SpeedBlockCount];
		}
		
		if(_isInShowRedBlood == false && state <= 0){
			ShowRedBloodAnim(true);
		}
		if(_isInShowRedBlood == true && state > 0){
			ShowRedBloodAnim(false);	
		}
	}
	
	/// <summary>
	/// Each loaded asset is a GameObject whose SpriteRenderer sprite is stored into the slot for
	/// its index once the load finishes.
	/// </summary>
	void InitSpeedBlockSprite(string spriteName, int index)
	{
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(string.Format("Atlas/Fight/{0}", spriteName), 
		                                                           delegate (UnityEngine.Object o){
			GameObject prefab = o as GameObject;
			_speedBlockSprites[index] = prefab.GetComponent<SpriteRenderer>().sprite;
		});
	}

	/// <summary>
	/// Example: a fill of 0.25 gives num 0.75, so the parent moves to -25.5 while the image moves
	/// to +25.5, which keeps the image fixed as its parent slides.
	/// </summary>
	private void SetOneSpeedBlockShowNum(float num, int blockIndex)
	{
		num = UnityEngine.Mathf.Clamp01(num);
		num = 1 - num;
		if(num == 1)
		{
			SetToPosX(this._speedBlockParentTrans[blockIndex], 0);
			SetToPosX(this._speedBlockTrans[blockIndex], 0);
			return;
		}

		float posX = -num * _PerSpeedBlockUILength;
		
		SetToPosX(this._speedBlockParentTrans[blockIndex], posX);
		SetToPosX(this._speedBlockTrans[blockIndex], -posX);
	}
	
	/// <summary>
	/// Changes only x, keeping the current anchored y.
	/// </summary>
	void SetToPosX(RectTransform tran, float posx){
		tran.anchoredPosition = new Vector2(posx, tran.anchoredPosition.y);
	}
	
	/// <summary>
	/// 设置当前速度到速度条
	/// </summary>
	/// <param name="curSpeed">Current speed.</param>
	/// <param name="isTriggerSpeedEvent">If set to <c>true</c> is trigger speed event.</param>
	public void SetSpeedShowToNum(float curSpeed, bool isTriggerSpeedEvent = true)
	{
		if(curSpeed <= 1)
		{
			return;
		}
		
		var newState = GetCurSpeedStateBySpeed(curSpeed);
		ShowSpeedState(newState);
		int nowBlockIndex = 0;
		for( int i = 0; i < _SpeedBlockCount; ++i){
			if(curSpeed > _perSpeedBlockLengths[i]){
				curSpeed -= _perSpeedBlockLengths[i];
				SetOneSpeedBlockShowNum(1f, i);
			}else if(curSpeed > 0){
				SetOneSpeedBlockShowNum(curSpeed / _perSpeedBlockLengths[i], i);
				curSpeed -= _perSpeedBlockLengths[i];
				nowBlockIndex  = i;
				break;
			}
		}
		
		for(int i = nowBlockIndex + 1; i < _SpeedBlockCount; ++i){
			SetOneSpeedBlockShowNum(0, i);
		}
		
		//减速的时候设置状态
		if(newState <= 0 && isTriggerSpeedEvent && newState != _preSpeedState && !_isInSpeedDownAnim)
		{
			_preSpeedState = newState;
		}
	}

	/// <summary>
	/// Counts how many segments the speed fully exceeds, capped at 3. With segments 5, 5, 4, 6, a
	/// speed of 12 gives 2 and a speed of 25 gives 3.
	/// </summary>
	int GetCurSpeedStateBySpeed(float speed)
	{
		var index = 0;
		for(index = 0; index < _SpeedBlockCount; ++index)
		{
			if(speed > _perSpeedBlockLengths[index])
			{
				speed -= _perSpeedBlockLengths[index];
			}else{
				break;
			}
		}
		
		if(index > _SpeedBlockCount - 1)
		{
			index = _SpeedBlockCount -1;
		}
		return index;
	}
	
	
	/// <summary>
	/// 开始减速的时候执行速度条动画
	/// </summary>
	/// <param name="startSpeed">Start speed.</param>
	/// <param name="endSpeed">End speed.</param>
	void StartSpeedDownShowNumAnim(float startSpeed, float endSpeed)
	{
		_curSpeedDownStartSpeed = startSpeed;
		_SpeedDownPerFrameChangeNum = (endSpeed - startSpeed) / _InSpeedDownFrameCount;
		_StartSpeedDownFrameNum = 0;
		_isInSpeedDownAnim = true;
		if(_speedDownIEnum != null)
			StopCoroutine(_speedDownIEnum);
		_speedDownIEnum = SpeedDownAnimIEnum();
		StartCoroutine(_speedDownIEnum);
	}
	
	/// <summary>
	/// Redraws once per frame for ten frames with isTriggerSpeedEvent false, so _preSpeedState is
	/// untouched. On the last frame the in-animation flag and counter are cleared.
	/// </summary>
	IEnumerator SpeedDownAnimIEnum()
	{
		for(int i = 0; i < _InSpeedDownFrameCount; i++)
		{
			_StartSpeedDownFrameNum++;
			SetSpeedShowToNum(_curSpeedDownStartSpeed + _SpeedDownPerFrameChangeNum * (_InSpeedDownFrameCount - _StartSpeedDownFrameNum), false);
			if(_StartSpeedDownFrameNum >= _InSpeedDownFrameCount)
			{
				_isInSpeedDownAnim = false;
				_StartSpeedDownFrameNum = 0;
			}
			yield return null;
		}
		yield return null;
	}
	
	#region 游戏类型控制
	/// <summary>
	/// Switches the right-top layout; the network layout also shows one name slot per match player.
	/// </summary>
	private void ChangeGamePlayType(bool isSinglePlay)
	{
		if(isSinglePlay)
		{
			_isInSingleGame = true;
			_cacheTfm.FindChild("RightTop/SinglePlaySohw").gameObject.SetActive(true);
			_cacheTfm.FindChild("RightTop/MultyPlaySohw").gameObject.SetActive(false);
		}else{
			_isInSingleGame = false;
			_cacheTfm.FindChild("RightTop/SinglePlaySohw").gameObject.SetActive(false);
			_cacheTfm.FindChild("RightTop/MultyPlaySohw").gameObject.SetActive(true);
			InitMulPlayerNames();
		}
	}
	
	/// <summary>
	/// On the first call, slots beyond the player count are hidden and the others keep their prefab
	/// state; on later calls each slot is shown or hidden by count.
	/// </summary>
	private void InitMulPlayerNames()
	{
		if(_mulPlayerRankNames == null)
		{
			_mulPlayerRankNames = new UnityEngine.UI.Text[_MulPlayerMostCount];
			for(int i =1;i<=_MulPlayerMostCount;i++){
				_mulPlayerRankNames[i-1] = _cacheTfm.FindChild(string.Format("RightTop/MultyPlaySohw/PlayerNameShow{0}/PlayerNameText",i)).GetComponent<Text>();

				
				if(i>_curMulPlayerNum){
					_mulPlayerRankNames[i-1].transform.parent.gameObject.SetActive(false);
				}
			}
		}else{
			for(int i =1;i<=_MulPlayerMostCount;i++){
				if(i>_curMulPlayerNum){
					_mulPlayerRankNames[i-1].transform.parent.gameObject.SetActive(false);
				}else{
					_mulPlayerRankNames[i-1].transform.parent.gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the muliti player names.
	/// 更新多人游戏排位
	/// </summary>
	/// <param name="playerRankIDs">Player rank I ds.</param>
	private void UpdateMulPlayerNames(long[] playerRankIDs)
	{
		if(_isInSingleGame || _roleIDToTranDict.Count < _curMulPlayerNum){
			return;
		}
		
		GetPlayerRankIDs(playerRankIDs);
		
		for(int i=0;i<_curMulPlayerNum;i++){
			if(_roleIDToNameDict.ContainsKey(playerRankIDs[i])){
				if(_roleIDToNameDict[playerRankIDs[i]].Length > 7)
				{
					_mulPlayerRankNames[i].text = _roleIDToNameDict[playerRankIDs[i]].Substring(0,7);
				}else{
					_mulPlayerRankNames[i].text = _roleIDToNameDict[playerRankIDs[i]];
				}
				
				if(playerRankIDs[i] == Singleton<Global>.Instance.role_id){
					_mulPlayerRankNames[i].color = _slefColor;
				}else{
					_mulPlayerRankNames[i].color = Color.black;
				}
			}			
		}
		
	}
	#region 多人游戏排位方法
	/// <summary>
	/// Players who have finished come first in finish order, then the rest sorted by hero x,
	/// furthest first, with ties broken by the larger id first. Example: B finished, A at 50, C at
	/// 30 gives B, A, C.
	/// </summary>
	private void GetPlayerRankIDs(long[] playerRankIDs){
		if(_roleIDToTranDict.Count < _curMulPlayerNum){
			return;
		}
		//得到所有ID对应角色Tran的位置，生成数据然后排序
		for(int i =0;i< _roleIDPosPairsList.Count ;i++){
			if(_roleIDToTranDict.ContainsKey(_roleIDPosPairsList[i].id)){
				_roleIDPosPairsList[i].posX = _roleIDToTranDict[_roleIDPosPairsList[i].id].localPosition.x;
			}
		}	
		
		// Trims extra entries so that only _curMulPlayerNum players are sorted.
		if(_roleIDPosPairsList.Count > _curMulPlayerNum){
			for(int i = _roleIDPosPairsList.Count -1 ; i >= _curMulPlayerNum; i--){
				_roleIDPosPairsList.RemoveAt(i);
			}
		}
		
		_roleIDPosPairsList.Sort (delegate (PlayerIDToPosClass s1, PlayerIDToPosClass s2) {
			if(s1.posX<s2.posX){
				return 1;
			}else if(s1.posX>s2.posX){
				return -1;
			}else{
				if(s1.id<s2.id){
					return 1;
				}else if(s1.id>s2.id){
					return -1;
				}else{
					return 0;
				}
			}
		});
		
		//优先放入已完成的玩家ID，然后放入未完成的玩家Id
		int fillID = _hasFinishRoleIDS.Count;
		for(int i=0;i <fillID;i++){
			playerRankIDs[i] = _hasFinishRoleIDS[i];
		}
		for(int i =0; i < _curMulPlayerNum ; i++){
			if(!_hasFinishRoleIDS.Contains(_roleIDPosPairsList[i].id) && fillID < _curMulPlayerNum){
				playerRankIDs[fillID] = _roleIDPosPairsList[i].id;
				fillID++;
			}
		}
	}
	#endregion
	
	#endregion
	
	#region 提示动画管理
	/// <summary>
	/// 初始化红色血特效动画
	/// </summary>
	void InitRedBloodAnim(){
		// Fades the overlay in over 0.5 s and out over 0.5 s, looping without end. Auto-kill is
		// off, so the sequence survives pauses and can be played again.
		if(_bloodAnimSequence == null){
			_bloodAnimSequence = DOTween.Sequence();
			_bloodAnimSequence.AppendCallback(delegate {
				_redBLoodImage.gameObject.SetActive(true);
			});
			
			_bloodAnimSequence.Append(DOTween.ToAlpha(()=>_redBLoodImage.color, (color)=>{_redBLoodImage.color = color;},1,0.5f));
			_bloodAnimSequence.Append(DOTween.ToAlpha(()=>_redBLoodImage.color, (color)=>{_redBLoodImage.color = color;},0,0.5f));
			
			_bloodAnimSequence.SetLoops(-1);
			_bloodAnimSequence.SetAutoKill(false);
			_bloodAnimSequence.Pause();
			_redBLoodImage.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns early when the overlay is already in the requested state; hiding also deactivates
	/// the image.
	/// </summary>
	void ShowRedBloodAnim(bool isShow){
		if(_isInShowRedBlood == isShow)
			return;
		_isInShowRedBlood = isShow;
		if(isShow){
			_bloodAnimSequence.Play();
		}else{
			_bloodAnimSequence.Pause();
			_redBLoodImage.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A 0.7 s timeline: the squashed tip pops to 0.9, 1.1 and 1, holds for 0.2 s, then shrinks to
	/// 0.2 and hides. It stays paused and alive for PlayAnim.
	/// </summary>
	void InitSpeedStateTipAnim(){
		if(_speedStateTipSequence == null){
			_speedStateTipSequence = DOTween.Sequence();
			_speedStateTipSequence.AppendCallback(delegate {
				_speedStateTipObj.SetActive(true);
				_speedStateTipTran.localScale = new Vector3(2,0.2f,1);
			});

			_speedStateTipSequence.Append(_speedStateTipTran.DOScale(new Vector3(2,0.2f,1), 0.05f));
			_speedStateTipSequence.Append(_speedStateTipTran.DOScale(0.9f, 0.15f));
			_speedStateTipSequence.Append(_speedStateTipTran.DOScale(1.1f, 0.1f));
			_speedStateTipSequence.Append(_speedStateTipTran.DOScale(1f, 0.05f));
			
			_speedStateTipSequence.AppendInterval(0.2f);
			_speedStateTipSequence.Append(_speedStateTipTran.DOScale(1.1f, 0.05f));
			_speedStateTipSequence.Append(_speedStateTipTran.DOScale(0.2f, 0.1f));
			
			_speedStateTipSequence.AppendCallback(delegate {
				_speedStateTipObj.SetActive(false);
			});
			_speedStateTipSequence.SetAutoKill(false);
			_speedStateTipSequence.Pause();
		}
	}
	/// <summary>
	/// The combo number sequence is joined at the start of the tip's settle step, and it shows the
	/// number only when the streak is above 0.
	/// </summary>
	void InitChangeColorResultAnim(){
		if(_changeColorTipSequence == null){
			float delay = 0.05f;
			Sequence enlargeNumberSequence = DOTween.Sequence();
			enlargeNumberSequence.SetDelay(0.100f-delay);
			
			enlargeNumberSequence.AppendCallback(delegate {
				if(_curCombNum > 0){
					_changeColorTextTran.gameObject.SetActive(true);
				}
				_changeColorTextTran.localScale = Vector3.one;
			});
			enlargeNumberSequence.Append(_changeColorTextTran.DOScale(0.2f,delay));
			enlargeNumberSequence.Append(_changeColorTextTran.DOScale(1f,0.1f));
			enlargeNumberSequence.SetAutoKill(false);
			
			_changeColorTipSequence = DOTween.Sequence();
			
			_changeColorTipSequence.AppendCallback(delegate {
				_changeColResultTipObj.SetActive(true);
				_changeColorTextTran.gameObject.SetActive(false);
				_changeColorTipTran.localScale = new Vector3(0.2f,0.2f,1);
			});
			
			_changeColorTipSequence.Append(_changeColorTipTran.DOScale(2.5f,0.2f));
			_changeColorTipSequence.Append(_changeColorTipTran.DOScale(1f,0.1f));
			
			_changeColorTipSequence.Join(enlargeNumberSequence);
			_changeColorTipSequence.AppendInterval(0.3f);
			_changeColorTipSequence.Append(_changeColorTipTran.DOScale(0f,0.1f));
			_changeColorTipSequence.AppendCallback(delegate {
				_changeColResultTipObj.SetActive(false);
			});
			_changeColorTipSequence.SetAutoKill(false);
			_changeColorTipSequence.Pause();
		}
			
		// Plain variant for error and good results: the tip shows at scale 1 without the number
		// for 0.5 s, then hides.
		_changeColorNoAnimSequence = DOTween.Sequence();
		_changeColorNoAnimSequence.Pause();
		_changeColorNoAnimSequence.AppendCallback(delegate {
			_changeColResultTipObj.gameObject.SetActive(true);
			_changeColorTextTran.gameObject.SetActive(false);
			_changeColorTipTran.localScale = new Vector3(1,1,1);
		});
		_changeColorNoAnimSequence.AppendInterval(0.5f);
		_changeColorNoAnimSequence.AppendCallback(delegate {
			_changeColResultTipObj.gameObject.SetActive(false);
		});
		_changeColorNoAnimSequence.SetAutoKill(false);
	}
	
	/// <summary>
	/// Rewind first, so a sequence that is still running restarts from its first callback.
	/// </summary>
	void PlayAnim(Sequence animSequence)
	{
		animSequence.Rewind();    
        animSequence.Play();
	}
	
	/// <summary>
	/// A code of 0 or less shows error, 1 shows good, and 2 counts a perfect combo. Example with a
	/// 2 s window: perfects at 10 and 11.5 give 1 and 2, and one at 14 (past 13.5) resets the
	/// streak to 1.
	/// </summary>
	public void ShowColorResult(object result)
	{
		// The player's world position is converted to canvas space and shifted by the configured
		// offset.
		_changeColResultTipObj.transform.position = GetChangeResultUIPos();
		(_changeColResultTipObj.transform as RectTransform).anchoredPosition += new Vector2(_ChangeColorTipPosX,_ChangeColorTipPosY);
		
		int resultCode = (int)result;
		if(resultCode <= 0)
		{
			_curCombNum = 0;
			SetImageToSprite(_changeColResultTipImage, _showTipSprite["word_error"]);
			PlayAnim(_changeColorNoAnimSequence);
		}else if(resultCode == 1)
		{
			_curCombNum = 0;
			SetImageToSprite(_changeColResultTipImage, _showTipSprite["word_good"]);
			PlayAnim(_changeColorNoAnimSequence);
			ShowRedBloodAnim(false);
		}else if(resultCode == 2){
			if(_curShowPerfectTime + _TwoPerfectCombTime < Time.time)
			{
				_curCombNum = 0;
			}
			_curShowPerfectTime = Time.time;
			_curCombNum ++;
			_changeColorTipText.text = this._curCombNum.ToString();
			SetImageToSprite(_changeColResultTipImage, _showTipSprite["word_perfect"]);
			PlayAnim(_changeColorTipSequence);
			ShowRedBloodAnim(false);
		}
	}

	/// <summary>
	/// 显示加速、减速提示
	/// </summary>
	/// <param name="isSpeedUp">
	/// 正值为加速，负值减速.
	/// </param>
	private void ShowSpeedStateTip(int isSpeedUp)
	{
		// A tip plays at once when its direction differs from the last call; otherwise at most
		// once every 3 s. Example: speed-up tips at 5, 6 and 8 play at 5 and 8.
		if(isSpeedUp > 0)
		{
			SetImageToSprite(_speedStateTipImage, _showTipSprite["word_speed_up"]);
			if(_isPreInSpeedUp <= 0)
			{
				_speedUpTipCover.SetActive( true );
				_preSpeedStateTipTime = Time.time;
				PlayAnim(_speedStateTipSequence);
			}else if(_preSpeedStateTipTime + _TwoSpeedTipShowTime <= Time.time)
			{
				_speedUpTipCover.SetActive( true );
				_preSpeedStateTipTime = Time.time;
				PlayAnim(_speedStateTipSequence);
			}
		}else if(isSpeedUp < 0)
		{
			SetImageToSprite(_speedStateTipImage, _showTipSprite["word_speed_down"]);
			if(_isPreInSpeedUp >= 0)
			{
				_speedUpTipCover.SetActive( false );
				_preSpeedStateTipTime = Time.time;
				PlayAnim(_speedStateTipSequence);
			}else if(_preSpeedStateTipTime + _TwoSpeedTipShowTime <= Time.time)
			{
				_speedUpTipCover.SetActive( false );
				_preSpeedStateTipTime = Time.time;
				PlayAnim(_speedStateTipSequence);
			}
		}
		// Recorded on every call, whether or not the tip played.
		_isPreInSpeedUp = isSpeedUp;
	}
	
	void InitTipSprite(){
		LoadTipSprite("word_error");
		LoadTipSprite("word_good");
		LoadTipSprite("word_perfect");
		LoadTipSprite("word_speed_down");
		LoadTipSprite("word_speed_up");
	}
	
	/// <summary>
	/// Reloading a name overwrites its dictionary entry instead of throwing on a duplicate key.
	/// </summary>
	void LoadTipSprite(string spriteName)
	{
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(
		string.Format("Atlas/Fight/{0}", spriteName), 
			delegate (UnityEngine.Object o){
				GameObject prefab = o as GameObject;
				if(_showTipSprite.ContainsKey(spriteName))
				{
					_showTipSprite[spriteName] = prefab.GetComponent<SpriteRenderer>().sprite;
				}else{
					_showTipSprite.Add(spriteName, prefab.GetComponent<SpriteRenderer>().sprite);
				}
		});
	}
	
	
	/// <summary>
	/// Sets to sprite.
	/// 更改当前image使用的Sprite大小
	/// </summary>
	/// <param name="image">Image.</param>
	/// <param name="sprite">Sprite.</param>
	void SetImageToSprite(Image image, Sprite sprite)
	{
		image.sprite = sprite;
		image.SetNativeSize();
	}
	
	
	/// <summary>
	/// 世界坐标转换为UGUI坐标
	/// </summary>
	///<param name="worldPos">世界坐标</param>  
	///<param name="canvas">UGUI画布</param>  
	///<returns></returns>  
	public static Vector2 WorldToUguiPos(Vector3 worldPos, Canvas canvas, Camera worldCam)
	{
		//世界坐标转换为屏幕坐标
		Vector3 screenPos = worldCam.WorldToScreenPoint(worldPos);
		//屏幕坐标转换为UGUI世界坐标
		Vector3 uguiWorldPos = canvas.worldCamera.ScreenToWorldPoint(screenPos);
		//将UGUI世界坐标的Z与画布同步
		return new Vector3(uguiWorldPos.x, uguiWorldPos.y, canvas.GetComponent<RectTransform>().anchoredPosition3D.z);
	}
	
	/// <summary>
	/// Looked up once by name and cached.
	/// </summary>
	Canvas ChangeColorTipCanvas{
		get {
			if(_ChangeColorTipCanvas == null){
				_ChangeColorTipCanvas = GameObject.Find("MainUIRoot_Canvas").GetComponent<Canvas>();
			}
			return _ChangeColorTipCanvas;
		}
	}
	
	/// <summary>
	/// Cached on first use from the stage camera object.
	/// </summary>
	Camera RoleCamera{
		get {
			if(_roleCamera == null){
				_roleCamera = SingletonMonoBehaviour<StageSceneManager>.Instance.StageCamera.GetComponent<Camera>();
			}
			return _roleCamera;
		}
	}
	
	Vector3 GetChangeResultUIPos(){
		return WorldToUguiPos(SingletonMonoBehaviour<StageSceneManager>.Instance.GetMyRolePos(),ChangeColorTipCanvas,RoleCamera);
	}
	#endregion
	
	/// <summary>
	/// Clears per-race ids, tip and combo state, and the speed-state sentinels, and sets all blocks
	/// to the empty sprite; it needs the arrays created in InitComponent.
	/// </summary>
	void ResetMulplayData(){
		_hasFinishRoleIDS.Clear();
		_roleIDToNameDict.Clear();
		_roleIDToTranDict.Clear();
		_roleIDPosPairsList.Clear();
		
		Array.Clear(_plaerIDsTemp, 0, _plaerIDsTemp.Length);
		
		_preSpeedState = -4;
		_preSpeed = 0;
		_isInSpeedDownAnim = false;
		_isPreInSpeedUp = 0;
		_preSpeedStateTipTime = -_TwoSpeedTipShowTime;
		_curCombNum = 0;
		_isInShowRedBlood = false;
		for(int i = 0; i < _SpeedBlockCount; i++)
		{
			this._speedBlockImages[i].sprite = _speedBlockSprites[_SpeedBlockCount];
		}
		_speed = 0;
		_isGameFInish = false;
		
		
	}
	
	/// <summary>
	/// Null-checked because it can run before InitRedBloodAnim has built the sequence.
	/// </summary>
	public void DisShowRedBlood(){
		if(_bloodAnimSequence != null)
		{
			_bloodAnimSequence.Pause();
			_redBLoodImage.gameObject.SetActive(false);
		}
	}
	

	public void SetRanksDisshow() {
		_roleRanks.SetActive(false);
	}

	/// <summary>
	/// Looks up each hero object named Hero_ plus the role name and retries every second through
	/// Invoke until _curMulPlayerNum transforms are known.
	/// </summary>
	void InitIDToRoleTran(){
		if(_roleIDToTranDict.Count >= _curMulPlayerNum){
			return;
		}
		Client.p_player[] players = SingletonMonoBehaviour<StageSceneManager>.Instance.GetPlayers();
		int playerCount = players.Length;
		GameObject go = null;
		for(int i=0;i<playerCount;i++){
			if(!_roleIDToTranDict.ContainsKey(players[i].role_id)){
				go = GameObject.Find("Hero_" + players[i].role_name);
				if(go != null){
					_roleIDToTranDict.Add(players[i].role_id,go.transform);
				}
			}
		}
		Invoke("InitIDToRoleTran",1f);
	}

	/// <summary>
	/// Duplicates are ignored, so the list keeps the order in which players first finished.
	/// </summary>
	public void AddHasFinishRoleID(long id){
		if(!_hasFinishRoleIDS.Contains(id))
		{
			_hasFinishRoleIDS.Add(id);
		}
	}
	
	/// <summary>
	/// Thresholds are in milliseconds. _rankNum steps from 3 to 0, so each star swap fires once,
	/// slides the panel out and back, and moves the label to the next target. Several steps can
	/// fire in one call when time jumps.
	/// </summary>
	void ShowRankTime(float time){
		float totalTime = time * 1000;
		if(totalTime < StarOpenInfo.RankTime3){
			_rankTime.text = StringUtil.GetCountFmtTime(StarOpenInfo.RankTime3*0.001f);
		}  
		if(totalTime > StarOpenInfo.RankTime3 && _rankNum == 3){
			_rankNum--;
			_rectShow.DOPlayForward();
			SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star1,"Common","icon_star_4");
			_rankTime.text = StringUtil.GetCountFmtTime(StarOpenInfo.RankTime2*0.001f);
			tweener.OnComplete(delegate {
				_rectShow.DOPlayBackwards();
			});
		}
		if(totalTime > StarOpenInfo.RankTime2 && _rankNum == 2){
			_rankNum--;
			_rectShow.DOPlayForward();
			SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star2,"Common","icon_star_4");
			_rankTime.text = StringUtil.GetCountFmtTime(StarOpenInfo.RankTime1*0.001f);
			tweener.OnComplete(delegate {
				_rectShow.DOPlayBackwards();
			});
		
		}
		if(totalTime > StarOpenInfo.RankTime1 && _rankNum == 1){
			_rankNum--;
			_rectShow.DOPlayForward();
			SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star3,"Common","icon_star_4");
			_rankTime.text = string.Empty;
			tweener.OnComplete(delegate {
				_rectShow.DOPlayBackwards();
			});
		}
	}
	
	/// <summary>
	/// The slide tween is paused with auto-kill off so it can be replayed; the stage id must be a
	/// key in StartNeedStageInfoDic, or the indexer throws.
	/// </summary>
	public void SetRankShowData(){
		float showPos = _rectShow.rect.width*0.5f;
		tweener = _rectShow.DOLocalMoveX(showPos,0.3f,false);
		tweener.SetAutoKill(false);
		tweener.Pause();
		
		_rankNum = 3;
		ResetRankShowData();
		
		_stageId = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.id;
		StarOpenInfo = Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[_stageId];
	} 
	
	public void ResetRankShowData(){
		_rankTimeShow.transform.localPosition = _rectStartPosition;
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star1,"Common","icon_star_3");
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star2,"Common","icon_star_3");
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star3,"Common","icon_star_3");
		_rankTime.text ="00:00.000";
	}
	
	
	public void TestTween(){
		_rectShow.DOPlayForward();
		tweener.OnComplete(delegate {
			_rectShow.DOPlayBackwards();
		});
	}
	
	/// <summary>
	/// SetRankShowData builds a new tween when a single race enables the panel again.
	/// </summary>
	void OnDisable(){
		tweener.Kill(false);
	}
	
	/// <summary>
	/// Setting the single-game flag makes UpdateMulPlayerNames return early, which freezes the
	/// displayed ranking.
	/// </summary>
	public void StopRank(){
		_isInSingleGame  = true;
	}


	/// <summary>
	/// A class rather than a struct, so GetPlayerRankIDs can update posX in place inside the list.
	/// </summary>
	class PlayerIDToPosClass{
		public long id;
		public float posX;
	}
}
