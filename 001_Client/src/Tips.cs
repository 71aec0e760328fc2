/*
 * Animates one floating tip. Half a second after Start or after a re-enable, a DOTween sequence
 * fades the background and text to alpha 0.1 while moving the tip to local (0, 200, 0) over 1.5 s.
 * When the sequence completes, it deactivates the tip and hands it back to TipManager. The
 * sequence is built once and then rewound for each replay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tips : MonoBehaviour
{
    private const float _tweenTime = 1.5f;
	private const float Frozentime = 0.5f;
    GameObject _cacheGo;
    Transform _cacheTfm;
    Sequence _tipAnimSequence;
    private Image _tipGoBg;
    private Text _tipGoTxt;

    /// <summary>
    /// Stays true until the first run completes; while it is true, OnEnable schedules no replay,
    /// which leaves the first run to StartTween.
    /// </summary>
    bool _onStart = true;
    Vector3 _startPos = new Vector3();

    void Awake()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
    }
    void Start()
    {
        _onStart = true;
		TimerManager.Instance.SetTimeOut(StartTween, Frozentime);
    }

    void StartTween()
    {
        // Building only once keeps the sequence reusable; OnClean sets it to null, so a later call
        // would rebuild it.
        if (_tipAnimSequence == null)
        {
            if (_tipGoBg == null)
            {
                _tipGoBg = _cacheTfm.Find("Image").GetComponent<Image>();
                _tipGoTxt = _cacheTfm.Find("Text").GetComponent<Text>();
            }
            _tipAnimSequence = DOTween.Sequence();
            _tipAnimSequence.AppendCallback(() =>
                                            {
                Color tempColor = _tipGoBg.color;
                tempColor.a = 1f;
                _tipGoBg.color = tempColor;
                tempColor = _tipGoTxt.color;
                _tipGoTxt.color = tempColor;
            });
            // The two fades and the move are joined, so all three run in parallel for 1.5 s.
            _tipAnimSequence.Append(DOTween.ToAlpha(() => _tipGoBg.color, color => _tipGoBg.color = color, 0.1f,
                                                     _tweenTime));
            _tipAnimSequence.Join(DOTween.ToAlpha(() => _tipGoTxt.color, color => _tipGoTxt.color = color,
                                                              0.1f, _tweenTime));
            _tipAnimSequence.Join(_cacheTfm.DOLocalMove(new Vector3(0, 200, 0), _tweenTime));
            _tipAnimSequence.OnComplete(OnComplete);
            // Without this, completion would kill the sequence and leave Rewind and Play in RePlay
            // with nothing to act on.
            _tipAnimSequence.SetAutoKill(false);
        }
    }

    /// <summary>
    /// Deactivating the object stops it before it is recycled (the manager keeps its immediate tip
    /// out of the idle list); the manager check avoids recreating TipManager during teardown.
    /// </summary>
    void OnComplete()
    {
        _onStart = false;
        _cacheGo.SetActive(false);
        if(TipManager.Active)
        {
            TipManager.Instance.RecycalTipsGo(_cacheGo);
        }
    }

    void OnEnable()
    {
        _cacheTfm.localPosition = _startPos;
        if (!_onStart && _tipAnimSequence != null)
        {
			TimerManager.Instance.SetTimeOut(RePlay, Frozentime);
        }
    }

    /// <summary>
    /// Removing the pending RePlay first keeps at most one replay scheduled when a tip is reshown
    /// repeatedly. The immediate Rewind resets the tip's look during the half-second wait.
    /// </summary>
    public void ReShowTip()
    {
        _cacheTfm.localPosition = _startPos;
        _tipAnimSequence.Rewind(true);
		TimerManager.Instance.RemoveAction(RePlay);
		TimerManager.Instance.SetTimeOut(RePlay, Frozentime);
    }

    public void RePlay()
    {
        _cacheTfm.localPosition = _startPos;
        _tipAnimSequence.Rewind(true);
        _tipAnimSequence.Play();
    }
    /// <summary>
    /// Removes the timer callbacks so a pending StartTween or RePlay cannot fire on the destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {         
		if(TimerManager.Exists)
		{
			TimerManager.Instance.RemoveAction(StartTween);
            TimerManager.Instance.RemoveAction(RePlay);
		}
		OnClean();
	}

    public void OnClean()
    {
        if (_tipAnimSequence != null)
        {
			_tipAnimSequence.Kill();
			_tipAnimSequence=null;
        }
    }
}
