/*
 * Drives the first loading screen in stages. Start requests the server list, configs load once
 * OnServerlistResult reports success, a fixed set of assets is then preloaded, and finally the
 * login panel opens. Callbacks only set status fields, while Update polls them every fifth frame
 * and moves the progress bar and text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelLoginLoading : SingletonMonoBehaviour<PanelLoginLoading>
{
    /// <summary>
    /// The full width of the bar, which SetProgressNum scales by the progress fraction.
    /// </summary>
    private const float _PorgressMaxNum = 1068f;


    private RectTransform _progressBarTran;
    private Text _labPercent;
    private Text _labDesc;
    private int _frameCount;

    private WWW _wwwStageCfg;

    /// <summary>
    /// OnServerlistResult sets this to 1. Update compares it with _lastStatus so that each change
    /// is handled once.
    /// </summary>
    private int _loadServerList;

    private int _lastStatus;

    /// <summary>
    /// 1 while configs load, 2 after every preload has been counted, and 3 once the login panel has
    /// been opened.
    /// </summary>
    private int _stageCfgStatus;

    private bool _openLoginPanel;

    private int _loadAssetsNum;

    void Start()
    {
        //进度条
        _progressBarTran = transform.Find("ProgressBar/frontImg") as RectTransform;
        _labPercent = transform.Find("ProgressBar/Text").GetComponent<Text>();
        _labDesc = transform.Find("ProgressBar/LabDesc").GetComponent<Text>();

        if (_progressBarTran == null)
        {
            Log.Debug("_progressBar == null");
        }
        else
        {
            SetProgressNum(0.11f);
        }

        if (_labPercent != null)
        {
            _labPercent.text = "11%";
        }
        if (_labDesc != null)
        {
            _labDesc.text = "加载服务器列表";
        }

        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.InitServerList();
    }

    void Update()
    {
        _frameCount++;

        if (_frameCount == 5)
        {
            _frameCount = 0;

            // Once the login panel is opened, polling stops for good.
            if (_openLoginPanel) return;

            if (_lastStatus != _loadServerList)
            {
                switch (_loadServerList)
                {
                    case -1:
                        _labDesc.text = "服务器列表加载失败";
                        break;
                    case 1:
                        SetProgressNum(0.2f);
                        _labPercent.text = "20%";
                        _labDesc.text = "加载配置文件";
                        _stageCfgStatus = 1;
                        MainControl.Instance.LoadConfig(LoadConfigComplete);
                        break;
                }
                // Recording the handled status keeps later polls from requesting LoadConfig again.
                _lastStatus = _loadServerList;  // 记录上一次的状态
            }

            if (_stageCfgStatus == 2)
            {
                _stageCfgStatus = 3;
                _openLoginPanel = true;

                SetProgressNum(1f);
                _labDesc.text = "加载完成";
                _labPercent.text = "100%";
                LoginUIControler.Instance.OpenPanel(LoginUIControler.PanelLogin);
            }
            else if (_stageCfgStatus == -1)
            {
                _labDesc.text = "配置文件加载失败";
            }
        }
    }

    private void LoadConfigComplete()
    {
        Log.Debug("LoadConfigComplete()");
        SetProgressNum(0.3f);
        _labPercent.text = "30%";
        _labDesc.text = "加载游戏资源";

        LoadPreRes();
    }

    private void LoadPreRes()
    {
        List<string> preloadPaths = new List<string>();

        preloadPaths.Add("Prefab/UI/LabTipPrefab");
        preloadPaths.Add("Prefab/UI/AlertBox");
        preloadPaths.Add("Prefab/UI/Loading/Panel_Loading");
        preloadPaths.Add("Prefab/Hero/Hero10001");
        preloadPaths.Add("Prefab/Hero/Hero10002");

        // The counter starts at the number of paths. Each OnPreResLoaded call takes one off, and
        // the fifth call moves on.
        _loadAssetsNum = preloadPaths.Count;

        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadMultiAsset(preloadPaths, OnPreResLoaded);
    }

    private void OnPreResLoaded(object obj)
    {
        _loadAssetsNum--;
        if (_loadAssetsNum < 1)
        {
            // The next poll picks up stage 2 and opens the login panel.
            MainControl.Instance.InitNextManager();
            _stageCfgStatus = 2;
        }
    }

    private void SetProgressNum(float num)
    {
        num = Mathf.Clamp01(num);
        // Only the width changes: 0.2 gives 1068 × 0.2 = 213.6, and values outside 0 to 1 are
        // clamped first.
        _progressBarTran.sizeDelta = new Vector2(_PorgressMaxNum * num, _progressBarTran.sizeDelta.y);
    }

    public void OnServerlistResult()
    {
        _loadServerList = 1;
    }
}
