/*
 * Runs a matchmaking room panel with five role slots, filled in order from
 * SingleMatchDataManager.Instance.RoomRolesInfo. Each time the panel is enabled it counts down
 * from 10 seconds through a TimerManager interval. Other code updates the slots through AddRole,
 * DelRole, RoleReady, SetRoles, CleanRoles and ClosePanel as room members arrive, leave or get
 * ready. Pressing start, or the countdown reaching zero when IsFirstMatch is set, either loads the
 * guide stage locally or calls SingleMatchModel.TosRoomReady. OnEnable and InitEvents use the
 * cached buttons and texts, so they rely on InitComponent having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Client;

public class PanelSingleMatch : SingletonMonoBehaviour<PanelSingleMatch>
{
    private GameObject _cacheGo;
    private Transform _cacheTfm;
	
	private GameObject _btnReturn;

    private Text _LabMatching;
    private Text _myLev;
    private Text _myName;

    private Text _countTime;
    private Image _selfBody;

    /// <summary>
    /// Slots in Role1..Role5 order; slot n shows RoomRolesInfo[n], and a slot with null data counts
    /// as empty for AddRole, DelRole and RoleReady.
    /// </summary>
    List<SingleMatchRoleInfo> _roleInfos = new List<SingleMatchRoleInfo>();

    private GameObject btn1;
    private GameObject btn2;
    private GameObject btn3;
    private GameObject btn4;
    private GameObject btn5;

    private GameObject _btnStart;
    private GameObject _labTime;
    private GameObject _selfMask;
    /// <summary>
    /// Seconds left in the countdown; OnEnable resets it to 10 and each TimeCount tick subtracts
    /// one.
    /// </summary>
    private int _time;

    private void Start()
    {
        InitEvents();
    }

    /// <summary>
    /// Every child is found by its hierarchy path, so renaming a child in the prefab makes Find
    /// return null and the following GetComponent or gameObject access throw. Each of the five role
    /// objects gets a new SingleMatchRoleInfo component here.
    /// </summary>
    protected override void InitComponent()
    {
        _cacheGo = this.gameObject;
        _cacheTfm = this.transform;

        _LabMatching = _cacheTfm.Find("LabTime").GetComponent<Text>();
        _myLev = _cacheTfm.Find("Roles/RoleSelf/LabRoleLev").GetComponent<Text>();
        _myName = _cacheTfm.Find("Roles/RoleSelf/LabRoleName").GetComponent<Text>();

        _selfBody = _cacheTfm.Find("Roles/RoleSelf/RoleBody").GetComponent<Image>();
        // The body image is set through a callback, and OnImgSet makes it visible when that
        // callback fires.
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.SetImgSource(_selfBody, "Login", RoleDataManager.Instance.GetRoleBodyName(Global.Instance.hero.hero_type), OnImgSet);
       
        SingleMatchRoleInfo role1 = _cacheTfm.Find("Roles/Role1").gameObject.AddComponent<SingleMatchRoleInfo>();
        SingleMatchRoleInfo role2 = _cacheTfm.Find("Roles/Role2").gameObject.AddComponent<SingleMatchRoleInfo>();
        SingleMatchRoleInfo role3 = _cacheTfm.Find("Roles/Role3").gameObject.AddComponent<SingleMatchRoleInfo>();
        SingleMatchRoleInfo role4 = _cacheTfm.Find("Roles/Role4").gameObject.AddComponent<SingleMatchRoleInfo>();
        SingleMatchRoleInfo role5 = _cacheTfm.Find("Roles/Role5").gameObject.AddComponent<SingleMatchRoleInfo>();

        _roleInfos.Add(role1);
        _roleInfos.Add(role2);
        _roleInfos.Add(role3);
        _roleInfos.Add(role4);
        _roleInfos.Add(role5);

        btn1 = _cacheTfm.Find("Btns/Button1").gameObject;
        btn2 = _cacheTfm.Find("Btns/Button2").gameObject;
        btn3 = _cacheTfm.Find("Btns/Button3").gameObject;
        btn4 = _cacheTfm.Find("Btns/Button4").gameObject;
        btn5 = _cacheTfm.Find("Btns/Button5").gameObject;
        _btnReturn = _cacheTfm.Find("BtnReturn").gameObject;
        _selfMask = _cacheTfm.Find("Roles/RoleSelf/GrayImage").gameObject;
        _labTime = _cacheTfm.Find("TimeLab").gameObject;

        _countTime = _cacheTfm.Find("TimeTxt").GetComponent<Text>();
        _btnStart = transform.Find("BtnStart").gameObject;
       _LabMatching.gameObject.SetActive(true);

        // OnEnable writes this text again, so the score stays current when the panel is shown
        // after a change.
        _myLev.text = "杯数：" + Global.Instance.hero.score;
		_myName.text = Global.Instance.role_base.role_name;       
    }

    private void OnImgSet(UnityEngine.Object obj)
    {
        _selfBody.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each onClick assignment replaces any handler set earlier on the same object rather than
    /// adding another one.
    /// </summary>
    private void InitEvents()
    {
        UIEventListener.Get(btn1).onClick = OnBtnClick;
        UIEventListener.Get(btn2).onClick = OnBtnClick;
        UIEventListener.Get(btn3).onClick = OnBtnClick;
        UIEventListener.Get(btn4).onClick = OnBtnClick;
        UIEventListener.Get(btn5).onClick = OnBtnClick;
        UIEventListener.Get(_btnReturn).onClick = OnBtnBackClick;
        UIEventListener.Get(_btnStart).onClick = OnBtnStart;
    }
    /// <summary>
    /// Each time the panel is shown, this re-enables start, restores the countdown to 10, hides the
    /// main UI, refills the slots and starts TimeCount every second. OnSetRoleReady must come after
    /// SetRoles, because SetRoles calls SetReady(true) on every slot and would undo the per-role
    /// SetReady(false) that RoleReady applies.
    /// </summary>
    private void OnEnable()
    {
        _btnStart.GetComponent<Button>().interactable = true;
        _countTime.gameObject.SetActive(true);
        _labTime.SetActive(true);
        _time = 10;
        _countTime.text = _time.ToString();

        if (_myLev != null)
        {
            _myLev.text = "杯数：" + Global.Instance.hero.score;
        }
        SingletonMonoBehaviour<UILayerManager>.Instance.ShowPanelMainUi(false);
        if (_roleInfos.Count > 0)
        {
            SetRoles();
        }
        _btnStart.GetComponent<Button>().enabled = true;
        SingletonMonoBehaviour<TimerManager>.Instance.SetInterval(TimeCount, 1);

        OnSetRoleReady();
    }

    private void OnDisable()
    {
        if (SingletonMonoBehaviour<TimerManager>.Exists)
            SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(TimeCount);
    }

    /// <summary>
    /// Called once per second. Starting from 10, the tenth tick brings _time to 0 and hides the
    /// countdown. If IsFirstMatch is set, it then starts the guide stage through OnBtnStart. The
    /// timer is removed in either case, so after that the player must press start.
    /// </summary>
    private void TimeCount()
    {
        _time--;
        _countTime.text = _time.ToString();
        if (_time < 1)
        {
            _countTime.gameObject.SetActive(false);
            _labTime.SetActive(false);
            if (SingleMatchDataManager.Instance.IsFirstMatch)
            {
                OnBtnStart(null);
            }
            SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(TimeCount);
        }
    }

    private void Update()
    {
       
    }
    private void OnBtnClick(GameObject go)
    {
        switch(go.name)
        {
            case "Button1":
                break;
        }
    }

    private void OnBtnBackClick(GameObject go)
    {
        SingletonMonoBehaviour<SingleMatchModel>.Instance.TosRoomLeave();
    }

    /// <summary>
    /// The start button is made non-interactable before anything else. For a first match, the guide
    /// stage is loaded with FirstMatchPlayers. If LoadGameScene returns false, a red tip is shown
    /// and the loading panel is closed. Otherwise the ready request goes through SingleMatchModel.
    /// The countdown is stopped on both paths.
    /// </summary>
    private void OnBtnStart(GameObject go)
    {
        _btnStart.GetComponent<Button>().interactable = false;
        if (SingleMatchDataManager.Instance.IsFirstMatch)
        {
            SingletonMonoBehaviour<StageSceneManager>.Instance.StageType = (int)StageEnum.Guide;
            SingletonMonoBehaviour<StageSceneManager>.Instance.SetSinglePlayer(SingleMatchDataManager.Instance.FirstMatchPlayers);
            bool res = SingletonMonoBehaviour<StageSceneManager>.Instance.LoadGameScene(SingleMatchDataManager.Instance.FirstMatchStageId.ToString(), SingleMatchDataManager.Instance.FirstMatchPlayers.Length);
            if (!res)
            {
                SingletonMonoBehaviour<TipManager>.Instance.ShowTip("无法开启指引关卡", ColorEnum.Red, false);
                SingletonMonoBehaviour<UILayerManager>.Instance.CloseLoadingPanel();
            }
        }
        else
        {
            SingletonMonoBehaviour<SingleMatchModel>.Instance.TosRoomReady();
        }
        SingletonMonoBehaviour<TimerManager>.Instance.RemoveAction(TimeCount);
    }

    /// <summary>
    /// With 3 room roles, slots 0 to 2 get their data and slots 3 and 4 are cleared with null.
    /// Every slot then gets SetReady(true) and _selfMask is shown; RoleReady undoes this state one
    /// role at a time.
    /// </summary>
    public void SetRoles()
    {
        int maxCellCount = _roleInfos.Count;
        if (maxCellCount < 1)
        {
            return;
        }
        int cou = SingleMatchDataManager.Instance.RoomRolesInfo.Count;
        for (int n = 0; n < maxCellCount; n++)
        {
            if (n < cou)
            {
                _roleInfos[n].SetData(SingleMatchDataManager.Instance.RoomRolesInfo[n]);
            }
            else
            {
                _roleInfos[n].SetData(null);
            }
            _roleInfos[n].SetReady(true);
        }
        _selfMask.SetActive(true);
    }

    /// <summary>
    /// The role goes into the first slot whose data is null. If all five are filled, it is not
    /// shown. Ids are not compared, so adding the same role twice fills two slots.
    /// </summary>
    public void AddRole(p_room_role_info roleInfo)
    {
        for (int n = _roleInfos.Count, i = 0; i < n; i++)
        {
            p_room_role_info temp = _roleInfos[i].GetData();
            if (temp == null)
            {
                _roleInfos[i].SetData(roleInfo);
                break;
            }
        }
    }

    /// <summary>
    /// Only the first slot whose role_id matches is cleared; an id with no match changes nothing.
    /// </summary>
    public void DelRole(long roleId)
    {
        for (int n = _roleInfos.Count, i = 0; i < n; i++)
        {
            p_room_role_info temp = _roleInfos[i].GetData();
            if (temp != null && temp.role_id == roleId)
            {
                _roleInfos[i].SetData(null);
                break;
            }
        }
    }

    /// <summary>
    /// Each ready id held in StageDatamanager is applied, then the list is cleared, so each id
    /// takes effect once.
    /// </summary>
    private void OnSetRoleReady()
    {
        int maxCellCount = StageDatamanager.Instance.ReadyRoles.Count;
        if (maxCellCount > 0)
        {
            for (int n = 0; n < maxCellCount; n++)
            {
                RoleReady(StageDatamanager.Instance.ReadyRoles[n]);
            }
            StageDatamanager.Instance.ReadyRoles.Clear();
        }
    }

    /// <summary>
    /// The local player's readiness is shown by hiding _selfMask rather than through a slot. Any
    /// other id clears the ready mark of the first slot with that role_id.
    /// </summary>
    public void RoleReady(long roleId)
    {
        if (roleId == Global.Instance.role_id)
        {
            _selfMask.SetActive(false);
            return;
        }
        for (int n = _roleInfos.Count, i = 0; i < n; i++)
        {
            p_room_role_info temp = _roleInfos[i].GetData();
            if (temp != null && temp.role_id == roleId)
            {
                _roleInfos[i].SetReady(false);
                break;
            }
        }
    }

    /// <summary>
    /// Only slot data is cleared; ready marks and _selfMask stay as they are until the next
    /// SetRoles.
    /// </summary>
    public void CleanRoles()
    {
        for (int n = _roleInfos.Count, i = 0; i < n; i++)
        {
            _roleInfos[i].SetData(null);
        }
    }

    /// <summary>
    /// Empties the slots, returns to the previous UI layer, and shows the main UI again, reversing
    /// the ShowPanelMainUi(false) call made in OnEnable.
    /// </summary>
    public void ClosePanel()
    {
        CleanRoles();
        SingletonMonoBehaviour<UILayerManager>.Instance.OnReturn();
        SingletonMonoBehaviour<UILayerManager>.Instance.ShowPanelMainUi(true);
    }
}
