/*
 * Fills one ranking row from a p_rank_role_info with rank, name, today's time and best time. It
 * alternates row backgrounds and gives the local player's row its own text color. Child objects
 * are looked up by name in Awake. A SetData call that arrives before that lookup is saved and
 * replayed from Start. In a multi-player stage, each text is moved to the anchored position of the
 * same-named title under the stage-over panel, so columns sit under their headers.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItemRender : MonoBehaviour
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;

    private GameObject _bgGo;
    private Text _textIndex;
    private Text _textName;
    private Text _textTime;
    private Text _textHistory;

    private int _index;
    private Client.p_rank_role_info _info;
    /// <summary>
    /// Set when SetData had to wait for InitComponent; Start then calls SetData again with the
    /// saved _index and _info.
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
    }

    void Update() 
    {
    }

    public void SetData(int index, Client.p_rank_role_info info) 
    {
        _index = index;
        _info = info;

        // _bgGo is still null only before InitComponent has run, so the data is kept for Start
        // instead of being written to Text references that are not found yet.
        if (_bgGo == null)
        {
            _toSetData = true;
            return;
        }
        _toSetData = false;

        // Even rows show the background and odd rows hide it, so index 0 is striped and index 1 is
        // plain.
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
        // Times are integer thousandths scaled by 0.001 before formatting, so 65432 becomes
        // 65.432. A zero today_time shows the "not finished" text, and a zero best_time shows
        // "none".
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

        SetTextColor(info.role_id == Singleton<Global>.Instance.role_id);
        if (SingletonMonoBehaviour<StageSceneManager>.Exists && SingletonMonoBehaviour<StageSceneManager>.Instance.StageType == Client.stage_tab_type.StageTypeMulti)
        {
            MultyGameSetPos();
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
    }

    private void MultyGameSetPos()
    {
        Transform tfm = SingletonMonoBehaviour<PanelStageOver>.Instance.transform.FindChild("RankView/Titles");
        if (tfm == null)
        {
            return;
        }
        SetAnchordPos(_textIndex, tfm);
        SetAnchordPos(_textName, tfm);
        SetAnchordPos(_textTime, tfm);
        SetAnchordPos(_textHistory, tfm);

        tfm = null;
    }

    private void SetAnchordPos(Text text, Transform parent)
    {
        // Each Text is matched to a title child with the same GameObject name, so row and title
        // object names must agree.
        RectTransform rfm = parent.FindChild(text.name).GetComponent<RectTransform>();
        if (rfm == null)
        {
            return;
        }
        text.GetComponent<RectTransform>().anchoredPosition = rfm.anchoredPosition;
        rfm = null;
    }
}
