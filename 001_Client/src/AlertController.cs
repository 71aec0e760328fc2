/*
 * Drives a modal alert box. Awake caches the title, message and button references, which it finds
 * by fixed hierarchy paths, and Start wires their clicks through UIEventListener. Callers fill the
 * box with SetData and then call Show. Every button hides the box before it invokes its stored
 * callback. A click on the mask hides the box without any callback, but only when the last SetData
 * allowed it.
 */
using UnityEngine;

using UnityEngine.UI;

public class AlertController : MonoBehaviour
{
    GameObject _cacheGo;
    Transform _cacheTfm;

    /// <summary>
    /// Both callbacks persist until the next SetData replaces them; when one is null, its button
    /// only hides the box.
    /// </summary>
    public Alert.OnCancel mOnCancel;
    public Alert.OnOK mOnOK;

    private GameObject _bg;
    private GameObject _btnOk;
    private GameObject _btnCancel;
    private GameObject _btnCenterCmd;
    private Text _titleText;
    private Text _messageText;
    private Text _cmdBtnText;
    private Text _okBtnText;
    private Text _cancelBtnText;
    private bool _isBgCanClick;

    void Awake()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;
        InitComponent();
    }

    void InitComponent()
    {
        _bg = _cacheTfm.Find("MaskImg").gameObject;
        _btnOk = _cacheTfm.Find("Buttons/BtnOK").gameObject;
        _btnCancel = _cacheTfm.Find("Buttons/BtnCancel").gameObject;
        _btnCenterCmd = _cacheTfm.Find("Buttons/BtnCenterCmd").gameObject;
        _titleText = _cacheTfm.Find("Title/titleText").GetComponent<Text>();
        _messageText = _cacheTfm.Find("Center/Message").GetComponent<Text>();

        _cmdBtnText = _cacheTfm.Find("Buttons/BtnCenterCmd/Text").GetComponent<Text>();
        _okBtnText = _cacheTfm.Find("Buttons/BtnOK/Text").GetComponent<Text>();
        _cancelBtnText = _cacheTfm.Find("Buttons/BtnCancel/Text").GetComponent<Text>();
    }

    void Start()
    {
        UIEventListener.Get(_bg).onClick = OnClickBg;
        UIEventListener.Get(_btnOk).onClick = OnBtnOk;
        UIEventListener.Get(_btnCancel).onClick = OnBtnCancel;
        UIEventListener.Get(_btnCenterCmd).onClick = OnBtnCmd;
    }

    void Update()
    {

    }
    /// <summary>
    /// Background clicks never run a callback; they close the box only while the flag from SetData
    /// is true, which is the default.
    /// </summary>
    void OnClickBg(GameObject go)
    {
        if (_isBgCanClick)
        {
            HideAlert();
        }
    }

    // The box hides before the callback runs, so a callback may show the next alert in it.
    void OnBtnOk(GameObject go)
    {
        HideAlert();
        if (mOnOK != null)
        {
            mOnOK();
        }
    }
    void OnBtnCancel(GameObject go)
    {
        HideAlert();
        if (mOnCancel != null)
        {
            mOnCancel();
        }
    }
    /// <summary>
    /// The single centre button reuses the OK callback, so a single-button alert has no cancel
    /// path.
    /// </summary>
    void OnBtnCmd(GameObject go)
    {
        HideAlert();
        if (mOnOK != null)
        {
            mOnOK();
        }
    }

    public void Show()
    {
        _cacheGo.SetActive(true);
    }
	
    void HideAlert()
    {
        _cacheGo.SetActive(false);
    }

    public void SetData(string message, string title, bool isSingle, string okStr, Alert.OnOK okFun, string cancelStr, Alert.OnCancel cancelFun, bool isBgCanClick = true,float maskAlpha=1.0f)
    {
        _titleText.text = string.IsNullOrEmpty(title)?"提示":title;
        _okBtnText.text = string.IsNullOrEmpty(okStr)? "确定":okStr; 
        // Also filled from okStr, so the centre button carries the same label as OK.
        _cmdBtnText.text= string.IsNullOrEmpty(okStr) ? "确定" : okStr;
        _cancelBtnText.text = string.IsNullOrEmpty(cancelStr) ? "取消" : cancelStr; 
        _messageText.text = message.Replace("@@","\r\n");
        mOnOK = okFun; 
        mOnCancel = cancelFun;
        _isBgCanClick = isBgCanClick;
        // Exactly one layout is visible: either the centre button alone or the OK/Cancel pair.
        if (isSingle)
        {
            _btnOk.SetActive(false);
            _btnCancel.SetActive(false);
            _btnCenterCmd.SetActive(true);
        }
        else
        {
            _btnOk.SetActive(true);
            _btnCancel.SetActive(true);
            _btnCenterCmd.SetActive(false);
        }
    }
}
