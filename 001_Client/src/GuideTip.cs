/*
 * Overlay that presents one UI guide step at a time: a text tip, a background mask, side images
 * and, optionally, a real UI element borrowed from the UI layer. DoGuide lays out a step from its
 * ConfigGuide. The step then waits for a click on the borrowed element, or on the mask when there
 * is none. ClickHandler then returns the element and asks GuideManager for the next step on a
 * later frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GuideTip : SingletonMonoBehaviour<GuideTip>
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;

    private GameObject _mask;
    private Image _bgImg;

    private Transform _centerTfm;
    private GameObject _tipGo;
    private GameObject _leftImage;
    private GameObject _rightImage;
    private Text _text;

    private GameObject _targetGo;
    private Transform _targetParent;

    private bool _isActive = true;
    void Start()
    {
        InitEvents();
    }

    private void OnEnable()
    {
        _isActive = true;
    }

    void Update()
    {
    }

    /// <summary>
    /// These child paths must exist in the prefab; a missing GuideTxt, Text, mask or image node
    /// throws NullReferenceException here.
    /// </summary>
    protected override void InitComponent()
    {
        _cacheGo = this.gameObject;
        _cacheTfm = this.transform;
        _centerTfm = _cacheTfm.Find("Center");
        _tipGo = _cacheTfm.Find("Center/GuideTxt").gameObject;
        _text = _cacheTfm.Find("Center/GuideTxt/Text").GetComponent<Text>();

        _mask = _cacheTfm.Find("mask").gameObject;
        _bgImg = _mask.GetComponent<Image>();

        _leftImage = _cacheTfm.Find("BottomLeft/LeftImage").gameObject;
        _rightImage = _cacheTfm.Find("BottomRight/RightImage").gameObject;

    }

    private void InitEvents()
    {
        UIEventListener.Get(_mask).onClick = OnMaskClick;
    }

    public void Show()
    {
        _cacheGo.SetActive(true);
    }

    public void Hide()
    {
        ReSetTarget();
        _cacheGo.SetActive(false);
    }

    public void DoGuide(ConfigGuide cfg)
    {
        #region tips

        if (string.IsNullOrEmpty(cfg.Tip))
        {
            _tipGo.SetActive(false);
            _text.text = string.Empty;
        }
        else
        {
            _tipGo.SetActive(true);
            string str = cfg.Tip;
            // "@@" marks a line break, so "Line one@@Line two" is shown on two lines.
            str = str.Replace("@@", "\r\n");
            _text.text = str;

            Vector3 v3=_tipGo.transform.localPosition;
            if (string.IsNullOrEmpty(cfg.TargetPath))
            {
                v3 = Vector3.zero;
            }
            else
            {
                // TargetPath is handled only inside this tip branch, so a step without tip text
                // borrows no element.
                v3 = MoveTargetToGuid(cfg.TargetPath);
            }
            // The tip is then placed by the configured offsets alone, measured from its parent's
            // origin.
            v3 = Vector3.zero;
            v3.x += cfg.TipOffsetX;
            v3.y += cfg.TipOffsetY;
            _tipGo.transform.localPosition = v3;
            var bgColor = _bgImg.color;
            // BgAlpha sets the mask's alpha, and only for steps that have tip text.
            bgColor.a = cfg.BgAlpha;
            _bgImg.color = bgColor;
        }

        #endregion

        #region images

        // 0 hides both images, 1 shows the left one and 2 the right one; any other value leaves
        // them as the previous step set them.
        switch (cfg.ImgPos)
        {
            case 0:
                _leftImage.SetActive(false);
                _rightImage.SetActive(false);
                break;
            case 1:
                _leftImage.SetActive(true);
                _rightImage.SetActive(false);
                break;
            case 2:
                _leftImage.SetActive(false);
                _rightImage.SetActive(true);
                break;
        }

        #endregion
    }

    private Vector3 MoveTargetToGuid(string path)
    {
        // The path is relative to the UILayerManager transform; when nothing is found, the target
        // fields are left unchanged and zero is returned.
        Transform tfm=UILayerManager.Instance.transform.Find(path);
        if (tfm == null)
        {
            return Vector3.zero;
        }
       
        _targetGo = tfm.gameObject;
        // The original parent is kept so that ReSetTarget or ClickHandler can put the element
        // back.
        _targetParent = _targetGo.transform.parent;
        _targetGo.transform.SetParent(_centerTfm);
        Button btn=_targetGo.GetComponent<Button>();
        // A Button gets the listener through onClick; a UIEventListener is used only when there is
        // no Button, which matches the removal order in ClickHandler.
        if (btn != null)
        {
            _targetGo.GetComponent<Button>().onClick.AddListener(ClickHandler);

        }
        else
        {
            UIEventListener li=_targetGo.GetComponent<UIEventListener>();
            if (li != null)
            {
                li.onClick +=OnUiEventClick;
            }
        }
        return _targetGo.transform.localPosition;
    }

    private void OnUiEventClick(GameObject go)
    {
        ClickHandler();
    }

    private void ClickHandler()
    {
        // Removing the listener mirrors MoveTargetToGuid, so reusing the same element in a later
        // step does not stack handlers.
        if (_targetGo != null)
        {
            Button btn = _targetGo.GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.RemoveListener(ClickHandler);
            }
            else
            {
                UIEventListener li = _targetGo.GetComponent<UIEventListener>();
                if (li != null)
                {
                    li.onClick -= OnUiEventClick;
                }
            }

            // An element that had no original parent is destroyed instead of being restored.
            if (_targetParent == null)
            {
                Destroy(_targetGo);
            }
            else
            {
                ReSetTarget();
            }

            _targetGo = null;
        }

        // Also runs when no target was set, which is the path a mask click takes.
        StartCoroutine(DelayDoNext());
    }

    IEnumerator DelayDoNext()
    {
        yield return 3;
        SingletonMonoBehaviour<GuideManager>.Instance.DoUiGuideStep();
    }

    public void OnMaskClick(GameObject go)
    {
        // While a target is borrowed, clicks on the mask are ignored, so only the target can
        // advance the guide.
        if (_targetGo == null)
        {
            ClickHandler();
        }
    }

    private void ReSetTarget()
    {
        if (_targetGo != null)
        {
            _targetGo.transform.SetParent(_targetParent);
        }
    }

    private void Disable()
    {
        _isActive = false;
    }
}
