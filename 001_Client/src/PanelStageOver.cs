/*
 * Shows the results screen after a single-player PVE stage: today's best role and up to six other
 * roles from StageSceneManager.CompetitionResult, plus a detailed daily ranking on request. Rows
 * are pooled: a fixed six for the result list and a growing pool for the ranking, and rows without
 * data are hidden, not destroyed. The detail button loads the ranking row prefab and then sends
 * TosTodayRank, while SetRankData does nothing until that prefab is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client;

//单人pve结算界面
public class PanelStageOver : SingletonMonoBehaviour<PanelStageOver>
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;

    private const int RenderNum = 6; //显示条数
    private GameObject _btnReStart;
    private GameObject _btnReturn;
    private GameObject _btnBottomReturn;
    private GameObject _btnMatch;
    private GameObject _btnCancel;
    private GameObject _btnDetail;
    private GameObject _itemListGo;
    private GameObject _rankPrefab;
    private GameObject _detailRankPrefab;
    private GameObject _rankViewGo;
    private GameObject _rankListGo;
    private GameObject _btnCloseRankBG;
    private Text _rankMapName;
    private Text _mapName;
    private Text _bestRoleName;
    private Text _bestTime;
    private Text _matchTime;
    private List<SingleMatchFinishItem> _renderList = new List<SingleMatchFinishItem>();
    private List<RankItemRender> _rankList = new List<RankItemRender>();

    private void Start()
    {
        InitEvents();
        InitRender();
    }

    /// <summary>
    /// Restart, match and cancel buttons and the match timer start hidden, and nothing shown here
    /// turns them back on.
    /// </summary>
    protected override void InitComponent()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
        _btnReturn = transform.Find("TopCenter/Title/BtnBack").gameObject;
        _btnDetail = transform.Find("TopCenter/Title/TodyBest/BtnDetail").gameObject;
        _btnReStart = transform.Find("Bottom/Btns/BtnReStart").gameObject;
        _btnMatch = transform.Find("Bottom/Btns/BtnMatch").gameObject;
        _btnCancel = transform.Find("Bottom/Btns/BtnCancel").gameObject;
        _itemListGo = _cacheTfm.Find("Center/RankView/ItemListGo").gameObject;
        _mapName = transform.Find("TopCenter/Title/MapName").GetComponent<Text>();
        _bestRoleName = transform.Find("TopCenter/Title/TodyBest/RoleName").GetComponent<Text>();
        _bestTime = transform.Find("TopCenter/Title/TodyBest/Time").GetComponent<Text>();
        _matchTime = transform.Find("Bottom/TextTime").GetComponent<Text>();
        _rankViewGo = transform.Find("RankView").gameObject;
        _rankListGo = transform.Find("RankView/ScrollView/Viewport/ItemListGo").gameObject;
        _rankMapName = transform.Find("RankView/TitleText").GetComponent<Text>();
        _btnCloseRankBG = transform.Find("RankView/mask").gameObject;
        _btnBottomReturn = transform.Find("Center/RankView/BtnBack").gameObject;
        _btnReStart.SetActive(false);
        _btnMatch.SetActive(false);
        _btnCancel.SetActive(false);
        _matchTime.gameObject.SetActive(false);
    }

    private void InitEvents()
    {
        UIEventListener.Get(_btnReStart).onClick = this.OnRestart;
        UIEventListener.Get(_btnReturn).onClick = this.OnReturn;
        UIEventListener.Get(_btnDetail).onClick = this.OnDetail;
        UIEventListener.Get(_btnMatch).onClick = this.OnStartMatch;
        UIEventListener.Get(_btnCancel).onClick = this.OnCancelMatch;
        UIEventListener.Get(_btnCloseRankBG).onClick = this.CloseRankView;
        UIEventListener.Get(_btnBottomReturn).onClick = this.OnReturn;
    }

    void OnEnable()
    {
        // Has no effect until the rows exist; the load callback in InitRender refreshes again once
        // they are made.
        SetRenderData();
    }

    void Update()
    {
    }

    /// <summary>
    /// Builds the six rows on first use, placing row i at y = −66 − 63·i, so row 0 sits at −66 and
    /// row 5 at −381; with rows already present it only refreshes them.
    /// </summary>
    private void InitRender()
    {
        if (_renderList.Count > 0)
        {
            SetRenderData();
            return;
        }
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/SingleMatchFinishItem", (o) =>
        {
            _rankPrefab = o as GameObject;
            for (int i = 0; i < RenderNum; i++)
            {
                GameObject go = Util.AddChild(_itemListGo, _rankPrefab);
                go.transform.localPosition = new Vector3(-6, -66 - i * 63);
                SingleMatchFinishItem render = go.AddComponent<SingleMatchFinishItem>();
                _renderList.Add(render);
            }
            SetRenderData();
        }, false);
    }

    //设置今日最佳和排行榜记录
    private void SetRenderData()
    {
        // Both the rows and a competition result must exist, or nothing is drawn.
        if (_renderList.Count < 1 || SingletonMonoBehaviour<StageSceneManager>.Instance.CompetitionResult == null) return;
        p_rank_role_info bestRole = SingletonMonoBehaviour<StageSceneManager>.Instance.CompetitionResult.today_best_role;
        _bestRoleName.text = bestRole.role_name;
        // The stored time is scaled by 0.001 before formatting, e.g. 65432 becomes 65.432.
        _bestTime.text = StringUtil.GetCountFmtTime(bestRole.today_time * 0.001f);
        p_rank_role_info[] rankList = SingletonMonoBehaviour<StageSceneManager>.Instance.CompetitionResult.other_role;
        _mapName.text = "竞技地图：" + SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageNameCn;
        int max = rankList.Length;
        // Entries past the sixth are not shown; rows past the end of the list are hidden.
        for (int i = 0; i < RenderNum; i++)
        {
            if (i < max)
            {
                _renderList[i].SetData(i, rankList[i]);
                _renderList[i].gameObject.SetActive(true);
            }
            else
            {
                _renderList[i].gameObject.SetActive(false);
            }
        }
    }

    private void OnStartMatch(GameObject go)
    {

    }

    private void OnCancelMatch(GameObject go)
    {

    }

    /// <summary>
    /// The prefab is loaded once and the rank request is sent only after it is available, since
    /// SetRankData ignores data while the prefab is missing.
    /// </summary>
    private void OnDetail(GameObject go)
    {
        int mapid = int.Parse(SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageID);
        if (_detailRankPrefab == null)
        {
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/RankItemRender", (o) =>
            {
                if (_detailRankPrefab == null)
                {
                    _detailRankPrefab = o as GameObject;
                }
                SingletonMonoBehaviour<SingleMatchModel>.Instance.TosTodayRank(mapid);
            }, false);
        }
        else
        {
            SingletonMonoBehaviour<SingleMatchModel>.Instance.TosTodayRank(mapid);
        }
    }

    /// <summary>
    /// Grows the row pool to the list length and never shrinks it; surplus rows are hidden by
    /// SetRankListData.
    /// </summary>
    public void SetRankData(p_rank_role_info[] list)
    {
        if (_detailRankPrefab == null) return;
        int max = list.Length;
        if (_rankList.Count < max)
        {
            // New rows are placed below the existing ones.
            for (int i = max - _rankList.Count, j = 0; j < i; j++)
            {
                GameObject go = Util.AddChild(_rankListGo, _detailRankPrefab);
                // Each new row goes 63.4 below the previous: row 0 at y −41, row 2 at −167.8.
                go.transform.localPosition = new Vector3(0, -41 - _rankList.Count * 63.4F);
                RankItemRender render = go.AddComponent<RankItemRender>();
                _rankList.Add(render);
            }
        }
        // Content height fits exactly the rows in this list, and resetting anchoredPosition
        // scrolls the view back to the top.
        _rankListGo.GetComponent<RectTransform>().sizeDelta = new Vector2(876, 63.4F * list.Length);
        _rankListGo.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        _rankMapName.text = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StageNameCn + "-今日排行版";
        SetRankListData(list);
        _rankViewGo.SetActive(true);
    }

    private void SetRankListData(p_rank_role_info[] list)
    {
        if (_rankList.Count < 1) return;
        int max = list.Length;
        for (int i = 0, count = _rankList.Count; i < count; i++)
        {
            if (i < max)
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

    private void CloseRankView(GameObject go)
    {
        _rankViewGo.SetActive(false);
    }

    private void OnRestart(GameObject go)
    {
        // The game is reset before the stage panel is reopened.
        SingletonMonoBehaviour<StageSceneManager>.Instance.ResetGame();
        SingletonMonoBehaviour<UILayerManager>.Instance.OpenPanel("Panel_Stage", true);
    }

    private void OnReturn(GameObject go)
    {
        // Both the title and bottom back buttons lead here.
        SingletonMonoBehaviour<StageSceneManager>.Instance.ReturnToMainUi(0);
    }
}
