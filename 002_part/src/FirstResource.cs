/*
 * Loads an asset bundle from the streaming-assets URL in two steps: BeginLoadAssetBundle starts a
 * WWW request held in one static field, and after the caller yields on it, EndLoadAssetBundle
 * takes out the bundle.
 */
using UnityEngine;
using System.Reflection;

public class FirstResource {
	public static Assembly assembly;
	private static WWW _www = null;
	public static WWW BeginLoadAssetBundle(string path){
		path += ".assetbundle";
		string url = string.Format ("{0}{1}", FirstUtil.StreamingAssetsPath, path);
		return _www = new WWW (url);
	}

	public static AssetBundle EndLoadAssetBundle(){
		AssetBundle asset = null;
		if (!string.IsNullOrEmpty (_www.error)) {
			Debug.Log (string.Format ("WWW Download Error:{0} Error Msg:{1}", _www.url, _www.error));
		} else if (_www.assetBundle == null) {
			Debug.Log (string.Format ("WWW Download Exception:{0} The File Size:{1}", _www.url, _www.bytesDownloaded));
		} else {
			Debug.Log (string.Format ("WWW Download Ok:{0} The File Size:{1}", _www.url, _www.bytesDownloaded));
			asset = _www.assetBundle;
		}
		// Clearing the field means each Begin pairs with exactly one End.
		_www.Dispose ();
		_www = null;
		return asset;
	}
}
