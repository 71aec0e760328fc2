/*
 * Renders one star-challenge stage entry. SetData picks one of three looks from the stage data
 * managers: unlocked but unplayed, locked behind a star count, or cleared with best time and
 * earned stars. SetEffect redraws a cleared entry after a run and staggers ImageMarkEffect
 * components onto the star images it lights. OpenNewStage plays the unlock animation by shaking
 * and then fading out the lock icon and the mask. SetData must run first, because SetEffect and
 * the click handler read the StarOpenInfo it stores; the game object's name is the stage id parsed
 * on click.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarStageRender : MonoBehaviour
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;


    private Image _stageImg;
    private Image _timeBg;
    private Image _grage;
    private Text _starOpen;
    private Image _starImg1;
    private Image _starImg2;
    private Image _starImg3;
    private GameObject _mask;
    private Text _useTimeText;
    private Text _useTime;
    private Text _nextTime;
    private int _stageId;
    /// <summary>
    /// Unlock threshold and rank times for the current stage; set only by SetData and read by
    /// SetEffect and OnBtnClick.
    /// </summary>
    private ConfigStarStageOpen StarOpenInfo;
    /// <summary>
    /// Result record holding star count and time, refreshed from StartStageInfoDic in SetData and
    /// in SetEffect when IsRun is true.
    /// </summary>
    private Client.p_stage info;
    /// <summary>
    /// Star count passed to the last SetEffect; it decides which star images are lit.
    /// </summary>
    private int _returnStar;
    /// <summary>
    /// Assigned when effects are added, in SetEffect's non-run path and in WaitForAnimator.
    /// </summary>
    private ImageMarkEffect _grade1;
    private ImageMarkEffect _grade2;
    private ImageMarkEffect _grade3;
    /// <summary>
    /// Unlock animation built by OpenNewStage; each call replaces the reference with a new
    /// sequence.
    /// </summary>
    private Sequence _openLockSequence;

    /// <summary>
    /// Serves as the delay between star effects in WaitForAnimator and as the duration of each fade
    /// in OpenNewStage.
    /// </summary>
    public float _animationTime = 0.3f;
    /// <summary>
    /// Shown when a click arrives while the current star total is below the stage's OpenStar.
    /// </summary>
    public string _stageLockTips = "星星数不足，请解锁更多星星哦";

    void Awake()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
        InitComponent();
    }

    /// <summary>
    /// The child paths are fixed; if the prefab hierarchy changes, Find returns null and these
    /// lines throw.
    /// </summary>
    void InitComponent()
    {
        _stageImg = _cacheTfm.GetComponent<Image>();
        _timeBg = _cacheTfm.Find("TimeBg").GetComponent<Image>();
        _grage = _cacheTfm.Find("View_Grade").GetComponent<Image>();
        _starOpen = _cacheTfm.Find("View_Grade/Text").GetComponent<Text>();
        _starImg1 = _cacheTfm.Find("View_Grade/Grade1").GetComponent<Image>();
        _starImg2 = _cacheTfm.Find("View_Grade/Grade2").GetComponent<Image>();
        _starImg3 = _cacheTfm.Find("View_Grade/Grade3").GetComponent<Image>();
        _mask = _cacheTfm.Find("Mask").gameObject;
        _useTime = _cacheTfm.Find("TimeBg/UseTime").GetComponent<Text>();
        _useTimeText = _cacheTfm.Find("TimeBg/Text").GetComponent<Text>();
        _nextTime = _cacheTfm.Find("NextTime").GetComponent<Text>();
    }
    public void SetActive(bool bol)
    {
        _cacheGo.SetActive(bol);
    }

    public bool IsActive()
    {
        return _cacheGo.activeSelf;
    }
    /// <summary>
    /// goName must parse as an int stage id, otherwise int.Parse throws. Alphas are restored first
    /// because OpenNewStage fades the lock icon and the mask to 0, and a reused entry must look
    /// solid again.
    /// </summary>
    public void SetData(string goName)
    {
        var stageId = int.Parse(goName);
        var tempColor = _timeBg.color;
        tempColor.a = 1;
        _timeBg.color = tempColor;
        tempColor = _mask.GetComponent<Image>().color;
        tempColor.a = 0.45882353f;
        _mask.GetComponent<Image>().color = tempColor;
        StarOpenInfo = StageDatamanager.Instance.StartNeedStageInfoDic[stageId];
        // A missing result record means the stage has never been cleared. Whether it is playable
        // then depends on OpenStar against CurStars: OpenStar 12 with CurStars 12 is open, while
        // CurStars 11 is locked.
        if (!StageDatamanager.Instance.StartStageInfoDic.ContainsKey(stageId))
        {
            // Unlocked but unplayed: three empty star icons, no lock or mask, and the click
            // handler bound.
            if (StarOpenInfo.OpenStar <= StageDatamanager.Instance.CurStars)
            {
                ResourceManager.Instance.SetImgSource(_stageImg, "StarStageUI", "bg_list_2");
                _mask.SetActive(false);
                _timeBg.gameObject.SetActive(false);
                _starOpen.gameObject.SetActive(false);
                ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_4");
                ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_4");
                ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_4");
                _starImg2.gameObject.SetActive(true);
                _starImg3.gameObject.SetActive(true);
                UIEventListener.Get(gameObject).onClick = OnBtnClick;
            }
            else
            {
                // Locked: the mask and lock icon show, the required star count is printed beside a
                // single star icon, and no click handler is bound here.
                ResourceManager.Instance.SetImgSource(_stageImg, "StarStageUI", "bg_list_2");
                _mask.SetActive(true);
                _starOpen.gameObject.SetActive(true);
                _starOpen.text = StarOpenInfo.OpenStar.ToString();
                ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                _starImg2.gameObject.SetActive(false);
                _starImg3.gameObject.SetActive(false);

                ResourceManager.Instance.SetImgSource(_timeBg, "StarStageUI", "icon_lock");
                _timeBg.gameObject.SetActive(true);
                _timeBg.SetNativeSize();
            }
            // Neither uncleared state has a time to show, so the time labels and next-star hint
            // are hidden or emptied.
            _useTime.gameObject.SetActive(false);
            _useTimeText.gameObject.SetActive(false);
			_nextTime.text = string.Empty;
        }
        else
        {
            // Cleared: info.time is scaled by 0.001 before formatting, so 83500 is formatted as
            // 83.5.
            info = StageDatamanager.Instance.StartStageInfoDic[stageId];
            _useTime.text = StringUtil.GetCountFmtTime(info.time * 0.001f);
            _useTime.gameObject.SetActive(true);
            ResourceManager.Instance.SetImgSource(_timeBg, "BackGroud", "bg_list");
            _timeBg.gameObject.SetActive(true);
            _timeBg.SetNativeSize();
            _mask.SetActive(false);
            _starOpen.gameObject.SetActive(false);
            _useTimeText.gameObject.SetActive(true);
            UIEventListener.Get(gameObject).onClick = OnBtnClick;
            ResourceManager.Instance.SetImgSource(_stageImg, "StarStageUI", "bg_list_1");
            // info.star selects how many icons are lit and which rank time is the next goal. With
            // 1 star the hint uses RankTime2, and a RankTime2 of 45500 becomes 45 after scaling
            // and truncation to int. A value outside 0 to 3 leaves the star sprites and the hint
            // as they were.
            switch (info.star)
            {
                case 0:
                    _nextTime.text = "下一颗星："+StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime1*0.001f));
                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_4");
                    ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_4");
                    ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_4");
                    break;
                case 1:
                    _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime2 * 0.001f));
                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_4");
                    ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_4");
                    break;
                case 2:
                    _nextTime.text = "下一颗星："+StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime3*0.001f));
                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_4");
                    break;
                case 3:
                    _nextTime.text = string.Empty;
                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_3");
                    break;
            }
            // Re-enabled because an earlier locked-state render of this entry may have hidden
            // them.
            _starImg2.gameObject.SetActive(true);
            _starImg3.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Rechecks the star threshold even though the handler is bound only in playable states,
    /// because CurStars and StarOpenInfo can change after binding. The stage id comes from the
    /// clicked object's name.
    /// </summary>
    private void OnBtnClick(GameObject go)
    {
        string clickGoName = go.name;
        if (StarOpenInfo.OpenStar > StageDatamanager.Instance.CurStars)
        {
            TipManager.Instance.ShowTip(_stageLockTips, ColorEnum.White, true);
            return;
        }
        StageSceneManager.Instance.SetSinglePlayer(null);
        SingleMatchModel.Instance.TosStarFight(int.Parse(clickGoName));
    }

    /// <summary>
    /// Uses the StarOpenInfo stored by the last SetData for the next-star hint. Each star it lights
    /// gets a colour with alpha 0 and, at once or after a delay, an ImageMarkEffect. IsRun chooses
    /// between drawing relative to the stored result (info.star) and drawing _returnStar from the
    /// first star.
    /// </summary>
    public void SetEffect(int stageId, int star,float bestTime,bool IsRun)
    {
        _returnStar = star;

        var tempColor = _starImg1.color;
        tempColor.a = 1;
        _timeBg.color = tempColor;
        // From here tempColor carries alpha 0; it is the colour given to every star image lit
        // below.
        tempColor.a = 0f;
       
        ResourceManager.Instance.SetImgSource(_stageImg, "StarStageUI", "bg_list_1");
        ResourceManager.Instance.SetImgSource(_timeBg, "BackGroud", "bg_list");
        
        _timeBg.gameObject.SetActive(true);
        _timeBg.SetNativeSize();
        _mask.SetActive(false);
        _starOpen.gameObject.SetActive(false);
        _useTime.text = StringUtil.GetCountFmtTime(bestTime * 0.001f);
        _useTime.gameObject.SetActive(true);
        _useTimeText.gameObject.SetActive(true);
        UIEventListener.Get(gameObject).onClick = OnBtnClick;
      
        // With IsRun, info.star picks the star that receives an effect at once, and _returnStar
        // picks which further stars are lit and staggered. For example, info.star 0 with
        // _returnStar 3 lights all three stars: the first effect is added now, the second after
        // _animationTime and the third after twice that.
        if (IsRun)
        {
            info = StageDatamanager.Instance.StartStageInfoDic[stageId];
            switch (info.star)
            {
                // Here _returnStar 1 lights only the first star, and 0 lights none.
                case 0:
                    _starImg1.gameObject.AddComponent<ImageMarkEffect>();
                    switch (_returnStar)
                    {
                        case 1:
                            _starImg1.color = tempColor;
                            _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime2 * 0.001f));

                            ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                            break;
                        case 2:
                            _starImg1.color = tempColor;
                            _starImg2.color = tempColor;
                            _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime3 * 0.001f));

                            ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                            ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                            StartCoroutine(WaitForAnimator(2));
                            break;
                        case 3:
                            _starImg1.color = tempColor;
                            _starImg2.color = tempColor;
                            _starImg3.color = tempColor;
                            _nextTime.text = string.Empty;
                            ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                            ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                            ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_3");
                            StartCoroutine(WaitForAnimator(2));
                            StartCoroutine(WaitForAnimator(3));
                            break;
                    }
                    break;
                // info.star 1: the second star's effect is added at once. With _returnStar 3, the
                // third follows after one _animationTime through WaitForAnimator(4).
                case 1:
                    _starImg2.gameObject.AddComponent<ImageMarkEffect>();
                    switch (_returnStar)
                    {
                        case 2:
                            _starImg2.color = tempColor;
                            _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime3 * 0.001f));

                            ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                            break;
                        case 3:
                            _starImg2.color = tempColor;
                            _starImg3.color = tempColor;
                            _nextTime.text = string.Empty;
                            ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                            ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_3");
                            StartCoroutine(WaitForAnimator(4));
                            break;
                    }
                    break;
                // info.star 2: only the third star can be new, so it is lit whatever _returnStar
                // is. An info.star of 3 or more adds no effect.
                case 2:
                    _starImg3.gameObject.AddComponent<ImageMarkEffect>();
                    _starImg3.color = tempColor;
                    _nextTime.text = string.Empty;
                    ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_3");
                    break;
            }
        }
        else
        {
            // Without IsRun, every earned star is drawn from star one: the first effect is added
            // at once and WaitForAnimator staggers the rest. A result of 0 stars adds nothing and
            // shows the RankTime1 goal.
            if (_returnStar != 0)
            {
                _grade1 = _starImg1.gameObject.AddComponent<ImageMarkEffect>();
            }
            switch (_returnStar)
            {
                case 0:
                    _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime1 * 0.001f));
                    break;
                case 1:
                    _starImg1.color = tempColor;
                    _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime2 * 0.001f));

                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                    break;
                case 2:
                    _starImg1.color = tempColor;
                    _starImg2.color = tempColor;
                    _nextTime.text = "下一颗星：" + StringUtil.GetCountMsTime((int)(StarOpenInfo.RankTime3 * 0.001f));


                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                    StartCoroutine(WaitForAnimator(2));
                    break;
                case 3:
                    _starImg1.color = tempColor;
                    _starImg2.color = tempColor;
                    _starImg3.color = tempColor;
                    _nextTime.text = string.Empty;
                    ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_3");
                    ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_3");
                    StartCoroutine(WaitForAnimator(2));
                    StartCoroutine(WaitForAnimator(3));
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the effect for a star index after one _animationTime. Index 3 waits a second interval,
    /// so when it starts alongside index 2 the third star follows the second: 0.3 s and then 0.6 s
    /// with the default. Index 4 places the third star after a single interval, for when the second
    /// star got its effect without delay. Any other index only waits.
    /// </summary>
    IEnumerator WaitForAnimator(int i)
    {
        yield return new WaitForSeconds(_animationTime);
        if (i == 2)
        {
            _grade2 = _starImg2.gameObject.AddComponent<ImageMarkEffect>();
        }
        if (i == 3)
        {
            yield return new WaitForSeconds(_animationTime);
            _grade3 = _starImg3.gameObject.AddComponent<ImageMarkEffect>();
        }
        if (i == 4)
        {
            _grade3 = _starImg3.gameObject.AddComponent<ImageMarkEffect>();
        }
    }
    /// <summary>
    /// The shake (2 s, 10 units along x) runs first, then the lock icon fades and then the mask
    /// fades, each over _animationTime: 2.6 s in total with the default. SetData restores both
    /// alphas. The star icons switch to empty right away, not when the sequence ends.
    /// </summary>
    public void OpenNewStage()
    {
        _openLockSequence = DOTween.Sequence();

        RectTransform imgTransform = _timeBg.GetComponent<RectTransform>();

        Image imgMask = _mask.GetComponent<Image>();

        _openLockSequence.Append(imgTransform.DOShakePosition(2f, new Vector3(10f, 0f, 0f), 10, 90f, false,true));

        _openLockSequence.Append(DOTween.ToAlpha(() => _timeBg.color, color => _timeBg.color = color, 0f, _animationTime));

        _openLockSequence.Append(DOTween.ToAlpha(() => imgMask.color, color => imgMask.color = color, 0f, _animationTime));

        // Auto-kill releases the sequence once it completes, so it cannot be replayed through
        // _openLockSequence.
        _openLockSequence.SetAutoKill(true);
        ResourceManager.Instance.SetImgSource(_starImg1, "Common", "icon_star_4");
        ResourceManager.Instance.SetImgSource(_starImg2, "Common", "icon_star_4");
        ResourceManager.Instance.SetImgSource(_starImg3, "Common", "icon_star_4");
        _starOpen.gameObject.SetActive(false);
        _starImg1.gameObject.SetActive(true);
        _starImg2.gameObject.SetActive(true);
        _starImg3.gameObject.SetActive(true);                                                                                                                                                                   
    }

}
