/*
 * Drives the start panel through three stages: loading the main game assembly from streaming
 * assets, reading the game-definition file, then loading the scene bundle and switching to
 * loginScene. Start resets the progress widgets and begins the assembly load, whose coroutine
 * records its outcome in LoadMainDllStatus. Update polls that field every fifth frame. On success
 * it moves the bar to 10% and starts InitLoaclData, which starts LoadScenes when the data is good.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System.Reflection;

public class  StartGame:MonoBehaviour  {
	
	Image _progressBar;
	Text _labPercent,_labDesc;
	
	private int _pollFrame;
	
	/// <summary>
	/// True until Update has seen a final status, success or failure, which stops the polling.
	/// </summary>
	private bool _loadingDll;

	private WWW _wwwDown;

	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		_progressBar = transform.Find("ProgressBar/frontImg").GetComponent<Image>();
		_labPercent = transform.Find("ProgressBar/Text").GetComponent<Text>();
		_labDesc = transform.Find("ProgressBar/LabDesc").GetComponent<Text>();

		if(_progressBar == null) {
			Debug.Log("_progressBar == null");
		} else {
			_progressBar.fillAmount = 0f;
		}
		
		if(_labPercent != null) {
            _labPercent.text = "0%";
        }
        
        if(_labDesc != null) {
            _labDesc.text = "游戏初始化中....";
        }
        
        _loadingDll = true;
        LoadMainDll();
	}
	void Update () {
		if(_loadingDll) {
			_pollFrame ++;
			if(_pollFrame == 5) {
				_pollFrame = 0;
				// Only KLoadFinish and KLoadLoseEfficacy end polling; the loading and interim
				// statuses fall through and are checked again five frames later.
				switch(LoadMainDllStatus) {
				case KLoadFinish :
                    _loadingDll = false;

                    if (_progressBar != null) {
                        _progressBar.fillAmount = 0.1f;
                    } if (_labPercent != null) {
                        _labPercent.text = "10%";
                    } if (_labDesc != null) {
                        _labDesc.text = "加载配置中...";
                    }
                    //跳转场景
                    StartCoroutine(InitLoaclData());
                    break;
                case KLoadLoseEfficacy:
                    _loadingDll = false;
                    if (_labDesc != null) {
                        _labDesc.text = "游戏主程序启动失败";
                    }
                    break;
				}
			}
		}
	}

    //场景加载
    IEnumerator LoadScenes() {
        yield return FirstResource.BeginLoadAssetBundle("UnityScene/scenes");
          // hasLoaded lets only the first run through here take the bundle and switch scenes; any
          // later run skips EndLoadAssetBundle.
          lock (_lock){
              if (!hasLoaded) {
                  hasLoaded = true;
                  AssetBundle ab = FirstResource.EndLoadAssetBundle();
                if (ab != null) {
                    Debug.Log("ab != null");
                    SceneManager.LoadScene("loginScene");
                    // Found by name, so the StartControl component must sit on a GameObject called
                    // StartControl to receive LoginSceneLoaded.
                    GameObject go = GameObject.Find("StartControl");
                    if (null != go) {
                        go.SendMessage("LoginSceneLoaded");
                    }
                } else {
                    Debug.Log("ab == null");
                }
              }
          }
    }

    //本地参数加载
    IEnumerator InitLoaclData() { 
        string fileString = string.Empty;
        string path = Path.Combine(FirstUtil.StreamingAssetsPath, "gameDefine.dat");
        // Yielding on the returned WWW resumes once the download ends, so EndDownLoadGameDefine
        // reads a finished request.
        yield return BeginDownLoad(path);
        fileString = EndDownLoadGameDefine();
        // A failed download and a file that decodes to nothing both stop here, before any scene is
        // loaded.
        if (string.IsNullOrEmpty(fileString)) {
            _labDesc.text = "GameDefine解析异常";
            Debug.LogWarning("GameDefine解析异常");
            yield break;
        } else {
            if(FirstUtil.AssetsGameDefine == string.Empty)
                FirstUtil.AssetsGameDefine = fileString;
        }
        StartCoroutine(LoadScenes());
    }

    #region 下载gameDefine.dat

    private static readonly System.Object _lock = new System.Object(); 
    private bool hasLoaded = false;

    private WWW BeginDownLoad(string path) {
        return _wwwDown = new WWW(path);
    }

    /// <summary>
    /// Returns the complemented bytes of _wwwDown as text, or empty on a download error, and
    /// disposes and clears the request either way.
    /// </summary>
    private string EndDownLoadGameDefine() {
        string result = string.Empty;
        if (_wwwDown.error != null) {
            Debug.LogWarning(string.Format("{0} download error: {1}", _wwwDown.url, _wwwDown.error));
        } else {
            Debug.Log(string.Format("{0} download ok [{1}]", _wwwDown.url, _wwwDown.bytesDownloaded));
            result = FirstUtil.RevrtGameDefine(_wwwDown.bytes);
        }
        _wwwDown.Dispose();
        _wwwDown = null;
        return result;
    }
    #endregion

    #region 加载Dll
    /// <summary>
    /// Status values for LoadMainDllStatus: -1 failed, 0 not started, 1 downloading, 2 bytes loaded
    /// but not yet checked, 3 ready with MainControl present.
    /// </summary>
    private const int KLoadLoseEfficacy = -1;
    private const int KInitLoadStatus = 0;
    private const int KLoadingStatus = 1;
    private const int KLoadedStatus = 2;
    private const int KLoadFinish = 3;

    public int LoadMainDllStatus = KInitLoadStatus;
    public void LoadMainDll(){
		LoadMainDllStatus = KLoadingStatus;
		Debug.Log("开始加载主Dll文件");
        StartCoroutine(StartLoad("GameDll/Assembly-CSharp.dat",null));
	}

	[HideInInspector]
	public delegate void LoadAssetFinish(UnityEngine.Object obj);
	IEnumerator StartLoad(string abPath , LoadAssetFinish fun){
		
		string path = FirstUtil.StreamingAssetsPath + abPath;
		WWW www = new WWW(path);
		yield return www;
		// Both a reported error and an unfinished request pass null on, which LoadComplet turns
		// into the failed status.
		if(string.IsNullOrEmpty(www.error) && www.isDone){
			LoadComplet(www.bytes);
		} else {
			LoadComplet(null);
		}
		www.Dispose();
	}

    private byte[] LoadBytes(string fileName) {
        if (File.Exists(fileName)) {
            return File.ReadAllBytes(fileName);
        } else {
            Debug.Log(fileName + "不存在");
        }
        return null;
    }

	private void LoadComplet(byte[] dat){
		if(dat == null){
			LoadMainDllStatus = KLoadLoseEfficacy;
			Debug.Log("Dll文件加载加载失败");
		}else {
			// Without MainControl the load counts as failed, and Update shows the failure.
			LoadMainDllStatus = KLoadedStatus;
			Debug.Log("Dll文件加载加载成功！");
			
			// Assembly.Load reads the downloaded bytes as an assembly image, and
			// FirstResource.assembly keeps it so StartControl can later add MainControl from it.
			FirstResource.assembly = Assembly.Load(dat);
			if(null == FirstResource.assembly.GetType("MainControl")){
				Debug.Log("DllTest脚本不存在");
				LoadMainDllStatus = KLoadLoseEfficacy;
			}else{
                LoadMainDllStatus = KLoadFinish;
                Debug.Log("DllTest挂载完");
            }
		}
	}

    #endregion
}
