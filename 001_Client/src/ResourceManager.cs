/*
 * Loads client assets and fetches the server list. LoadAsset sends any path containing
 * "AssetBundles/Config" to a WWW asset bundle download (LoadABAsset, then LoadAppAsset, then the
 * EnumLoadAppAsset coroutine), and loads every other path synchronously through Resources in
 * LoadPrefab. At most LoadMaxNumWWW downloads run at once; extra requests wait in _appWaitingList
 * and start one at a time as downloads finish. Requests for a path that is already downloading
 * join one multicast delegate in cachedAssetsCallBack, which InvokeCallBack clears once that
 * download ends. _abDic is the shared cache read by LoadPrefab, GetExistsAsset and the download
 * code. The server-list part downloads a URL, parses it and passes the result to the login manager
 * and any open login panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security.Authentication;
using UnityEngine.UI;

public class ResourceManager : SingletonSpawningMonoBehaviour<ResourceManager>
{
#region 成员属性
    public ResourceManager()
    {

    }

    /// <summary>
    /// LoadAppAsset compares currLoadingNumWWW with this limit, so a sixth request made while five
    /// downloads are running goes to _appWaitingList.
    /// </summary>
    private const int LoadMaxNumWWW = 5;				//同时WWW加载线程并发数

    /// <summary>
    /// Incremented when EnumLoadAppAsset starts and decremented at the end of the coroutine,
    /// whether the download succeeded or failed.
    /// </summary>
    private int currLoadingNumWWW;						//当前加载WWW线程数量

    /// <summary>
    /// Counts only downloads with fileType 2 and rises and falls together with currLoadingNumWWW.
    /// </summary>
    private int _webLoadNum;

    /// <summary>
    /// Kept in a field so that LoadServerListComplete and DisPoseServerListWWW can read and release
    /// the download started in WWWDownLoad.
    /// </summary>
    private WWW _wwwServerList;							//从CDN下载的WWW 

    private bool _getInnerServerlist;					//获取热更的serverlist或者包里的ServerList 

    /// <summary>
    /// Set in InitServerList and cleared by LoadServerListComplete or DownServerListError;
    /// ReLoadServerList does nothing while it is true.
    /// </summary>
    private bool _isLoadingServerlist;					//标志是否加载过一次

    /// <summary>
    /// "All WWW item in loading queue hashTable key is the full path, The value of Hash is whether Request URL complete.
    /// </summary>
    private Dictionary<string, bool> _loadingDic = new Dictionary<string, bool>();

    /// <summary>
    /// "Pendding WWW item list if queue count > limited count.
    /// </summary>
    private List<LoadItem> _appWaitingList = new List<LoadItem>();

    /// <summary>
    /// "Cached assets CallBack.
    /// </summary>
    private Dictionary<string, Delegate> cachedAssetsCallBack = new Dictionary<string, Delegate>();

    /// <summary>
    /// "Check the dictionary of failure.
    /// </summary>
    private Dictionary<string, int> failDic = new Dictionary<string, int>();
    #endregion 成员属性

    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
    }

    #region 资源加载接口
    /// <summary>
    /// "Load resources synchronization function, Only for UI.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="callBack">Call back.</param>
    /// <param name='isShareAb'>Don't use this param unless you know how to use it.</param>
    public void LoadAsset(string path, LoadAssetFinish callBack, bool isShareAb = false, bool isListLoad = false)
    {
        // A null or empty path is dropped and its callback is never invoked.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        // This is a substring test, so both "AssetBundles/Config" and any longer path containing
        // it take the asynchronous route. Every other path runs its callback before LoadAsset
        // returns.
        if (path.IndexOf("AssetBundles/Config") != -1)
        {
            LoadABAsset(path, callBack, isShareAb);
        }
        else
        {
            LoadPrefab(path, callBack, isListLoad);
        }
    }
    #endregion

    #region

    public void LoadABAsset(string path, LoadAssetFinish callBack, bool isShareAb = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        // fileType 0 makes EnumLoadAppAsset build the URL from the streaming assets folder.
        LoadAppAsset(path, callBack, 0, isShareAb);
    }

    public void LoadMultiAsset(List<string> paths, LoadAssetFinish callBack)
    {
        // paths must not be null. Each entry is loaded with isListLoad true, so Resources loads
        // hand the callback the cache entry rather than its Prefab; bundle paths ignore the flag.
        int count = paths.Count;
        for (int i = 0; i < count; i++)
        {
            LoadAsset(paths[i], callBack, false, true);
        }
    }
    #endregion

    #region 公共函数
    //同步加载需要List时请求Prefab
    private void LoadPrefab(string path, LoadAssetFinish callBack, bool isListLoad = false)
    {
        //判断缓冲区是否存在
        LoadCompletItem loadItem;
        // On a cache hit the callback runs at once. The Texture and non-Texture branches pass the
        // same arguments.
        if (_abDic.ContainsKey(path))
        {
            loadItem = _abDic[path];
            if (loadItem.Prefab is Texture)
            {
                if (callBack != null)
                {
                    if (isListLoad == true)
                        callBack.DynamicInvoke(new object[] { loadItem });
                    else
                        callBack.DynamicInvoke(new object[] { loadItem.Prefab });
                }
            }
            else
            {
                if (callBack != null)
                {
                    if (isListLoad == true)
                        callBack.DynamicInvoke(new object[] { loadItem });
                    else
                        callBack.DynamicInvoke(new object[] { loadItem.Prefab });
                }
            }
            return;
        }

        //没读取到则通过resources读取
        var assetItem = Resources.Load(path);
        // The result is cached even when Resources.Load finds nothing and returns null, so later
        // calls for that path get null from the cache without loading again.
        loadItem = new LoadCompletItem();
        loadItem.key = path;
        loadItem.Prefab = assetItem;

        _abDic.Add(path, loadItem);

        if (callBack != null)
        {
            if (isListLoad == true)
                callBack.DynamicInvoke(new object[] { loadItem });
            else
                callBack.DynamicInvoke(new object[] { loadItem.Prefab });
        }
    }

    /// <summary>
    /// A path that is already downloading only gets its callback added, so one download serves
    /// every caller. Otherwise the download starts if a slot is free and is queued as a LoadItem if
    /// not.
    /// </summary>
    void LoadAppAsset(string path, LoadAssetFinish callBack, int fileType, bool isShareAb = false)
    {
        if (_loadingDic.ContainsKey(path))
        {
            AddCallBack(path, callBack);
            return;
        }

        if (currLoadingNumWWW < LoadMaxNumWWW)
        {
            if (IsLoadDependenceComplete(path))
            {
                currLoadingNumWWW++;

                if (fileType == 2)
                {
                    _webLoadNum++;
                }
                // The path is marked before the coroutine starts, so a duplicate request that
                // arrives during the download merges at the check above.
                _loadingDic.Add(path, true);
                AddCallBack(path, callBack);

                StartCoroutine(EnumLoadAppAsset(path, isShareAb, fileType));
            }
            else
            {
                LoadItem item = new LoadItem(path, callBack, isShareAb);
                item.fileType = fileType;
                _appWaitingList.Add(item);
            }
        }
        else
        {
            LoadItem item = new LoadItem(path, callBack, isShareAb);
            item.fileType = fileType;
            _appWaitingList.Add(item);
        }
    }

    /// <summary>
    /// Builds one multicast delegate per path. The first callback is stored, and later ones are
    /// combined with += and later run in the order they were added. A null callback is not
    /// registered.
    /// </summary>
    void AddCallBack(string assetKey, LoadAssetFinish callBack)
    {
        if (callBack == null) return;
        lock (cachedAssetsCallBack)
        {
            if (!cachedAssetsCallBack.ContainsKey(assetKey))
            {
                cachedAssetsCallBack[assetKey] = callBack;
            }
            else
            {
                LoadAssetFinish tmp = cachedAssetsCallBack[assetKey] as LoadAssetFinish;
                tmp += callBack;
                cachedAssetsCallBack[assetKey] = tmp;
            }
        }
    }

    /// <summary>
    /// "Check current load item Dependence.
    /// </summary>
    /// <returns>Whether to load the dependent resources complete.</returns>
    /// <param name="path">UI Path.</param>
    bool IsLoadDependenceComplete(string path)
    {
        // Because this returns true, LoadAppAsset queues a request only when every download slot
        // is in use.
        return true;
    }

    /// <summary>
    /// "The actual process of resources loading.
    /// </summary>
    /// <returns></returns>
    /// <param name="path">Full Path.</param>
    IEnumerator EnumLoadAppAsset(string path, bool isShareAb = false, int fileType = 0)
    {
        // loadPath has the same value as path and is the key into failDic.
        string loadPath = path;

        string fullPath = string.Empty;
        // _strbuf is shared by all running coroutines. It is cleared and read before the first
        // yield, so concurrent downloads do not mix their paths.
        _strbuf.Remove(0, _strbuf.Length);
        switch (fileType)
        {
            case 0:
                // For the path "AssetBundles/Config" this gives the streaming assets path followed
                // by "AssetBundles/Config.assetbundle".
                _strbuf.AppendFormat("{0}{1}.assetbundle", Util.GetStreamingAssetsPath(), path);
                fullPath = _strbuf.ToString();
                break;
            case 1:
                // Builds a file URL under Util.OutDir and turns backslashes into forward slashes,
                // so a Windows-style OutDir still forms a valid URL.
                fullPath = "file:///" + Util.OutDir + path + ".assetbundle";
                fullPath = fullPath.Replace("\\", "/");
                break;
            case 2:
                break;
        }
        Log.Debug("fullPath="+fullPath);
        WWW _www = new WWW(fullPath);
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return _www;
        bool isUnload = false;
        if (string.IsNullOrEmpty(_www.error) && _www.isDone)
        {
            // A successful load clears any failure count recorded for this path.
            if (failDic.ContainsKey(loadPath))
            {
                failDic.Remove(loadPath);
            }
            // Shared bundles and the config bundle go to CheckShareAb, which caches the
            // AssetBundle object itself rather than its mainAsset.
            if (isShareAb)
            {
                CheckShareAb(path, _www);
            }
            else if (_www.assetBundle == null)
            {
                Log.Error("WWW Download Exception: " + fullPath + " The File Size: " + _www.bytesDownloaded + " And The File Exists " + _abDic.ContainsKey(path));
                InvokeCallBack(path, null);
            }
            else
            {
                if (_www.assetBundle.mainAsset is Texture)
                {
                }
                else
                {
                    // A non-Texture main asset replaces any earlier cache entry, so LoadPrefab and
                    // GetExistsAsset can return it later without downloading again.
                    LoadCompletItem item = new LoadCompletItem();
                    item.key = path;
                    item.Prefab = _www.assetBundle.mainAsset;

                    _abDic[path] = item;
                    SetDependence(path);
                }

                if (_uiDependenciesMap.ContainsKey(path) && path.Contains("Prefab/UI/"))
                {
                    isUnload = true;
                }
                // Callbacks run before Unload(false). That call releases the bundle but keeps
                // objects already loaded from it, including the cached mainAsset.
                InvokeCallBack(path, _www.assetBundle.mainAsset);
                _www.assetBundle.Unload(false);
            }
        }
        else
        {
            Log.Error("#WWW Download Error:" + fullPath + " Error Msg:" + _www.error);
            // On a failed download every waiting callback still runs, with null.
            InvokeCallBack(path, null);
        }
        _www.Dispose();
        _www = null;

        // This cleanup runs on every outcome. Removing the path lets a later request start a fresh
        // download instead of only adding a callback.
        _loadingDic.Remove(path);
        if (fileType == 2)
        {
            _webLoadNum--;
        }
        currLoadingNumWWW--;
        if (isUnload)
        {
            UnloadDependce(path);
        }
        // The freed slot starts the first waiting request.
        if (_appWaitingList.Count > 0)
        {
            // Taking the head keeps the queue first in, first out. If that path has started
            // loading in the meantime, LoadAppAsset adds its callback instead of starting a second
            // download.
            LoadItem next = _appWaitingList[0];
            _appWaitingList.RemoveAt(0);
            LoadAppAsset(next.path, next.callBack, next.fileType, next.isShareAb);
        }
    }

    /// <summary>
    /// The entry is taken out under the lock before any callback runs, so each registered callback
    /// runs at most once per download. param is null on failure.
    /// </summary>
    void InvokeCallBack(string assetKey, UnityEngine.Object param)
    {
        Delegate calls = null;
        lock (cachedAssetsCallBack)
        {
            if (cachedAssetsCallBack.ContainsKey(assetKey))
            {
                calls = cachedAssetsCallBack[assetKey];
                cachedAssetsCallBack.Remove(assetKey);
            }
        }
        if (calls != null)
        {
            Delegate[] ds = calls.GetInvocationList();
            for (int i = 0; i < ds.Length; i++)
            {
                ds[i].DynamicInvoke(new object[] { param });
            }
        }
    }

    void CheckShareAb(string path, WWW _www)
    {
        // Only an exact match qualifies. The config bundle's raw bytes go to
        // ConfigControl.LoadConfigBack in its own coroutine, and no callback is invoked here for
        // that path.
        if (path == "AssetBundles/Config")
        {
            StartCoroutine(SingletonMonoBehaviour<ConfigControl>.Instance.LoadConfigBack(_www.bytes));
        }
        else
        {
            if (_www.assetBundle == null)
            {
                Log.Error("WWW Download Exception: " + path + " The File Size: " + _www.bytesDownloaded + " And The File Exists " + _abDic.ContainsKey(path));
                InvokeCallBack(path, null);
            }
            else
            {
                LoadCompletItem item = new LoadCompletItem();
                item.key = path;
                // Prefab holds the AssetBundle itself here. EnumLoadAppAsset calls Unload only for
                // non-shared bundles, so this bundle stays loaded.
                item.Prefab = _www.assetBundle;

                _abDic[path] = item;
                InvokeCallBack(path, item.Prefab);
            }
        }
    }

    //依赖表
    private Dictionary<string, LoadCompletItem> _abDic = new Dictionary<string, LoadCompletItem>();
    /// <summary>
    /// Read only in EnumLoadAppAsset, to decide whether a finished UI prefab triggers
    /// UnloadDependce.
    /// </summary>
    private Dictionary<string, List<string>> _uiDependenciesMap = new Dictionary<string, List<string>>();

    StringBuilder _strbuf = new StringBuilder();

    void SetDependence(string path)
    {
    }
    public void InitUnloadResDic()
    {
    }

    void UnloadDependce(string path)
    {
    }
    /// <summary>
    /// For atlas "Common" and sprite "Btn" this loads "Atlas/Common/Btn", which takes the
    /// synchronous Resources route. The loaded object is expected to be a GameObject with a
    /// SpriteRenderer, whose sprite is copied to img.
    /// </summary>
    public void SetImgSource(Image img, string atlas, string sprite, LoadAssetFinish callBack = null)
    {
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset(
                    string.Format("Atlas/{0}/{1}", atlas, sprite),
                    delegate(UnityEngine.Object o)
                    {
                        // Unity's == treats a destroyed Image as null, so a UI element destroyed
                        // before the callback runs is skipped.
                        if (img == null)
                        {
                            return;
                        }

                        var spr = o as GameObject;
                        img.sprite = spr.GetComponent<SpriteRenderer>().sprite;
                        if (callBack != null)
                        {
                            callBack.DynamicInvoke(new object[] { spr });
                        }
                    });
    }

    /// <summary>
    /// Only reads the cache. A path that has not been loaded yet returns null, so TipManager gets
    /// its prefab only if it was loaded earlier.
    /// </summary>
    public UnityEngine.Object GetExistsAsset(string path)
    {
        if (_abDic.ContainsKey(path))
        {
            return _abDic[path].Prefab;
        }
        return null;
    }
    #endregion

    #region ServerInfo相关
    /// <summary>
    /// Loads the server list.
    /// </summary>
    public void InitServerList()
    {
        _isLoadingServerlist = true;

        StartCoroutine(WWWDownLoad());
    }

    IEnumerator WWWDownLoad()
    {
        // Appending the current tick count makes every request URL different, so caches along the
        // way do not return an older list.
        string url = GameDefine.SERVERLIST_URL + "?id=" + System.DateTime.Now.Ticks;
        if (_getInnerServerlist)
        {
            int ind = url.LastIndexOf("/");
        }

        _wwwServerList = new WWW(url);
        yield return _wwwServerList;

        //是否下载成功 
        if (_wwwServerList.error != null || !_wwwServerList.isDone)
        {
            // Error handling comes before disposal because DownServerListError still reads the
            // error text.
            DownServerListError(_wwwServerList.error, url);
            DisPoseServerListWWW(false);
            yield break;
        }

        LoadServerListComplete();
        DisPoseServerListWWW(false);
        yield return null;
    }

    void LoadServerListComplete()
    {
        _isLoadingServerlist = false;

        string strServerList = string.Empty;

        // The response is read as a bundle whose main asset is a TextAsset when it carries one,
        // and as plain text otherwise.
        if (_wwwServerList.assetBundle != null)
        {
            strServerList = (_wwwServerList.assetBundle.mainAsset as TextAsset).text;
        }
        else
        {
            strServerList = _wwwServerList.text;
        }

        Log.Debug("服务器列表获取成功！");
        ServerlistAnalyse serverlistResult = new ServerlistAnalyse();
        try
        {
            // The parsed result is published to LoginManager only when Analyse returns true.
            if (serverlistResult.Analyse(strServerList))
            {
                Singleton<LoginManager>.Instance.serverlistResult = serverlistResult;

                // The 256M check runs only after a successful parse, and returns before any panel
                // is refreshed.
                if (DeviceMemInfo.deviceMemType == MemSizeType.Size256)
                {
                    //优化256内存直接退出。
                    Alert.ShowSingleBtnAlert("游戏暂不支持256M内存的机型！", "退出", MainControl.Instance.ExitApp);
                    return;
                }
                //优化，如果已经在服务器选择界面，则刷新服务器列表数据。
				if(PanelLoginLoading.Active)
                {
                    PanelLoginLoading.Instance.OnServerlistResult();
                }
                else if (PanelLogin.Active)
                {
                    PanelLogin.Instance.OnReGetServerList();
                }
            }
            else
            {
                DisPoseServerListWWW(false);
                Alert.ShowSingleBtnAlert("服务器列表无法获取", "确定", null);
            }
        }
        catch (Exception e)
        {
            // An exception thrown while parsing or refreshing panels shows a prompt whose retry
            // button calls InitServerList again.
            Log.Warn(e.ToString());
            DisPoseServerListWWW(false);
            Alert.Show("无法获取到服务器列表", "重试", InitServerList, "退出", MainControl.Instance.ExitApp);   
        }
    }

    void DownServerListError(string error, string url)
    {
        _isLoadingServerlist = false;
        Log.Debug("ServerListUrl=" + url);
        Log.Error(error);
        RecordMsg.Error(RecordType.GetServerListError, error);
        // When there is no network, InitServerList is registered as CheckNetWork's callback.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CheckNetWork.Instance.CallBackNotReach = InitServerList;
            Alert.ShowSingleBtnAlert("无法连接到服务器,请坚持网络连接", "确定", null);
        }
        else
        {
            Alert.ShowSingleBtnAlert("无法获取到服务器信息", "确定", null);
        }
    }

    /// <summary>
    /// A true argument also stops every coroutine on this component, asset downloads included;
    /// every call shown passes false. Unload(true) also destroys objects loaded from a server-list
    /// bundle, after its text has been read.
    /// </summary>
    void DisPoseServerListWWW(bool isDisposeCor)
    {
        if (_wwwServerList != null)
        {
            if (isDisposeCor)
            {
                StopAllCoroutines();
            }
            if (_wwwServerList.isDone && _wwwServerList.assetBundle != null)
            {
                _wwwServerList.assetBundle.Unload(true);
            }
            _wwwServerList.Dispose();
            _wwwServerList = null;
        }
    }

    /// <summary>
    /// Res the load server list.
    /// 强行刷新服务器列表。
    /// </summary>
    public void ReLoadServerList()
    {
        // Does nothing while a server-list download is still running.
        if (_isLoadingServerlist)
        {
            return;
        }
        
        _wwwServerList = null;
        InitServerList();
    }

    public delegate void LoadAssetFinish(UnityEngine.Object obj);

    /// <summary>
    /// Holds the arguments of one deferred LoadAppAsset call. The caller sets fileType after
    /// construction.
    /// </summary>
    public class LoadItem
    {
        public string path;
        public LoadAssetFinish callBack;
        public bool isShareAb;
        public int fileType;
        public int failNum;

        public LoadItem(string _path, LoadAssetFinish _callBack, bool _isShareAb)
        {
            this.path = _path;
            this.callBack = _callBack; 
            this.isShareAb = _isShareAb; 
        }
    }
    #endregion
}
