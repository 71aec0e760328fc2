/*
 * The panel shown after a star-rated stage ends. It finds its child widgets by fixed paths and
 * builds six result rows once a prefab loads asynchronously. It fills the panel from
 * StageDatamanager's StarStageResult: the best-of-today line, the player's own row, the star
 * images and the time needed for the next star. A mark effect goes on the first lit star, and
 * AddMarkEffects adds the later ones when it is handed the previous star. The detailed ranking is
 * requested in OnDetail and shown through the public SetRankData, and OnReturn cleans the effects,
 * stores the result and goes back to the main UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 星级关卡结算
/// </summary>
public class PanelStarStageOver : SingletonMonoBehaviour<PanelStarStageOver>
{
	/// <summary>
	/// Size of both row pools (result rows and detail-rank rows); data entries beyond this count
	/// are not shown, and rows beyond the data length are hidden.
	/// </summary>
	const int RenderNum = 6;

    #region 组件
    /// <summary>
	/// 缓存本gameObject
	/// </summary>
	private GameObject _cacheGo;

	/// <summary>
	/// 当前游戏对象的transform
	/// </summary>
	private Transform _cacheTfm;

    /// <summary>
    /// 重新挑战
    /// </summary>
    private GameObject _btnReStart;
    /// <summary>
    /// 返回按钮
    /// </summary>
    private GameObject _btnReturn;
    /// <summary>
    /// 挑战极限按钮
    /// </summary>
    private GameObject _btnRestartStage;
    /// <summary>
    /// 选择地图按钮
    /// </summary>
    private GameObject _btnSelectStage;
    /// <summary>
    /// 失败的匹配按钮
    /// </summary>
    private GameObject _btnMatch;
    /// <summary>
    /// 匹配取消按钮
    /// </summary>
    private GameObject _btnCancel;
    /// <summary>
    /// 排行榜查看详情
    /// </summary>
    private GameObject _btnDetail;

    /// <summary>
    /// 排名显示面板
    /// </summary>
    private GameObject _itemListGo;
    /// <summary>
    /// 排行项
    /// </summary>
    private GameObject _rankPrefab;
    /// <summary>
    /// 详细排行列表项
    /// </summary>
    private GameObject _detailRankPrefab;
    /// <summary>
    /// 详细排行面板
    /// </summary>
    private GameObject _rankViewGo;
    /// <summary>
    /// 详细排行列表面板
    /// </summary>
    private GameObject _rankListGo;
    /// <summary>
    /// 关闭详细排行面板按钮
    /// </summary>
    private GameObject _btnCloseRank;
    /// <summary>
    /// 排行确认按钮
    /// </summary>
    private GameObject _btnConfirm;

    /// <summary>
    /// 星级时间需求
    /// </summary>
    private Text _nextTime;
    /// <summary>
    /// 标题- 地图名字
    /// </summary>
    private Text _rankMapName;
    /// <summary>
    /// 标题- 地图名字
    /// </summary>
    private Text _mapName;
    /// <summary>
    /// 今日之最 名字
    /// </summary>
    private Text _bestRoleName;
    /// <summary>
    /// 今日之最 时间
    /// </summary>
    private Text _bestTime;
    /// <summary>
    /// 匹配失败 本次时间
    /// </summary>
    private Text _matchTime;
    /// <summary>
    /// 星级图
    /// </summary>
    private Image _star1;
    /// <summary>
    /// Star images are reached by their object names ("Star1" to "Star3"), and AddMarkEffects
    /// relies on those names being distinct.
    /// </summary>
    private Image _star2;
    private Image _star3;

    /// <summary>
    /// Mark effects on the lit stars: _grade1 is set in SetRenderData, and _grade2 and _grade3 are
    /// set only by AddMarkEffects, so they may stay null; OnReturn cleans whichever exist.
    /// </summary>
    private ImageMarkEffect _grade1;
    private ImageMarkEffect _grade2;
    private ImageMarkEffect _grade3;
    #endregion

    #region 数据
    /// <summary>
    /// 排名列表
    /// </summary>
    private List<SingleMatchFinishItem> _renderList = new List<SingleMatchFinishItem>();

    /// <summary>
    /// Detail-rank rows, created once in SetRankData on its first call after the detail prefab has
    /// loaded.
    /// </summary>
    private List<RankItemRender> _rankList = new List<RankItemRender>();
    #endregion

    #region 事件
    /// <summary>
    /// Click handlers are wired before the rows are built, and the rows only appear once the prefab
    /// load finishes.
    /// </summary>
    private void Start()
    {
        InitEvents();
        InitRender();
    }
    #endregion
    #region 基本方法
    /// <summary>
    /// Every lookup uses a fixed hierarchy path, so a renamed or moved child makes Find return null
    /// and the following .gameObject or GetComponent call throw.
    /// </summary>
    protected override void InitComponent()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;

        _btnReturn = transform.Find("TopCenter/Title/BtnBack").gameObject;

        _btnDetail = transform.Find("TopCenter/Title/TodyBest/BtnDetail").gameObject;

        _btnRestartStage = transform.Find("Center/RankView/BtnRestartStage").gameObject;
        _btnSelectStage = transform.Find("Center/RankView/BtnSelectStage").gameObject;
        _btnConfirm = transform.Find("Center/RankView/BtnConfirm").gameObject;

        _nextTime = transform.Find("Center/RankView/NextTime").GetComponent<Text>();

        _btnReStart = transform.Find("Bottom/Btns/BtnReStart").gameObject;
        _btnMatch = transform.Find("Bottom/Btns/BtnMatch").gameObject;
        _btnCancel = transform.Find("Bottom/Btns/BtnCancel").gameObject;

        _itemListGo = _cacheTfm.Find("Center/RankView/ItemListGo").gameObject;

        _mapName = transform.Find("TopCenter/Title/MapName").GetComponent<Text>();
        _bestRoleName=transform.Find("TopCenter/Title/TodyBest/RoleName").GetComponent<Text>();
        _bestTime = transform.Find("TopCenter/Title/TodyBest/Time").GetComponent<Text>();
        _matchTime = transform.Find("Bottom/TextTime").GetComponent<Text>();

        // "RankView" at the root is the detail ranking overlay, separate from "Center/RankView",
        // which holds the result rows and stage buttons.
        _rankViewGo = transform.Find("RankView").gameObject;
        _rankListGo = transform.Find("RankView/ItemListGo").gameObject;
        _btnCloseRank = transform.Find("RankView/BgImgs/mask").gameObject;
        _rankMapName = transform.Find("RankView/TitleText").GetComponent<Text>();

        _star1 = transform.Find("Center/Star1").GetComponent<Image>();
        _star2 = transform.Find("Center/Star2").GetComponent<Image>();
        _star3 = transform.Find("Center/Star3").GetComponent<Image>();

        // The bottom restart/match/cancel buttons and the match time start hidden, and nothing in
        // this class shows them again.
        _btnReStart.SetActive(false);
        _btnMatch.SetActive(false);
        _btnCancel.SetActive(false);
        _matchTime.gameObject.SetActive(false);
    }

    private void InitEvents()
    {
        // Back, confirm and select-stage all share OnReturn, so every one of them cleans effects
        // and records the result the same way.
        UIEventListener.Get(_btnReStart).onClick = OnRestart;
        UIEventListener.Get(_btnReturn).onClick = OnReturn;
        UIEventListener.Get(_btnConfirm).onClick = OnReturn;
        UIEventListener.Get(_btnRestartStage).onClick = OnRestartStage;
        UIEventListener.Get(_btnSelectStage).onClick = OnReturn;
        UIEventListener.Get(_btnDetail).onClick = OnDetail;

        UIEventListener.Get(_btnMatch).onClick = OnStartMatch;
        UIEventListener.Get(_btnCancel).onClick = OnCancelMatch;

        UIEventListener.Get(_btnCloseRank).onClick = CloseRankView;
    }

    /// <summary>
    /// 从新打开的时候刷新数据
    /// </summary>
    void OnEnable()
    {
        // On the first enable the row pool is still empty and SetRenderData returns at once; the
        // prefab load callback in InitRender does the first fill instead.
        SetRenderData();
    }

    void Update()
    {
        
    }
    #endregion

    private void InitRender()
    {
        // The pool is built only once, so when rows already exist the data is just refreshed.
        if (_renderList.Count > 0)
        {
            SetRenderData();
            return;
        }

        // Rows and data appear only inside this callback, after the asynchronous load completes.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/SingleMatchFinishItem", delegate(UnityEngine.Object o)
        {
            _rankPrefab = o as GameObject;
            for (int i = 0; i < RenderNum; i++)
            {
                GameObject go = Util.AddChild(_itemListGo, _rankPrefab, true);
                // Rows are stacked 67.5 apart starting two slots down: i = 0 gives y = 8, i = 1
                // gives -59.5, and i = 5 gives -329.5.
                go.transform.localPosition = new Vector3(0, 143 - 67.5f * (i + 2), 0);
                SingleMatchFinishItem item = go.AddComponent<SingleMatchFinishItem>();
                _renderList.Add(item);
            }

            SetRenderData();
        }, false, false);
    }

    private void SetRenderData()
    {
        if (_renderList.Count < 1)
        {
            return;
        }

        // The best-of-today time is multiplied by 0.001 before formatting, e.g. 83500 becomes
        // 83.5.
        Client.p_rank_role_info roleSelf = Singleton<StageDatamanager>.Instance.StarStageResult.today_best_role;
        _bestRoleName.text = roleSelf.role_name;
        _bestTime.text = StringUtil.GetCountFmtTime(roleSelf.today_time * 0.001f);

        Client.p_rank_role_info[] list;
        // The list holds only the player's own entry, so only the first result row is shown and
        // the other five are hidden.
        list = new Client.p_rank_role_info[1];
        list[0] = Singleton<StageDatamanager>.Instance.StarStageResult.role_self;

        _mapName.text = "竞技地图：" + SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageNameCn;

        // The dictionary indexer throws KeyNotFoundException when the current stage id has no
        // entry.
        ConfigStarStageOpen configData = Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.id];
        // All three stars are first reset to the unlit icon, so stars lit on an earlier showing do
        // not carry over.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star1, "Common", "icon_star_4", null);
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star2, "Common", "icon_star_4", null);
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star3, "Common", "icon_star_4", null);

        // Color is a struct, so this copy with alpha 0 leaves _star1 unchanged until it is
        // assigned to each lit star below.
        Color color = _star1.color;
        color.a = 0;

        int star = Singleton<StageDatamanager>.Instance.StarStageResult.star;
        // Each case lights the first N stars (alpha 0, "icon_star_3") and shows the time for star
        // N+1: 0 shows RankTime1, 1 shows RankTime2, 2 shows RankTime3, and 3 clears the text. Any
        // other value leaves the reset icons and the previous _nextTime text.
        switch (star)
        {
            case 0:
                _nextTime.text = "下一颗星：" + StringUtil.GetCountFmtTime(configData.RankTime1 * 0.001f);
                break;
            case 1:
                _star1.color = color;
                _nextTime.text = "下一颗星：" + StringUtil.GetCountFmtTime(configData.RankTime2 * 0.001f);
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star1, "Common", "icon_star_3", null);
                // The effect is added only to star 1; the effects on stars 2 and 3 come later
                // through AddMarkEffects.
                _grade1 = _star1.gameObject.AddComponent<ImageMarkEffect>();
                break;
            case 2:
                _star1.color = color;
                _star2.color = color;
                _nextTime.text = "下一颗星：" + StringUtil.GetCountFmtTime(configData.RankTime3 * 0.001f);
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star1, "Common", "icon_star_3", null);
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star2, "Common", "icon_star_3", null);
                _grade1 = _star1.gameObject.AddComponent<ImageMarkEffect>();
                break;
            case 3:
                _star1.color = color;
                _star2.color = color;
                _star3.color = color;
                _nextTime.text = "";
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star1, "Common", "icon_star_3", null);
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star2, "Common", "icon_star_3", null);
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_star3, "Common", "icon_star_3", null);
                _grade1 = _star1.gameObject.AddComponent<ImageMarkEffect>();
                break;
        }

        // 渲染列表
        int size = list.Length;
        for (int i = 0; i < RenderNum; i++)
        {
            if (i < size)
            {
                _renderList[i].SetData(i, list[i]);
                _renderList[i].gameObject.SetActive(true);
            }
            else
            {
                _renderList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Continues the star effect chain by comparing the given object's name with the star names.
    /// With 2 stars, Star1 adds the effect on star 2. With 3 stars, Star1 adds it on star 2 and
    /// Star2 adds it on star 3. Any other name or star count does nothing.
    /// </summary>
    public void AddMarkEffects(GameObject go)
    {
        int star=Singleton<StageDatamanager>.Instance.StarStageResult.star;
        switch (star)
        {
            case 2:
                if (go.name == _star1.name)
                {
                    _grade2 = _star2.gameObject.AddComponent<ImageMarkEffect>();
                }
                break;
            case 3:
                if (go.name == _star1.name)
                {
                    _grade2 = _star2.gameObject.AddComponent<ImageMarkEffect>();
                }
                else if (go.name == _star2.name)
                {
                    _grade3 = _star3.gameObject.AddComponent<ImageMarkEffect>();
                }
                break;
        }
    }

    #region 匹配
    private void OnStartMatch(GameObject go)
    {
    }

    private void OnCancelMatch(GameObject go)
    {
    }
    #endregion

    #region 排行
    private void OnDetail(GameObject go)
    {
        // StageID is a string here; int.Parse throws FormatException if it is not numeric.
        int mapid=int.Parse(SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageID);
        // The detail prefab is loaded lazily, and the ranking request is sent only after it
        // arrives, so SetRankData will not drop the response for lack of a prefab. The inner null
        // check keeps the first loaded prefab if two loads overlap after repeated clicks.
        if (_detailRankPrefab == null)
        {
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/RankItemRender", delegate(UnityEngine.Object o)
            {
                if (_detailRankPrefab == null)
                {
                    _detailRankPrefab = o as GameObject;
                }
                SingletonMonoBehaviour<SingleMatchModel>.Instance.TosTodayRank(mapid);
            }, false, false);
        }
        else
        {
            SingletonMonoBehaviour<SingleMatchModel>.Instance.TosTodayRank(mapid);
        }
    }
    /// <summary>
    /// 显示排行
    /// </summary>
    public void SetRankData(Client.p_rank_role_info[] list)
    {
        // Ranking data that arrives before the detail prefab has loaded is dropped and the overlay
        // stays closed.
        if (_detailRankPrefab == null)
        {
            return;
        }

        if (_rankList.Count < 1)
        {
            for (int i = 0; i < RenderNum; ++i)
            {
                GameObject go = Util.AddChild(_rankListGo, _detailRankPrefab, true);
                // Detail rows are 60 apart from the top: y = 122, 62, 2, -58, -118, -178.
                go.transform.localPosition = new Vector3(0, 122 - i * 60, 0);
                RankItemRender item = go.AddComponent<RankItemRender>();
                _rankList.Add(item);
            }
        }

        _rankMapName.text = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageNameCn + "-今日排行版";

        SetRankListData(list);
        _rankViewGo.SetActive(true);
    }

    /// <summary>
    /// 设置排行 数据
    /// </summary>
    /// <param name="list"></param>
    private void SetRankListData(Client.p_rank_role_info[] list)
    {
        if (_rankList.Count < 1)
        {
            return;
        }

        // 渲染列表
        int size = list.Length;
        // Only the first six entries are shown; an empty array hides every row.
        for (int i = 0; i < RenderNum; i++)
        {
            if (i < size)
            {
                _rankList[i].SetData(i, list[i]);
                _rankList[i].gameObject.SetActive(true);
            }
            else
            {
                _rankList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Bound to the overlay's background mask, so tapping outside the list closes it.
    /// </summary>
    private void CloseRankView(GameObject go)
    {
        _rankViewGo.SetActive(false);
    }
    #endregion


    /// <summary>
    /// Resets the current game and reopens the stage panel.
    /// </summary>
    private void OnRestart(GameObject go)
    {
        
        SingletonMonoBehaviour<StageSceneManager>.Instance.ResetGame();
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_Stage",true);
    }
    
    /// <summary>
    /// The restart flag is set before the fight request is sent, then the stage panel opens and the
    /// race restarts.
    /// </summary>
    private void OnRestartStage(GameObject go)
    {
        Singleton<SingleMatchDataManager>.Instance.IsStarStageRestart=true;
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TosStarFight(SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.id);
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_Stage", true);
        SingletonMonoBehaviour<StageSceneManager>.Instance.ReStartSingleRace();
    }

    /// <summary>
    /// Effects are cleaned according to the star count; with 2 or 3 stars and the chain not yet
    /// done, AddMarkEffects has not added _grade2 or _grade3 yet.
    /// </summary>
    private void OnReturn(GameObject go)
    {
        // Star 0 has no effects to clean. For 1 to 3 stars, _grade1 was added in SetRenderData.
        switch (Singleton<StageDatamanager>.Instance.StarStageResult.star)
        {
            case 1:
                _grade1.OnClean();
                break;
            case 2:
                _grade1.OnClean();
                if (_grade2 != null) _grade2.OnClean();
                break;
            case 3:
                _grade1.OnClean();
                if (_grade2 != null) _grade2.OnClean();
                if (_grade3 != null) _grade3.OnClean();
                break;
        }

        // The current result is appended to ReturnStarStageResult before control goes back to the
        // main UI.
        Singleton<StageDatamanager>.Instance.ReturnStarStageResult.Add(Singleton<StageDatamanager>.Instance.StarStageResult);

        SingletonMonoBehaviour<StageSceneManager>.Instance.ReturnToMainUi(0);
    }

}
