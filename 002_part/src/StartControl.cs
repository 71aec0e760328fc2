/*
 * Survives scene changes and shows the start panel a frame after Start, with StartGame attached.
 * When StartGame sends LoginSceneLoaded, it adds MainControl from the loaded assembly to the
 * MainController object.
 */
using UnityEngine;
using System.Collections;

public class StartControl:MonoBehaviour {
	void Awake () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        DontDestroyOnLoad(transform.gameObject);
	}
	void Start () {
		StartCoroutine (InitStartUI ());
	}
	IEnumerator InitStartUI(){
		yield return 3;
		GameObject Prefab = Resources.Load("FirstRes/Panel_Start") as GameObject;
		GameObject uiRoot = GameObject.Find ("UICanvas/UILayer");
		GameObject panelStart = FirstUtil.AddChild(uiRoot , Prefab);
		if (panelStart != null) {
			panelStart.AddComponent<StartGame>();
		}
		Debug.Log("InitStartUI() Screen.width*height=" + Screen.width + "*" + Screen.height);
	}
	void Update () {
	}

    // login场景加载完成执行
    void LoginSceneLoaded() {
        Debug.Log("LoginSceneLoaded()");
        StartCoroutine(InitLoginScenes());
    }

    IEnumerator InitLoginScenes() {
        // Yielding waits a frame so the scene load, which Unity completes on a later frame, is
        // done before MainController is searched.
        yield return 3;
        Debug.Log("InitLoginScenes()");
        GameObject go = GameObject.Find("MainController");

        if (go == null) {
            Debug.Log("LoginScene MainController == null");
        } else {
            go.AddComponent(FirstResource.assembly.GetType("MainControl"));
        }
    }
}
