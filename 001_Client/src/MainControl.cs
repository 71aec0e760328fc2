/*
 * Persistent root controller that starts up the client. Awake keeps a single instance alive across
 * scenes and initializes the login and resource managers, and Start adds the gameplay model and
 * network components to this object. Later calls build the main UI from prefabs and scene
 * managers. It also offers config loading with a completion callback, an app exit that closes the
 * network first, and a registry of IResetData objects that are reset in one call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MainControl : MonoBehaviour
{
    public static MainControl Instance;

    private List<IResetData> singletons = new List<IResetData>();

    public bool FirstLogin = true;

	void Awake()
    {
        // The search includes this object, so more than one means a copy already survives from an
        // earlier scene and this new one is removed.
        object[] objs = FindObjectsOfType(typeof (MainControl));
        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        Instance = this;
	    Singleton<LoginManager>.Instance.InitGameInfo();
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.Init();
    }
	
	// Use this for initialization
	void Start ()
	{
        Application.targetFrameRate = 60;
	    Singleton<LoginManager>.Instance.InitDeviceInfo();
	    InitManager();
        Singleton<PlatformPlugin>.Instance.InitPlatformPlugin();
        Singleton<PlatformPlugin>.Instance.CheckUpdate();
	}

	
	// Update is called once per frame
	void Update ()
	{
        if (Application.platform == RuntimePlatform.Android
			||Application.platform==RuntimePlatform.WindowsPlayer||Application.platform==RuntimePlatform.WindowsWebPlayer||Application.platform == RuntimePlatform.WindowsEditor)//ANDROID 
        {
            // In the login scene LoginUIControler answers Escape itself.
            if (Input.GetKeyDown(KeyCode.Escape) && !LoginUIControler.Exists)
            {
                Singleton<PlatformPlugin>.Instance.ExitDialog();
            }
		}
	}

	protected void AddComponent<T>() where T:Component
	{
	    // Adds the component only if none is present, so repeated initialization does not stack
	    // duplicates.
	    if (GetComponent<T>() == null)
	    {
            gameObject.AddComponent<T>();
	    }
	}


    public void RemoveLogCallback()
    {
        // Passing null unregisters the current log handler; RecordMsg calls this once its
        // reporting quota is used up.
        Application.RegisterLogCallback(null);
    }


	private void InitManager()
    {
        AddComponent<AndroidActionHandler>();
	    // GameObject.Find returns null when the path is missing, so the scene must contain
	    // UICanvas/UILayer or the next line throws.
	    GameObject UILayer = GameObject.Find("UICanvas/UILayer");
        UILayer.AddComponent<LoginUIControler>();
	    GameObject ClientSocket = new GameObject();
	    Transform tran = ClientSocket.transform;
	    // Parenting to this object makes the socket object share its DontDestroyOnLoad lifetime.
	    tran.parent = transform;
	    ClientSocket.layer = gameObject.layer;
	    ClientSocket.name = "ClientSocket";
	    ClientSocket.AddComponent<NetAppLayer>();
	    // TimerManager may already live on another object; in that case a second one is not added.
	    if (!TimerManager.Exists)
	    {
            AddComponent<TimerManager>();
	    }
       
	    AddComponent<LoginModel>();
	    AddComponent<SingleMatchModel>();
	    AddComponent<RoleModel>();
		AddComponent<GuideModel>();
        AddComponent<ChatModel>();
        AddComponent<AudioManager>();
	}

    public void InitNextManager()
    {
        // The scene must contain UICanvas/TipLayer and its AlertContainer child, or these lookups
        // return null and the calls throw.
        GameObject TipLayer = GameObject.Find("UICanvas/TipLayer");
        TipLayer.AddComponent<TipManager>();
        Alert.InitAlert(GameObject.Find("UICanvas/TipLayer/AlertContainer"));
    }

   

    void SwitchToMainScence()
    {
        UnityEngine.Debug.Log("SwitchToMainScence");
        // Old alerts are cleared before the main UI rebinds Alert to its own container.
        Alert.Clean();
        StartCoroutine(InitMainScenes());
    }

    IEnumerator InitMainScenes()
    {
        // Unity treats a yielded integer as a plain wait of one frame, not three.
        yield return 3;

        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/MainUI/MainUIRoot_Canvas", o =>
        {
            GameObject prefab = o as GameObject;
            GameObject mainUIRoot = Util.AddChild(null, prefab);
            mainUIRoot.name = "MainUIRoot_Canvas";
            mainUIRoot.transform.Find("UILayer").gameObject.AddComponent<UILayerManager>();
            InitGameBg(mainUIRoot);	
            mainUIRoot.transform.Find("TipLayer").gameObject.AddComponent<TipManager>();
            mainUIRoot.transform.Find("TipLayer").gameObject.AddComponent<GuideManager>();
            Alert.InitAlert(mainUIRoot.transform.Find("TipLayer/AlertContainer").gameObject);
        });

        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/MainUI/Panel_MainUI", o =>
        {
            GameObject prefab = o as GameObject;
            // This lookup needs MainUIRoot_Canvas to exist, so it depends on the root prefab
            // callback above having run first.
            GameObject PanelLayer = GameObject.Find("MainUIRoot_Canvas/UILayer/PanelLayer");
            GameObject _panelMainUI = Util.AddChild(PanelLayer, prefab, false);
            _panelMainUI.AddComponent<PanelMainUI>();
        });

        GameObject GameSceneManager = new GameObject();
        GameSceneManager.name = "GameSceneManager";
        GameSceneManager.AddComponent<StageSceneManager>();
        GameSceneManager.AddComponent<StageEffectManager>();

        // A nonzero guide stage id starts the guided first fight behind a loading panel.
        if (Singleton<LoginManager>.Instance.StartGuideStageId != 0)
        {
            SingletonMonoBehaviour<UILayerManager>.Instance.ShowLoadingPanel();
            StartCoroutine(LoadFirstFight());
        }
        if (Singleton<Global>.Instance.IsDebugEnter)
        {
            SingletonMonoBehaviour<StageSceneManager>.Instance.SetSinglePlayer(null);
            SingletonMonoBehaviour<StageSceneManager>.Instance.LoadGameScene("1019",1);
        }

    }

    IEnumerator LoadFirstFight()
    {
        yield return 3;
        SingletonMonoBehaviour<GuideManager>.Instance.StartGuideScene(Singleton<LoginManager>.Instance.StartGuideStageId);
        // Clearing the id makes the guided fight start only once.
        Singleton<LoginManager>.Instance.StartGuideStageId = 0;
    }

    void InitGameBg(GameObject uiroot)
    {
        SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/MainUI/GameBg", o =>
        {
            GameObject prefab = o as GameObject;
            GameObject GameBg = Util.AddChild(uiroot, prefab, false);
            SingletonMonoBehaviour<UILayerManager>.Instance.GameUIBg = GameBg;
            // Moving it to the first sibling index makes uGUI draw it behind the other children of
            // the root.
            GameBg.transform.SetSiblingIndex(0);
        });
    }

    /***
     * 加载配置文件
     */
    public void LoadConfig(Util.CallbackTrigger completeHanlder)
    {
        // When configs are already loaded, the callback runs at once; otherwise it is queued on
        // the existing ConfigControl or a newly added one.
        if (ConfigControl.loadComplete)
        {
            if (completeHanlder != null)
            {
                completeHanlder();
            }
            return;
        }
        ConfigControl configControl = FindObjectOfType(typeof(ConfigControl)) as ConfigControl;
        if (configControl == null)
        {
            configControl = gameObject.AddComponent<ConfigControl>();
        }
        configControl.AddCompleteCallback(completeHanlder);
    }

    public void ExitApp()
    {
        // Quit work runs by hand first, since killing the process ends it without Unity's quit
        // callbacks; Application.Quit is the fallback if Kill throws.
        OnApplicationQuit();
        try
        {
            Process.GetCurrentProcess().Kill();
        }
        catch (System.Exception)
        {
            Application.Quit();
        }
    }
    public void OnApplicationQuit()
    {
        // Unity's overloaded bool check skips the close when no live socket object exists.
        if (NetAppLayer.Instance)
        {
            NetAppLayer.Instance.Close(false);
        }
		EventManager.Send(EventIdx.QuitGame);
    }

    public void addSingleton(IResetData item)
    {
        singletons.Add(item);
    }

    public void SingletonReset()
    {
        int len = singletons.Count;
        // The count is taken before the loop, so items added during a reset wait for the next
        // call; resets run in registration order.
        for (int i = 0; i < len; i++)
        {
            singletons[i].ResetData();
        }
    }
}
