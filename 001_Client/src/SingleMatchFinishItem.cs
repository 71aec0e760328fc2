/*
 * Fills one row of the match-finish ranking from a p_rank_role_info with rank, name, today's time,
 * best time, current cup count, and the cup change with an up or down arrow. Rows alternate
 * background by index, and the local player's row uses its own text color. Child objects are found
 * by name in Awake. A SetData call that arrives earlier is saved and replayed from Start. In a
 * multi-player stage, the rank and both cup texts are switched on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleMatchFinishItem : MonoBehaviour
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;

    private GameObject _bgGo;
    private Text _textIndex;
    private Text _textName;
    private Text _textTime;
    private Text _textHistory;
    private Text _textCups;
    private Text _textaddCups;
    private GameObject _arrowUp;
    private GameObject _arrowDown;

    private int _index;
    private Client.p_rank_role_info _info;
    /// <summary>
    /// Set when SetData ran before InitComponent; Start then repeats the call with the saved _index
    /// and _info.
    /// </summary>
    private bool _toSetData = false;

    void Awake()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;

        InitComponent();
    }

    void Start()
    {
        if (_toSetData)
        {
            SetData(_index, _info);
        }
    }

    private void InitComponent()
    {
        _bgGo = _cacheTfm.Find("bg").gameObject;
        _textIndex = _cacheTfm.Find("TextIndex").GetComponent<Text>();
        _textName = _cacheTfm.Find("TextName").GetComponent<Text>();
        _textTime = _cacheTfm.Find("TextTime").GetComponent<Text>();
        _textHistory = _cacheTfm.Find("TextHistory").GetComponent<Text>();
        _textCups = _cacheTfm.Find("TextCups").GetComponent<Text>();
        _textaddCups = _cacheTfm.Find("AddTextCups").GetComponent<Text>();

        _arrowUp = _cacheTfm.Find("ArrowUp").gameObject;
        _arrowDown = _cacheTfm.Find("ArrowDown").gameObject;
    }

    void Update()
    {
    }

    public void SetData(int index, Client.p_rank_role_info info)
    {
        _index = index;
        _info = info;

        // A null _bgGo means Awake has not looked up the children yet, so the data is deferred
        // rather than written to missing Text references.
        if (_bgGo == null)
        {
            _toSetData = true;
            return;
        }
        _toSetData = false;

        // Even indexes show the background and odd ones hide it, which gives striped rows.
        if (index % 2 == 0)
        {
            _bgGo.SetActive(true);
        }
        else
        {
            _bgGo.SetActive(false);
        }

        _textIndex.text = info.rank.ToString();
        _textName.text = info.role_name;
        // Times are integer thousandths: 65432 is shown as 65.432 after scaling. A zero today_time
        // reads "not finished", and a zero best_time reads "none".
        if (info.today_time == 0)
        {
            _textTime.text = "未完成";
        }
        else
        {
            _textTime.text = StringUtil.GetCountFmtTime(info.today_time * 0.001f);
        }
        if (info.best_time != 0)
        {
            _textHistory.text = StringUtil.GetCountFmtTime(info.best_time * 0.001f);
        }
        else
        {
            _textHistory.text = "无";
        }
        _textCups.text = info.now_score.ToString();
        // Both arrows are reset first so a reused row does not keep an arrow from earlier data. A
        // change of 5 shows the up arrow and "+5", and -3 shows the down arrow and "-3" through
        // the number's own sign. Zero shows no arrow and an empty text.
        _arrowUp.SetActive(false);
        _arrowDown.SetActive(false);
        if (info.add_score > 0)
        {
            _arrowUp.SetActive(true);
            _textaddCups.text = "+" + info.add_score;
        }
        else if (info.add_score < 0)
        {
            _arrowDown.SetActive(true);
            _textaddCups.text = "" + info.add_score;
        }
        else 
        {
            _textaddCups.text = "";
        }

        SetTextColor(info.role_id == Singleton<Global>.Instance.role_id);
        // These three texts are only switched on here and never off, so outside multi-player
        // stages their visibility is whatever the prefab sets.
        if (SingletonMonoBehaviour<StageSceneManager>.Exists && SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == Client.stage_tab_type.StageTypeMulti)
        {
            _textIndex.gameObject.SetActive(true);
            _textCups.gameObject.SetActive(true);
            _textaddCups.gameObject.SetActive(true);
        }
    }

    private void SetTextColor(bool isSelf)
    {
        Color tColor;

        if (isSelf)
        {
            tColor = new Color(246f / 255f, 143f / 255f, 24f / 255f);
        }
        else
        {
            tColor = new Color(167f / 255f, 138f / 255f, 109f / 255f);
        }

        _textIndex.color = tColor;
        _textName.color = tColor;
        _textTime.color = tColor;
        _textHistory.color = tColor;
        _textCups.color = tColor;
        _textaddCups.color = tColor;
    }

    private void MultyGameSetPos()
    {
        Transform tfm = SingletonMonoBehaviour<PanelStageOver>.Instance.transform.FindChild("RankView/Center/Title");
        if (tfm == null)
        {
            return;
        }
        SetAnchordPos(_textIndex, tfm);
        SetAnchordPos(_textName, tfm);
        SetAnchordPos(_textTime, tfm);
        SetAnchordPos(_textHistory, tfm);
        SetAnchordPos(_textCups, tfm);

        tfm = null;
    }

    private void SetAnchordPos(Text text, Transform parent)
    {
        RectTransform rfm = parent.FindChild(text.name).GetComponent<RectTransform>();
        if (rfm == null)
        {
            return;
        }
        text.GetComponent<RectTransform>().anchoredPosition = rfm.anchoredPosition;
        rfm = null;
    }
}
