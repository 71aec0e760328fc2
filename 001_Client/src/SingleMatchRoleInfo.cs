/*
 * Shows one player slot in the match room. Given a role, it shows the body image, cup score and
 * name; given null, it shows an empty placeholder with an unknown icon. The body image is
 * requested from ResourceManager and only revealed in the OnImgSet callback. SetReady toggles a
 * gray mask over the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleMatchRoleInfo : MonoBehaviour
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;

    private GameObject _unknowIcon;
    private Image _roleBody;
    private GameObject _mask;
    private GameObject _nameBackground;

    private Text _labLev;
    private Text _labName;

    private Client.p_room_role_info _roleInfo;
    /// <summary>
    /// True while the slot holds a role. OnImgSet checks it, so an image that finishes after the
    /// slot was cleared to null stays hidden.
    /// </summary>
    private bool _isShowBody = false;

    void Awake()
    {
        _cacheGo = gameObject;
        _cacheTfm = transform;

        InitComponent();
    }

    void Start()
    {
    }

    private void InitComponent()
    {
        _labLev = _cacheTfm.Find("LabRoleLev").GetComponent<Text>();
        _labName = _cacheTfm.Find("LabRoleName").GetComponent<Text>();
        _unknowIcon = _cacheTfm.Find("UnknowIcon").gameObject;
        _mask = _cacheTfm.Find("GrayImage").gameObject;
        _roleBody = _cacheTfm.Find("RoleBody").GetComponent<Image>();
        _nameBackground = _cacheTfm.FindChild("NameBackImage").gameObject;
        // Labels start hidden, so a slot stays blank until SetData gives it a role.
        _labLev.gameObject.SetActive(false);
        _labName.gameObject.SetActive(false);
    }

    void Update()
    {
    }

    public void SetData(Client.p_room_role_info roleInfo)
    {
        _roleInfo = roleInfo;
        if (roleInfo != null)
        {
            _labLev.gameObject.SetActive(true);
            _labName.gameObject.SetActive(true);
            _isShowBody = true;
            SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_roleBody, "Login", Singleton<RoleDataManager>.Instance.GetRoleBodyName(_roleInfo.hero_id), OnImgSet);  
            _unknowIcon.SetActive(false);
            // The level label shows "Cups:" followed by roleInfo.score.
            _labLev.text = "杯数：" + roleInfo.score;
            _labName.text = roleInfo.role_name;
            _nameBackground.SetActive(true);
        }
        else 
        {
            _labLev.gameObject.SetActive(false);
            _labName.gameObject.SetActive(false);
            _roleBody.gameObject.SetActive(false);
            _isShowBody = false;
            _unknowIcon.SetActive(true);
            _labLev.text = "";
            _labName.text = "";
            _nameBackground.SetActive(false);
        }
    }

    public void SetReady(bool bol)
    {
        _mask.SetActive(bol);
    }

    void OnImgSet(Object obj)
    {
        if (_isShowBody)
        {
            _roleBody.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns null for an empty slot or one never given data.
    /// </summary>
    public Client.p_room_role_info GetData()
    {
        return _roleInfo;
    }
}
