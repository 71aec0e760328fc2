/*
 * Plays a stamp-in animation on an Image. OnEnable builds one paused DOTween sequence that is not
 * auto-killed. Start rewinds and plays it, and on completion hands the GameObject to
 * PanelStarStageOver.AddMarkEffects. The sequence first sets alpha to 0 and scale to 10, then
 * fades alpha to 1 while scaling down to 1 over 0.3 seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ImageMarkEffect : MonoBehaviour {

    private GameObject _cacheGo;
    private Sequence _scalTween;
    private Image _star;
    private bool _inied;

    void Awake() {
        _cacheGo = gameObject;
        _star = GetComponent<Image>();
        // The mark starts ten times oversized, so it does not appear at normal size before the
        // animation runs.
        transform.localScale = new Vector3(10, 10, 10);
    }

    void OnEnable() {
        InitMarkAnim();
        _inied = true;
    }

    void Start() {
        // Unity runs OnEnable before Start on an enabled object, so the sequence exists here.
        if (_inied) {
            _scalTween.Rewind();
            _scalTween.PlayForward();
            _scalTween.OnComplete(ReturnPlay);
        }
    }

    private void InitMarkAnim() {
        if (_scalTween == null) {
            _scalTween = DOTween.Sequence();
            _scalTween.AppendCallback(() => {
                var color = _star.color;
                color.a = 0f;
                _star.color = color;
                transform.localScale = new Vector3(10, 10, 10);
            });

            float t = 0.3f;
            _scalTween.Append(DOTween.ToAlpha(() => _star.color, color => _star.color = color, 1f, t));
            _scalTween.Join(transform.DOScale(1f, t));

            // Keeping the sequence alive after it completes lets Rewind replay it; OnClean kills
            // it explicitly.
            _scalTween.SetAutoKill(false);
            _scalTween.Pause();
        }
    }

    void OnDestroy() {
        OnClean();
    }

    public void OnClean() {
        if (_scalTween != null) {
            _scalTween.Kill();
            _scalTween = null;
        }
    }

    public void ReturnPlay() {
        PanelStarStageOver.Instance.AddMarkEffects(_cacheGo);
    }
}
