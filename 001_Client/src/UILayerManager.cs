/*
 * Shows one named panel at a time under PanelLayer and remembers the previous one for OnReturn.
 * Panel GameObjects are cached by name in a static dictionary. On the first open of a known name,
 * a prefab is loaded asynchronously, placed under PanelLayer with Util.AddChild, given its
 * controller component and cached; later opens only toggle it active. Panel_MainUI is never cached
 * and is shown through ShowPanelMainUi instead. The loading panel lives on LoadingLayer and stays
 * outside the current and previous panel tracking.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILayerManager : SingletonMonoBehaviour<UILayerManager> {
    /// <summary>
    /// Static, so cached panels are shared by every instance of this manager.
    /// </summary>
    private static Dictionary<string, GameObject> _dicPanelGo = new Dictionary<string, GameObject>();
    public GameObject GameUIBg;
    public GameObject PanelLayer;
    public GameObject LoadingLayer;

    private string _lastPanelName;
    private string _curPanelName;

    protected override void InitComponent() {
        PanelLayer = transform.Find("PanelLayer").gameObject;
        // LoadingLayer is a sibling of this object, found through its parent.
        LoadingLayer = transform.parent.Find("LoadingLayer").gameObject;
    }

    // Use this for initialization
    void Start() {
        if (Singleton<Global>.Instance.IsDebugEnter) {
        }
    }

    // Update is called once per frame
    void Update() {

    }

    public string GetCurPanelName() {
        return _curPanelName;
    }

    /// <summary>
    /// Each part is toggled only if it exists.
    /// </summary>
    public void ShowPanelMainUi(bool bol) {
        if(GameUIBg != null) {
            GameUIBg.SetActive(bol);
        }
        if (PanelMainUI.Exists) {
            PanelMainUI.Instance.gameObject.SetActive(bol);
        }

    }

    /// <summary>
    /// Clears the current name even when panelName is not the current panel or has not been created
    /// yet. _lastPanelName is left as is.
    /// </summary>
    public void ClosePanel(string panelName) {
        if (_dicPanelGo.ContainsKey(panelName)) {
            _dicPanelGo[panelName].SetActive(false);
        }
        _curPanelName = null;
    }

    /// <summary>
    /// Example: with A shown, OpenPanel("B") hides A and sets last to A and current to B. With
    /// canReturn false, last is cleared, so OnReturn goes to Panel_MainUI. Because Panel_MainUI is
    /// never cached, opening another panel does not hide it.
    /// </summary>
    public void OpenPanel(string panelName, bool canReturn = true) {
        // Reopening the current panel changes nothing, including the remembered previous panel.
        if (_curPanelName == panelName) {
            return;
        }
        if (!string.IsNullOrEmpty(_curPanelName)) {
            _lastPanelName = _curPanelName;
            if (_dicPanelGo.ContainsKey(_curPanelName)) {
                _dicPanelGo[_curPanelName].SetActive(false);
            }
        }
        _curPanelName = panelName;
        if (!canReturn) {
            _lastPanelName = null;
        }
        if (_dicPanelGo.ContainsKey(panelName)) {
            _dicPanelGo[panelName].SetActive(true);
        }
        else {
            // An unlisted name still becomes the current panel, but nothing is shown.
            switch (panelName) {
                case "Panel_MainUI":
                    ShowPanelMainUi(true);
                    break;
                case "Panel_StageOver":
                    // The check inside the callback stops a second copy when the same panel was
                    // requested again before the first load finished.
                    ResourceManager.Instance.LoadAsset("Prefab/UI/Stage/Panel_StageOver", o => {
                        if (_dicPanelGo.ContainsKey("Panel_StageOver")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelStageOver>();
                        _dicPanelGo.Add("Panel_StageOver", panel);
                    }, false, false);
                    break;
                case "Panel_StarStageOver":
                    ResourceManager.Instance.LoadAsset("Prefab/UI/Stage/Panel_StarStageOver", o => {
                        if (_dicPanelGo.ContainsKey("Panel_StarStageOver")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelStarStageOver>();
                        _dicPanelGo.Add("Panel_StarStageOver", panel);
                    }, false, false);
                    break;
                case "Panel_SelectStage":
                    ResourceManager.Instance.LoadAsset("Prefab/UI/Stage/Panel_SelectStage", o => {
                        if (_dicPanelGo.ContainsKey("Panel_SelectStage")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelSelectStage>();
                        _dicPanelGo.Add("Panel_SelectStage", panel);
                    }, false, false);
                    break;
                case "Panel_RoleCenter":
                    ResourceManager.Instance.LoadAsset("Prefab/UI/PanelRole/PanelRoleCenter", o => {
                        if (_dicPanelGo.ContainsKey("Panel_RoleCenter")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelRoleCenter>();
                        _dicPanelGo.Add("Panel_RoleCenter", panel);
                    }, false, false);
                    break;
                case "Panel_SingleMatch":
                    ResourceManager.Instance.LoadAsset("Prefab/UI/SingleMatch/Panel_SingleMatch", o => {
                        if (_dicPanelGo.ContainsKey("Panel_SingleMatch")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelSingleMatch>();
                        _dicPanelGo.Add("Panel_SingleMatch", panel);
                    }, false, false);
                    break;
                case "Panel_Stage":
                    ResourceManager.Instance.LoadAsset("Prefab/UI/Stage/Panel_Stage", o => {
                        if (_dicPanelGo.ContainsKey("Panel_Stage")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelStage>();
                        _dicPanelGo.Add("Panel_Stage", panel);
                    }, false, false);
                    break;
                case "Panel_StageInfo":
                    ResourceManager.Instance.LoadAsset("Prefab/UI/Stage/Panel_StageInfo", o => {
                        if (_dicPanelGo.ContainsKey("Panel_StageInfo")) {
                            return;
                        }
                        var p = o as GameObject;
                        var panel = Util.AddChild(PanelLayer, p, true);
                        panel.AddComponent<PanelStageInfo>();
                        _dicPanelGo.Add("Panel_StageInfo", panel);
                    }, false, false);
                    break;
            }
        }
    }

    /// <summary>
    /// OpenPanel runs with canReturn true, so the panel being left becomes the previous one.
    /// Returning from B to A sets last to B, so repeated returns alternate between the two panels.
    /// </summary>
    public void OnReturn() {
        if (string.IsNullOrEmpty(_lastPanelName)) {
            OpenPanel("Panel_MainUI");
        } else {
            OpenPanel(_lastPanelName);
        }
    }

    /// <summary>
    /// Shows the cached loading panel, or loads and caches it under LoadingLayer on first use.
    /// </summary>
    public void ShowLoadingPanel() {
        if (_dicPanelGo.ContainsKey("Panel_Loading")) {
            _dicPanelGo["Panel_Loading"].SetActive(true);
        }
        else {
            ResourceManager.Instance.LoadAsset("Prefab/UI/Loading/Panel_Loading", o => {
                if (_dicPanelGo.ContainsKey("Panel_Loading")) {
                    return;
                }
                var p = o as GameObject;
                var panel = Util.AddChild(LoadingLayer, p, true);
                panel.AddComponent<PanelLoading>();
                _dicPanelGo.Add("Panel_Loading", panel);
            }, false, false);
        }
    }

    /// <summary>
    /// If called before the load callback has run, there is nothing to hide yet.
    /// </summary>
    public void CloseLoadingPanel() {
        if (_dicPanelGo.ContainsKey("Panel_Loading")) {
            _dicPanelGo["Panel_Loading"].SetActive(false);
        }
    }
}
