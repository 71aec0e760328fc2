/*
 * Keeps one shared alert box under a parent set by InitAlert, and routes every public Show
 * overload to a private Show that either refills the existing box or builds it from the AlertBox
 * prefab on first use. InitAlert must run before the first Show, and again after Clean, which
 * destroys the box and forgets the parent.
 */
using UnityEngine;

public class Alert
{
    private static GameObject _parent = null;

    private static GameObject _alertBox = null;

    private static AlertController _alertAct = null;

    public delegate void OnOK();

    public delegate void OnCancel();

	public static void InitAlert(GameObject go){
		_parent = go;
	}
	
	public static GameObject Show(string message, OnOK ok, OnCancel cancel)
    {
        return Show(message,null,false,null,ok,null,cancel);
    }

	public static GameObject Show(string message, string strOk, OnOK ok, string  strCancel, OnCancel cancel)
    {
        return Show(message, null, false, strOk, ok, strCancel, cancel);
    }

	public static GameObject ShowSingleBtnAlert(string message, string cfmName ,OnOK ok = null)
    {
        return Show(message, null, true, cfmName, ok,null, null);
    }

    private static GameObject Show(string message, string title, bool isSingle, string okStr, OnOK okFun, string cancelStr, OnCancel cancelFun, bool isBgCanClick = false, float maskAlpha = 1)
    {
        // An existing box is reused, so a second alert replaces the first one's text and callbacks
        // instead of stacking a new box.
        if (_alertAct != null)
        {
            _alertAct.SetData(message, title, isSingle, okStr, okFun, cancelStr, cancelFun,isBgCanClick,maskAlpha);
            _alertAct.Show();
            return  _alertAct.gameObject;
        }

        // Without a parent nothing is created and the caller gets null.
        if (_parent == null) { return null; }

        GameObject goAsset = (GameObject)SingletonSpawningMonoBehaviour<ResourceManager>.Instance.GetExistsAsset("Prefab/UI/AlertBox");
        GameObject go = Util.AddChild(_parent, goAsset);
        _alertAct = go.AddComponent<AlertController>();
        Util.SetLayer(go.transform, _parent.layer);
        // This first-use path sets the data but does not call Show, unlike the reuse path above.
        _alertAct.SetData(message, title, isSingle, okStr, okFun, cancelStr, cancelFun, isBgCanClick, maskAlpha);
        return go;

    }

    public static void Clean()
    {
        if (_alertAct != null)
        {
            GameObject.Destroy(_alertAct.gameObject);
        }

        _alertAct = null;
        _parent = null;
    }
}
