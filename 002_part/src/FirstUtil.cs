/*
 * Holds startup state as static fields, plus helpers for paths, the game-definition text, the
 * cached resource version and UI instantiation. Loaders put StreamingAssetsPath in front of their
 * relative paths, and AssetsGameDefine keeps the decoded definition file.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class FirstUtil{
	public static string SDKName = string.Empty;
	public static bool IsDevPack = false;
	/// <summary>
	/// StreamingAssetsPath目录下的gameDefine.dat文件的内容
	/// </summary>
	public static string AssetsGameDefine = string.Empty;
	/// <summary>
	/// 将字节数组编译成gameDefind定义的字符串
	/// </summary>
	/// <param name="byts"></param>
	public static string RevrtGameDefine(byte[] byts){
		// Each byte is replaced by its bitwise complement in place, so the caller's array changes
		// too; for example 0x0F becomes 0xF0, and the result is then read as UTF-8.
		int leng = byts.Length;
		for (int i = 0; i < leng; i++) {
			byts [i] = (byte)~byts [i];
		}
		return Encoding.UTF8.GetString (byts);
	}
	/// <summary>
	/// 最新客户端资源持久化目录
	/// </summary>
	public static string OutDir{
		// The trailing slash lets OutVersion append "version.txt" by plain concatenation.
		get{ return Path.Combine (Application.persistentDataPath, "out/"); }
	}
	/// <summary>
	/// 当前包版本状态记录文件
	/// </summary>
	public static string PackVersion {
		get ; set;
	}
	/// <summary>
	/// 客户端最新资源版本
	/// </summary>
	public static string OutVersion {
		get {
			string result = string.Empty;
            string fullPath = OutDir + "version.txt";
            if(!File.Exists(fullPath))
                 return string.Empty;
			string[] list = File.ReadAllLines (fullPath);
			// Only the first line counts; an empty file gives empty.
			result = list.Length > 0 ? list[0] : string.Empty;
			// A version needs a dot and at most 20 characters, so "1.2.3" is kept while "123"
			// gives empty.
			if(string.IsNullOrEmpty(result) || result.IndexOf(".") == -1 || result.Length > 20)
				result = string.Empty;
			return result;
		}
	}
	public static string StreamingAssetsPath{
		get { 
			return "jar:file://" + Application.dataPath + "!/assets/";
		}
	}
	/// <summary>
	/// 添加子物体
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="prefab">Prefab.</param>
	public static GameObject AddChild(GameObject parent, GameObject prefab){
		GameObject go = UnityEngine.Object.Instantiate (prefab);
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.SetParent(parent.transform);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
			RectTransform rt = go.GetComponent<RectTransform>();
			if(rt != null){
				rt.localPosition = Vector3.zero;
				// A zero sizeDelta makes the rect match the area between its anchors.
				rt.sizeDelta = Vector2.zero;
			}
		}
		return go;
	}
}
