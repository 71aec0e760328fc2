/*
 * Switches the login scene between full-screen panels and shows one at a time under this object.
 * OpenPanel hides the current panel and remembers it as the previous one. It then either
 * reactivates a cached instance or loads the panel's prefab asynchronously, adds it as a child,
 * attaches its script and caches it by name. Start picks the first panel from MainControl's
 * FirstLogin flag. In Update, Escape asks the platform to exit when the login panel is showing;
 * otherwise it steps back through OnReturn, which reopens the remembered panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginUIControler : SingletonMonoBehaviour<LoginUIControler>
{
    public const string PanelLoginLoading = "PanelLoginLoading";
    public const string PanelLogin = "PanelLogin";
    public const string PanelCreateRole = "PanelCreateRole";
    public const string PanelSelectRole = "PanelSelectRole";
    public const string PanelServerList = "PanelServerList";

    private Transform _transform;
    private GameObject _go;

    /// <summary>
    /// Panel instances by panel name. An entry is added only when its load finishes, so a panel
    /// that is still loading has no entry yet.
    /// </summary>
    private Dictionary<string, GameObject> _dicPanelGo = new Dictionary<string, GameObject>();

    private string _curPanelName;
    private string _lastPanelName;

    protected override void Awake()
    {
        base.Awake();
        if (_transform == null)
        {
            _transform = transform;
        }
        if (_go == null)
        {
            _go = gameObject;
        }
    }

    void Start()
    {
        // FirstLogin is cleared here, so the loading panel appears only the first time this runs,
        // and later starts go straight to the login panel.
        if (MainControl.Instance.FirstLogin)
        {
            MainControl.Instance.FirstLogin = false;
            OpenPanel(PanelLoginLoading);
        }
        else
        {
            OpenPanel(PanelLogin);
        }
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.WindowsWebPlayer
                || Application.platform == RuntimePlatform.WindowsEditor)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The login panel has nothing to go back to, so Escape brings up the platform exit
                // dialog instead.
                if (_curPanelName == PanelLogin)
                {
                    Singleton<PlatformPlugin>.Instance.ExitDialog();
                }
                else
                {
                    OnReturn();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // 回车按钮
            }
        }
    }

    public void OpenPanel(string uiName)
    {
        // Reopening the current panel does nothing, which also keeps _lastPanelName from being
        // overwritten with the same name.
        if (_curPanelName == uiName) return;

        if (!string.IsNullOrEmpty(_curPanelName))
        {
            _lastPanelName = _curPanelName;

            if (_dicPanelGo.ContainsKey(_curPanelName))
            {
                _dicPanelGo[_curPanelName].SetActive(false);
            }
        }

        _curPanelName = uiName;

        // A cached panel is just reactivated, and its script and state carry over from the earlier
        // visit.
        if (_dicPanelGo.ContainsKey(uiName))
        {
            _dicPanelGo[uiName].SetActive(true);
            return;
        }

        switch (uiName)
        {
            case PanelLoginLoading:
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("FirstRes/Panel_Start", delegate(UnityEngine.Object o)
                {
                    // Leaving a panel and returning before its first load completes starts a
                    // second load of the same panel. This check makes that second callback return
                    // instead of adding a duplicate key, which would throw.
                    if (_dicPanelGo.ContainsKey(PanelLoginLoading)) return;

                    GameObject gui = o as GameObject;
                    GameObject curGui = Util.AddChild(_go, gui);
                    curGui.AddComponent<PanelLoginLoading>();
                    _dicPanelGo.Add(PanelLoginLoading, curGui);
                });
                break;

            case PanelLogin:
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Login/PanelLogin", delegate(UnityEngine.Object o)
                {
                    if (_dicPanelGo.ContainsKey(PanelLogin)) return;

                    GameObject gui = o as GameObject;
                    GameObject curGui = Util.AddChild(_go, gui);

                    curGui.AddComponent<PanelLogin>();
                    _dicPanelGo.Add(PanelLogin, curGui);
                });
                break;

            case PanelCreateRole:
                SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/Login/PanelCreateRole", delegate(UnityEngine.Object o)
                {
                    if (_dicPanelGo.ContainsKey(PanelCreateRole)) return;

                    GameObject gui = o as GameObject;
                    GameObject curGui = Util.AddChild(_go, gui);
                    curGui.AddComponent<PanelCreateRole>();
                    _dicPanelGo.Add(PanelCreateRole, curGui);
                });
                break;
        }

    }

    public void OnReturn()
    {
        // Only one step of history is kept. After Login then CreateRole, OnReturn opens Login and
        // records CreateRole as the last panel, so a second OnReturn goes back to CreateRole.
        if (string.IsNullOrEmpty(_lastPanelName)) return;

        OpenPanel(_lastPanelName);
    }
}
