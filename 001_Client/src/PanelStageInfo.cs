/*
 * Builds the single-player stage selection screen: chapter buttons come from stage config grouped
 * by the numeric Star field, and one shared row of stage slots is refilled for whichever chapter
 * is selected. Start loads two prefabs, and the second load's callback builds the UI, sets _inited
 * and calls OnEnable by hand, because OnEnable does nothing before then. OnEnable either plays the
 * return-from-stage effects or asks the server for stage info through SingleMatchModel. SetData
 * refreshes the star total, the chapter locks and every visible slot, and Update toggles the
 * scroll arrows every 10 frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Client;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 单人PVE地图选择
/// </summary>
public class PanelStageInfo : SingletonMonoBehaviour<PanelStageInfo>
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;
    private ScrollRect _scrollRect;
    private GameObject _content;
    private GameObject _chapterContent;
    private GameObject _chapterPrefab;
    private GameObject _imgPrefab;
    private GameObject _btnReturn;
    private GridLayoutGroup _grid;
    /// <summary>
    /// Base step for the return effects: at the default 0.3, OpenLockStage and the first star count
    /// step run 0.9 s after OnEnable, and the count steps repeat every 0.3 s.
    /// </summary>
    public float _animationTime = 0.3f;
    private int stageNum = 0;
    private float _width = 0;
    /// <summary>
    /// Slot renderers, one per stage of the largest chapter, reused across chapters; each slot's
    /// GameObject name holds the StageID it shows, and SetData, SetEffect and OpenLockStage read
    /// the stage back from that name.
    /// </summary>
    private List<StarStageRender> _imgList = new List<StarStageRender>();
    private bool _isPanelActive = false;
    private Text _starNum;
    private Image _starImg;
    private GameObject _leftArrow;
    private GameObject _rightArrow;
    private Scrollbar _scrollbar;
    public string _chapterLockTips = "颗星星来解锁哦~";
    private Dictionary<string, ConfigStageData> stageConfig;
    /// <summary>
    /// Chapter key (parsed Star value) to that chapter's stages, sorted by zero-padded Index; built
    /// once in InitStageData.
    /// </summary>
    private Dictionary<int, List<ConfigStageData>> scfg;
    private int _frameCount = 0;
    private int _returnStageId = 0;
    private int _returnStar = 0;
    /// <summary>
    /// Stars gained by the returned result; SetStarNumEffect counts it down, and OpenLockStage
    /// reads it to find what the gain unlocks.
    /// </summary>
    private int _returnStarAdd = 0;
    private float _returnBestTime = 0f;
    /// <summary>
    /// SetData returns at once until this is set in the stage prefab load callback.
    /// </summary>
    private bool _toSetData;
    private Sequence _openLockSequence;
    private bool _inited; //如果资源加载完了才为真

    /// <summary>
    /// Caches the child objects by fixed hierarchy paths, so renaming any of these nodes in the
    /// prefab breaks lookup here.
    /// </summary>
    protected override void InitComponent()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
        Transform tfm = _cacheTfm.Find("StageList");
        _scrollRect = _cacheTfm.Find("StageBg/ScrollView").GetComponent<ScrollRect>();
        _content = _cacheTfm.Find("StageBg/ScrollView/Panel").gameObject;
        _chapterContent = _cacheTfm.Find("View_Chapter/Panel").gameObject;
        _grid = _content.GetComponent<GridLayoutGroup>();
        _btnReturn = _cacheTfm.Find("BtnReturn").gameObject;
        _starNum = _cacheTfm.Find("View_Score/Text").GetComponent<Text>();
        _starImg = _cacheTfm.Find("View_Score/Image").GetComponent<Image>();
        _leftArrow = _cacheTfm.Find("StageBg/LeftArrow").gameObject;
        _rightArrow = _cacheTfm.Find("StageBg/RightArrow").gameObject;
        _scrollbar = _cacheTfm.Find("StageBg/ScrollView/Scrollbar").GetComponent<Scrollbar>();
    }

    void OnEnable()
    {
        // Skipped until the prefabs are loaded; the load callback calls OnEnable itself so the
        // first activation is not lost.
        if (!_inited) return;
        // Exactly one pending result means the panel was reopened after playing a stage; the
        // values themselves are read from StarStageResult.
        if (Singleton<StageDatamanager>.Instance.ReturnStarStageResult.Count == 1)
        {
            _returnStageId = Singleton<StageDatamanager>.Instance.StarStageResult.stage_id;
            _returnStar = Singleton<StageDatamanager>.Instance.StarStageResult.star;
            _returnStarAdd = Singleton<StageDatamanager>.Instance.StarStageResult.star_add;
            _returnBestTime = Singleton<StageDatamanager>.Instance.StarStageResult.role_self.best_time;
            SetEffect();
            Invoke("OpenLockStage", _animationTime * 3f);
            // Adds one star to the shown total per tick; with star_add 3 the text rises at 0.9,
            // 1.2 and 1.5 s, then the calls stop.
            InvokeRepeating("SetStarNumEffect", _animationTime * 3F, _animationTime);
            // The pending entry is removed so the effects play only once per result.
            Singleton<StageDatamanager>.Instance.ReturnStarStageResult.RemoveAt(0);
            SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(Singleton<StageDatamanager>.Instance.DelaySendToServer, 2F);
        }
        else
        {
            SingletonMonoBehaviour<SingleMatchModel>.Instance.TosStageInfo();
        }
    }

    void Start()
    {
        UIEventListener.Get(_btnReturn).onClick = OnReturn;
        Singleton<StageDatamanager>.Instance.InitOpenConfig();
        LoadBtnPrefab();
    }

    void Update()
    {
        // Runs when the counter reaches 10, then resets to 0 and is incremented to 1, so later
        // checks come every 10 frames.
        if (_frameCount == 10)
        {
            // Scrollbar value 0 is the left end and 1 the right end; only the arrow pointing at
            // more content stays visible.
            if (_scrollbar.value == 0)
            {
                _leftArrow.SetActive(false);
                _rightArrow.SetActive(true);
            }
            else if (_scrollbar.value == 1)
            {
                _leftArrow.SetActive(true);
                _rightArrow.SetActive(false);
            }
            else
            {
                _leftArrow.SetActive(true);
                _rightArrow.SetActive(true);
            }
            _frameCount = 0;
        }
        _frameCount++;
    }

    private void LoadBtnPrefab()
    {
        // InitStageData, run from the second callback, also instantiates _chapterPrefab, which
        // this first load assigns.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/ChapterBtn", (o) => { _chapterPrefab = o as GameObject; }, false);
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Stage/StageInfo", (o) =>
        {
            _imgPrefab = o as GameObject;
            InitStageData();
            if (!_toSetData)
            {
                _toSetData = true;
            }
            _inited = true;
            this.OnEnable();
        }, false);
    }

    /// <summary>
    /// Groups config stages into chapters, pads and sorts their Index, then creates one button per
    /// chapter and one slot per stage of the largest chapter, filled with chapter 0.
    /// </summary>
    private void InitStageData()
    {
        if (_imgPrefab == null)
            return;
        GameObject lastGo = null;
        stageConfig = Singleton<StageDatamanager>.Instance.GetConfigData();
        scfg = new Dictionary<int, List<ConfigStageData>>();
        int longestRowIndex = -1;
        foreach (ConfigStageData data in stageConfig.Values)
        {
            // Star is parsed before the Index check, so even skipped entries need a numeric Star.
            int star = int.Parse(data.Star);
            if (data.Index == "-1")
                continue;
            if (!scfg.ContainsKey(star))
            {
                List<ConfigStageData> chapterStages = new List<ConfigStageData>();
                chapterStages.Add(data);
                scfg.Add(star, chapterStages);
            }
            else
            {
                scfg[star].Add(data);
            }
            // Tracks the key of the chapter with the most stages; its count sets how many slots
            // are created.
            if (longestRowIndex == -1)
                longestRowIndex = star;
            else
                if (star != longestRowIndex)
                    if (scfg[star].Count > scfg[longestRowIndex].Count)
                        longestRowIndex = star;
        }
        string keyIndex;
        int cl = 0;
        foreach (var value in scfg.Values)
        {
            for (int i = 0, max1 = value.Count; i < max1; i++)
            {
                keyIndex = value[i].Index;
                cl = keyIndex.Length;
                // Pads Index with leading zeros to five characters so the string sort follows
                // numeric order: "7" becomes "00007" and sorts before "00012", where "7" would
                // sort after "12". Longer values are left as they are.
                if (value[i].Index.Length < 5)
                {
                    switch (cl)
                    {
                        case 1:
                            keyIndex = "0000" + keyIndex;
                            break;
                        case 2:
                            keyIndex = "000" + keyIndex;
                            break;
                        case 3:
                            keyIndex = "00" + keyIndex;
                            break;
                        case 4:
                            keyIndex = "0" + keyIndex;
                            break;
                        default:
                            break;
                    }
                    // The padded value is written back onto the config entry itself.
                    value[i].Index = keyIndex;
                }
            }
        }
        string[] sortfile = new string[] { "Index" };
        foreach (var value in scfg.Values)
        {
            SortUtil.Sort(value, sortfile);
        }
        int c = scfg[longestRowIndex].Count;
        // Later code reads scfg[i] for i from 0 to Count-1, so chapter Star values are expected to
        // run consecutively from 0.
        int r = scfg.Count;

        GameObject go = null;
        for (int i = 0; i < r; i++)
        {
            go = Util.AddChild(_chapterContent, _chapterPrefab);
            // Chapter buttons are named "0", "1", …; SetData, OnSwitch and OpenLockStage find them
            // and their "Image" lock child by that name.
            go.name = i.ToString();
            Image image = go.transform.Find("Number").GetComponent<Image>();
            // A per-iteration copy, so each button's listener switches to its own chapter rather
            // than the final loop value.
            int key = i;
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(image, "StarStageUI", "word_" + (i + 1));
            go.GetComponent<Button>().onClick.AddListener(() => { OnSwitch(key); });
        }
        for (int i = 0; i < c; i++)
        {
            go = Util.AddChild(_content, _imgPrefab);
            StarStageRender render = go.AddComponent<StarStageRender>();
            Text text = go.transform.Find("Text").GetComponent<Text>();
            text.fontSize = 35;
            text.color = Color.black;
            _imgList.Add(render);
            // Only chapter 0 fills slots at first; slots past its stage count are hidden until a
            // larger chapter is chosen.
            if (i < scfg[0].Count)
            {
                go.name = scfg[0][i].StageID;
                text.text = scfg[0][i].StageNameCn;
            }
            else
            {
                go.SetActive(false);
            }
            if (_isPanelActive)
            {
                SetData();
            }
        }

        // Marks chapter 0 as selected with icon_star_2; OnSwitch resets the others to icon_star_1.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_chapterContent.transform.Find("" + 0).GetComponent<Image>(), "StarStageUI", "icon_star_2");
        _width = _scrollRect.GetComponent<RectTransform>().rect.width;
        // Content width is the row length minus the viewport width: with cell 200, spacing 20,
        // five stages and a 600 wide viewport, 5·200 + 4·20 − 600 = 480.
        _content.GetComponent<RectTransform>().sizeDelta = new Vector2(_grid.cellSize.x * scfg[0].Count + _grid.spacing.x * ((scfg[0].Count) - 1) - _width, 0);
    }

    void OnReturn(GameObject go)
    {
        SingletonMonoBehaviour<UILayerManager>.Instance.OnReturn();
    }

    /// <summary>
    /// A visible lock image on the chapter button means it is locked, so only a tip with the first
    /// stage's required stars is shown; otherwise the slots are refilled with that chapter and the
    /// row is resized and scrolled back.
    /// </summary>
    private void OnSwitch(int key)
    {
        if (_chapterContent.transform.Find("" + key + "/Image").GetComponent<Image>().gameObject.activeSelf)
        {
            int star = Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[scfg[key][0].id].OpenStar;
            SingletonMonoBehaviour<TipManager>.Instance.ShowTip("需要" + star + _chapterLockTips, ColorEnum.White);
            return;
        }
        for (int i = 0; i < scfg.Count; i++)
        {
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_chapterContent.transform.Find("" + i).GetComponent<Image>(), "StarStageUI", "icon_star_1");
        }
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_chapterContent.transform.Find("" + key).GetComponent<Image>(), "StarStageUI", "icon_star_2");
        // Inertia stays off while the content is moved, and delaySet turns it back on a frame
        // later, so leftover scroll velocity does not carry on past the reset position.
        _scrollRect.inertia = false;
        for (int i = 0, max = _imgList.Count; i < max; i++)
        {
            if (i < scfg[key].Count)
            {
                _imgList[i].SetActive(true);
                _imgList[i].name = scfg[key][i].StageID;
                _imgList[i].transform.Find("Text").GetComponent<Text>().text = scfg[key][i].StageNameCn;
            }
            else
                _imgList[i].SetActive(false);
        }
        SetData();
        _content.GetComponent<RectTransform>().sizeDelta = new Vector2(_grid.cellSize.x * scfg[key].Count + _grid.spacing.x * ((scfg[key].Count) - 1) - _width, 0);
        _scrollRect.content.localPosition = new Vector3(-_scrollRect.GetComponent<RectTransform>().rect.width * 0.5f, _scrollRect.content.localPosition.y);
        StartCoroutine(delaySet());
    }

    /// <summary>
    /// Locks are only ever hidden here: a chapter opens once its first stage's OpenStar is at most
    /// the current total, e.g. 12 stars opens a chapter that needs 10.
    /// </summary>
    public void SetData()
    {
        if (!_toSetData) return;
        // Unity's object test, so a destroyed panel skips the refresh.
        if (_cacheGo)
        {
            int curStar = Singleton<StageDatamanager>.Instance.CurStars;
            _starNum.text = curStar.ToString();
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_starImg, "Common", "icon_star_3");
            _starImg.enabled = true;
            bool isLocked = true;
            Client.p_stage[] list = Singleton<StageDatamanager>.Instance.StartFinishList;
            Dictionary<int, p_stage> stageInfo = Singleton<StageDatamanager>.Instance.StartStageInfoDic;
            int cl = list.Length;
            for (int j = scfg.Count, i = 0; i < j; i++)
            {
                List<ConfigStageData> data = scfg[i];
                int id = int.Parse(data[0].StageID);
                if (Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[id].OpenStar <= curStar)
                {
                    isLocked = false;
                    _chapterContent.transform.Find("" + i + "/Image").GetComponent<Image>().gameObject.SetActive(isLocked);
                }
            }

            for (int j = _imgList.Count, i = 0; i < j; i++)
            {
                // Hidden slots may still carry an older chapter's stage name, so only active ones
                // are refreshed.
                if (_imgList[i].IsActive())
                {
                    _imgList[i].SetData(_imgList[i].name);
                }
            }
        }
        else
        {
            _isPanelActive = false;
        }
    }

    /// <summary>
    /// Plays the return effect on the slot of the returned stage: with no saved record it is a
    /// first clear (false), with a saved star count below the new one an improvement (true), and
    /// with no improvement it only requests fresh stage info.
    /// </summary>
    private void SetEffect()
    {
        for (int i = _imgList.Count, j = 0; j < i; j++)
        {
            if (_imgList[j].name == _returnStageId.ToString())
            {
                if (!Singleton<StageDatamanager>.Instance.StartStageInfoDic.ContainsKey(_returnStageId))
                {
                    _imgList[j].SetEffect(_returnStageId, _returnStar, _returnBestTime, false);
                }
                else if (Singleton<StageDatamanager>.Instance.StartStageInfoDic[_returnStageId].star >= _returnStar)
                {
                    SingletonMonoBehaviour<SingleMatchModel>.Instance.TosStageInfo();
                }
                else
                {
                    _imgList[j].SetEffect(_returnStageId, _returnStar, _returnBestTime, true);
                }
            }
        }
    }

    private void SetStarNumEffect()
    {
        if (_returnStarAdd > 0)
        {
            _starNum.text = (int.Parse(_starNum.text) + 1).ToString();
            _returnStarAdd--;
        }
        if (_returnStarAdd == 0)
        {
            // Called with no arguments, this stops every pending Invoke and InvokeRepeating call
            // on this component.
            CancelInvoke();
        }
    }

    /// <summary>
    /// A stage or chapter counts as newly unlocked when its OpenStar lies in (curStar, curStar +
    /// _returnStarAdd]; with 10 stars and a gain of 3, requirements of 11 to 13 qualify.
    /// </summary>
    private void OpenLockStage()
    {
        bool isNewStage = false;
        int startIndex = 0;

        int curStar = Singleton<StageDatamanager>.Instance.CurStars;
        for (int j = _imgList.Count, i = 0; i < j; i++)
        {
            // Slot names that are still the prefab default hold no stage, and hidden slots keep an
            // earlier chapter's stage: both are skipped.
            if (_imgList[i].name.StartsWith("StageInfo") || !_imgList[i].IsActive()) continue;
            else
            {
                int needStar = Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[int.Parse(_imgList[i].name)].OpenStar;
                if (needStar <= (curStar + _returnStarAdd) && needStar > curStar)
                {
                    if (!isNewStage)
                    {
                        startIndex = i;
                        isNewStage = true;
                    }
                    _imgList[i].OpenNewStage();
                }
            }
        }
        // Scrolls only when the first new stage lies beyond the fourth slot: with startIndex 5,
        // cell 200 and spacing 20, x = −6·220 + 100 = −1220.
        if (isNewStage && startIndex > 3)
        {
            GridLayoutGroup grid = _scrollRect.content.GetComponent<GridLayoutGroup>();
            _scrollRect.content.localPosition = new Vector3(-(startIndex + 1) * (grid.cellSize.x + grid.spacing.x) + 0.5F * grid.cellSize.x, _scrollRect.content.localPosition.y);
        }
        for (int i = 0, max = scfg.Count; i < max; i++)
        {
            List<ConfigStageData> data = scfg[i];
            int id = int.Parse(data[0].StageID);
            int needStar = Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[id].OpenStar;
            if (needStar <= (curStar + _returnStarAdd) && needStar > curStar)
            {
                // For each chapter opened by the gain, the lock shakes sideways for 2 s and then
                // fades to full transparency over 0.5 s.
                _openLockSequence = DOTween.Sequence();
                Image imgLock = _chapterContent.transform.Find("" + i + "/Image").GetComponent<Image>();
                RectTransform imgLockRect = imgLock.GetComponent<RectTransform>();
                _openLockSequence.Append(imgLockRect.DOShakePosition(2F, new Vector3(10f, 0, 0), 10, 90));
                _openLockSequence.Append(DOTween.ToAlpha(() => imgLock.color, color => imgLock.color = color, 0, 0.5F));
                _openLockSequence.SetAutoKill(true);
            }
        }
    }

    IEnumerator delaySet()
    {
        // Yielding a non-null value waits a single frame.
        yield return 1;
        _scrollRect.inertia = true;
    }

    IEnumerator WaitForAnimator()
    {
        // Waits 3 s before requesting fresh stage info from the server.
        yield return new WaitForSeconds(3F);
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TosStageInfo();
    }
}
