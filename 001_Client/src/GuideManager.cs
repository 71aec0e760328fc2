/*
 * Drives the two guide flows as a scene singleton. A new guide id from the server leads, after a
 * timer and an alert, into a practice stage, where named stage triggers select a ConfigStageGuide
 * whose steps advance on matching clicks. When the guide stage ends, the server is told and a
 * follow-up UI guide id is stored. UI guides then run through consecutive config ids, each step
 * either opening a panel or showing a GuideTip that calls DoUiGuideStep back after a click.
 */
using UnityEngine;
using System.Collections;

public class GuideManager : SingletonMonoBehaviour<GuideManager>
{
    /// <summary>
    /// Stage guide trigger ids for OnStageTrigger: StartGuide is config id 0, which ends any guide
    /// in progress and hides its panel, as at the start of a stage.
    /// </summary>
    public enum StageGuideTrigger
    {
        StartGuide = 0,
    }

    private PanelStageGuide _panelStageGuide;
    private bool _isGuiding = false;

    private GuideTip _guideTip;

    private ConfigGuide _curGuideCfg;
    private ConfigGuide _curStepGuide;

    private int _uiGuideIndex=0;

    private int _matchOpenStageId = 0;

    public void OnNewGuideTriger()
    {
        SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(AlertGuiderNotice, 1, true);
    }

    private void AlertGuiderNotice()
    {
        if (PanelMainUI.Active)
        {
            PanelMainUI.Instance.OnCancelMatch(null);
        }

        Alert.ShowSingleBtnAlert(Singleton<ConfigManager>.Instance.GetCommmonValue("StartGuideTip"), "确定",
            OnEnterGuideScene);
    }

    private void OnEnterGuideScene()
    {
        // NewGuideId holds the config id set by GuideModel; that config's StepValue is parsed as
        // the stage id, so a non-numeric value throws.
        ConfigGuide guide = Singleton<GuideDataManager>.Instance.GetUiGuideById(Singleton<GuideDataManager>.Instance.NewGuideId);
        if (guide!=null)
        {
            StartGuideScene(int.Parse(guide.StepValue));
        }
        
    }

    public void StartGuideScene(int stageId)
    {
        UILayerManager.Instance.ShowLoadingPanel();
        StageSceneManager.Instance.StageType = (int)RaceType.Practice;
        StageSceneManager.Instance.SetSinglePlayer(null);
        // A false result means the scene could not load, so the loading panel is closed again
        // rather than left covering the UI.
        var result = StageSceneManager.Instance.LoadGameScene(stageId.ToString(),1);
        if (!result)
        {
            TipManager.Instance.ShowTip("无法开启指引关卡", ColorEnum.Red);
            UILayerManager.Instance.CloseLoadingPanel();
        }
    }

    public void ShowStageGuideUi()
    {
        if (_panelStageGuide!=null)
        {
            _panelStageGuide.Show();
            return;
        }

        ResourceManager.Instance.LoadAsset("Prefab/UI/Guide/Panel_StageGuide", o =>
        {
            // A second load can complete after the first has already created the panel; this check
            // keeps a single instance.
            if (_panelStageGuide != null)
                return;
            GameObject go = o as GameObject;
            GameObject childGo = Util.AddChild(SingletonMonoBehaviour<GuideManager>.Instance.gameObject, go, true);
            _panelStageGuide = childGo.AddComponent<PanelStageGuide>();

            // CurGuideCfg is read only when the load completes, so the panel receives whichever
            // stage guide is current by then.
            PanelStageGuide.Instance.SetGuideData(Singleton<GuideDataManager>.Instance.CurGuideCfg);
        });
    }

    #region stage guide

    public void OnStageSceneTrigger(string trgName)
    {
        if (trgName.IndexOf("GuideTrigger") != -1)
        {
            // "GuideTrigger3" gives 3; a remainder that is not a number leaves t at 0, which
            // selects the StartGuide config.
            int t = 0;
            int.TryParse(trgName.Replace("GuideTrigger", string.Empty),out t);
            OnStageTrigger(t);
        }
    }

    public void OnStageTrigger(int trigId)
    {
        ConfigStageGuide cfg = Singleton<GuideDataManager>.Instance.GetStageGuideCfg(trigId);
        if (cfg == null)
            return;
        Singleton<GuideDataManager>.Instance.CurGuideCfg = cfg;
        // Reselecting a config always restarts it from its first step.
        cfg.StepsIndex = 0;

        // Config id 0 clears _isGuiding so OnUserInput ignores clicks, but the panel is still
        // shown and updated with that config.
        if (cfg.id == 0)
        {
            _isGuiding = false;
        }
        else
        {
            _isGuiding = true;
        }

        if (PanelStageGuide.Exists)
        {
            PanelStageGuide.Instance.Show();
            PanelStageGuide.Instance.SetGuideData(cfg);
        }
        else
        {
            ShowStageGuideUi();
        }
    }

    public void OnUserInput(int input)
    {
        if (!_isGuiding)
            return;
        if(Singleton<GuideDataManager>.Instance.CurGuideCfg.Steps==null)
            return;

        ConfigStageGuide cfg = Singleton<GuideDataManager>.Instance.CurGuideCfg;
        // Only left and right clicks are examined, and each counts only when it matches the
        // current step's InputKey; all other input is ignored.
        switch (input)
        {
            case (int)Client.EnInput.ACTCLICKLEFT:
                if (cfg.Steps[cfg.StepsIndex].InputKey == (int)Client.EnInput.ACTCLICKLEFT)
                {
                    DoStageGuideStep();
                }
                break;
            case (int)Client.EnInput.ACTCLICKRIGHT:
                if (cfg.Steps[cfg.StepsIndex].InputKey == (int)Client.EnInput.ACTCLICKRIGHT)
                {
                    DoStageGuideStep();
                }
                break;
        }
    }

    private void DoStageGuideStep()
    {
        ConfigStageGuide cfg = Singleton<GuideDataManager>.Instance.CurGuideCfg;
        cfg.StepsIndex++;
        // With Steps from "ClickLeft#ClickRight" (length 2), the first matching click moves to
        // index 1 and calls DoStep(1); the second reaches 2 and triggers config 0, which ends the
        // guide.
        if (cfg.StepsIndex >= cfg.Steps.Length)
        {
            OnStageTrigger((int)StageGuideTrigger.StartGuide);
        }
        else
        {
            if (PanelStageGuide.Active)
            {
                PanelStageGuide.Instance.DoStep(cfg.StepsIndex);
            }
        }
    }

    #endregion
    
    #region ui guide

    public void OnNewUiGuideTriger()
    {
        SingletonMonoBehaviour<TimerManager>.Instance.SetTimeOut(UiGuiderNotice, 1, true);
    }

    private void UiGuiderNotice()
    {
        // Consumes the stored id and then resets it to 0.
        OnUiTrigger(Singleton<GuideDataManager>.Instance.NewUiGuideId);
        Singleton<GuideDataManager>.Instance.NewUiGuideId = 0;
    }

    public void OnGuideStageOver(string stageId)
    {
        SingletonMonoBehaviour<GuideModel>.Instance.TosGuideFinish();
        ConfigGuide cfg = Singleton<GuideDataManager>.Instance.GetGuideByStageId(stageId);
        if (cfg != null)
        {
            int t = 0;
            // FinishValue names the UI guide to run next; an empty or non-numeric value stores 0.
            int.TryParse(cfg.FinishValue,out t);
            Singleton<GuideDataManager>.Instance.NewUiGuideId = t;
            Alert.ShowSingleBtnAlert(cfg.Tip, "进入游戏", OnGuideOk);
        }
        else
        {
            Alert.ShowSingleBtnAlert("指引操作完成", "进入游戏", OnGuideOk);
        }
    }

    private void OnGuideOk()
    {
        StageSceneManager.Instance.ReturnToMainUi(1);
    }

    public void OnUiTrigger(int id)
    {
        ConfigGuide cfg= Singleton<GuideDataManager>.Instance.GetUiGuideById(id);
        if(cfg==null)
            return;
        // The triggering config only marks the start: DoUiGuideStep increments the index, so the
        // steps are ids cfg.id+1, cfg.id+2 and so on.
        _uiGuideIndex = cfg.id;
        _curGuideCfg = cfg;
        DoUiGuideStep();
    }

    public void DoUiGuideStep()
    {
        _uiGuideIndex++;
        _curStepGuide= Singleton<GuideDataManager>.Instance.GetUiGuideById(_uiGuideIndex);
        // The chain ends at the first missing id: trigger 100 with configs 101 and 102 runs two
        // steps, then id 103 is absent and CleanUiGuide hides the tip.
        if (_curStepGuide == null)
        {
            CleanUiGuide();
            return;
        }

        // Any other StepKey does nothing and schedules no next step, so the chain stops there.
        switch (_curStepGuide.StepKey)
        {
            case "OpenPanel":
                UILayerManager.Instance.OpenPanel(_curStepGuide.StepValue, true);
                StartCoroutine(DelayDo());
                break;
            case "ShowTips":
                ShowGuideTip();
                break;
        }
    }

    IEnumerator DelayDo()
    {
        // Yielding a plain number waits one frame in a Unity coroutine, so the opened panel gets a
        // frame before the next step runs.
        yield return 5;
        DoUiGuideStep();
    }

    public void ShowGuideTip()
    {
        // The tip prefab is loaded once; the callback checks again for a concurrent load, then
        // lays out the current step.
        if (_guideTip==null)
        {
            ResourceManager.Instance.LoadAsset("Prefab/UI/Guide/GuideTip", o =>
            {
                if (_guideTip != null)
                    return;
                GameObject go = o as GameObject;
                GameObject childGo = Util.AddChild(this.gameObject, go,true);
                _guideTip = childGo.AddComponent<GuideTip>();
                _guideTip.DoGuide(_curStepGuide);
            });
        }
        else
        {
            _guideTip.Show();
            _guideTip.DoGuide(_curStepGuide);
        }
    }

    public void CleanUiGuide()
    {
        _curGuideCfg = null;
        _curStepGuide = null;
        if (_guideTip != null)
        {
            _guideTip.Hide();
        }
    }

    #endregion

    public bool IsOpenMatch()
    {
        // Matching counts as open only when the server-stored record under MatchOpenKey is exactly
        // 1; an absent record reads as 0.
        if (Singleton<GuideDataManager>.Instance.GetGuideRecById(GuideDataManager.MatchOpenKey) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    ///关卡号，达到该关卡号开启匹配
    /// </summary>
    /// <returns></returns>
    public int GetMatchOpenStageId()
    {
        // 0 also means "not loaded", so a config value of 0 or an unparsable value is looked up
        // again on every call.
        if (_matchOpenStageId == 0)
        {
            string str = Singleton<ConfigManager>.Instance.GetCommmonValue("OpenMatchStageId");
            int.TryParse(str, out _matchOpenStageId);
        }
        return _matchOpenStageId;
    }
}
