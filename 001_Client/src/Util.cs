/*
 * Static helpers for a Unity client: directories, child instantiation, layers, paths, byte masking
 * and compression, deep array copies and a reflection-based text dump. Compress writes a CRC and
 * length header before zlib data, then masks all but the first four bytes with _MaskData.
 * DescribeProto relies on IsGeneralType to decide which values print directly.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.Reflection;

public class Util {
	private static string GameDefineFile = "gameDefine.dat";
	public const string LAYER_SCENETERRAIN = "SceneTerrain";
	public const string LAYER_ROLE3DIMG = "Role3DImg";

	//创建目录。
	public static void CreateFileDirectory(string filePath) {
		// Only the directory part is created, not the file: for a/b/c.txt this is a/b.
		string fileDirectory = Path.GetDirectoryName(filePath);
		if (!Directory.Exists(fileDirectory)) {
			Directory.CreateDirectory(fileDirectory);
		}
	}

	//用父对象dat创建子对象
	public static UnityEngine.GameObject AddChild(UnityEngine.GameObject parent, UnityEngine.GameObject prefab, bool reSetSize = true) {
		// Both branches reset local position, rotation and scale; only with a parent is the copy
		// reparented and given the parent's layer.
		UnityEngine.GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.SetParent(parent.transform);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			// Only the new root takes the layer; its children keep theirs, unlike SetLayer.
			go.layer = parent.layer;
			RectTransform rect = go.GetComponent<RectTransform>();
			if (rect != null) {
				rect.localPosition = Vector3.zero;
				if (reSetSize)
					rect.sizeDelta = Vector2.zero;
			}
		} else if (go != null) {
			Transform t = go.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			RectTransform rect = go.GetComponent<RectTransform>();
			if (rect != null) {
				rect.localPosition = Vector3.zero;
				if (reSetSize)
					rect.sizeDelta = Vector2.zero;
			}
		}

		return go;
	}

	private static string AssetPath;

	//得到保存上次从服务器下载的代码文件夹。
	public static string OutDir {
		get { return Path.Combine(Application.persistentDataPath, "out/"); }
	}

	//用于读取随官方包带过来的资源
	public static string GetStreamingAssetsPath() {
		if (AssetPath != null)
			return AssetPath;

		// A jar URL into the Android package at dataPath, built on the first call and cached in
		// AssetPath.
		AssetPath = string.Format("jar:file://{0}!/assets/", Application.dataPath);
		return AssetPath;
	}

	//用于保存可指定的路径，如果有网络存储权限。
	public static string GetPersistentDataPath {
		get { return Application.persistentDataPath; }
	}

	//读取保存上次从服务器下载的配置文件。
	public static string ReadOutGameDefine() {
		string definePath = Path.Combine(OutDir, GameDefineFile);
		// A missing file gives null; otherwise each byte is bit-inverted back, e.g. 0x9E becomes
		// 0x61, then read as UTF-8.
		if (!File.Exists(definePath))
			return null;
		byte[] bytes = File.ReadAllBytes(definePath);
		for (int i = 0, imax = bytes.Length; i < imax; i++) {
			bytes[i] = (byte)~bytes[i];
		}
		return System.Text.Encoding.UTF8.GetString(bytes);
	}

	//递归设置物体和其子物体的Layer
	public static void SetLayer(Transform tran, int layer) {
		tran.gameObject.layer = layer;

		int count = tran.childCount;
		for (int i = 0; i < count; i++) {
			Transform t = tran.GetChild(i);
			SetLayer(t, layer);
		}
	}

	//数据加、解密
	public static void _MaskData(byte[] data) {
		// The first four bytes seed the mask and stay unchanged, so one call both masks and
		// unmasks; fewer than four bytes makes ToUInt32 throw.
		uint magic = BitConverter.ToUInt32(data, 0);
		for (int i = 4; i < data.Length; i++) {
			int m = i % 4;
			// The seed advances once per four-byte group, wrapping in uint; index 4 takes its low
			// byte, indexes 5 to 7 the next bytes up.
			if (m == 0) {
				magic = magic * 1103515245 + 12345;
			}
			data[i] ^= (byte)(magic >> (m * 8));
		}
	}

	//复制
	public static System.Object ArrayCopy(System.Object origin) {
		if (origin == null)
			return null;
		Type t = origin.GetType();
		if (!t.IsArray)
			return origin;
		Type et = t.GetElementType();
		Array array = origin as Array;
		int size = array.Length;
		if (size == 0) {
			return Array.CreateInstance(et, 0);
		}

		Array na = Array.CreateInstance(et, size);
		for (int i = 0; i < size; i++) {
			// Recursion copies nested arrays too, so int[][] gets new inner arrays, while
			// non-array elements stay the same objects.
			na.SetValue(Util.ArrayCopy(array.GetValue(i)), i);
		}
		return na;
	}

	//压缩
	public static byte[] Compress(byte[] buf) {
		using (MemoryStream ms = new MemoryStream()) {
			// Header: CRC32 of the uncompressed bytes, then their length, four bytes each; zlib
			// data at level 9 follows.
			ms.Write(System.BitConverter.GetBytes(CRC.CRC32(buf)), 0, 4);
			ms.Write(System.BitConverter.GetBytes(buf.Length), 0, 4);
			using (ComponentAce.Compression.Libs.zlib.ZOutputStream zip = new ComponentAce.Compression.Libs.zlib.ZOutputStream(ms, 9)) {
				zip.Write(buf, 0, buf.Length);
			}
			buf = ms.ToArray();
		}
		// The CRC seeds the mask and stays readable; length and compressed data are masked.
		_MaskData(buf);
		return buf;
	}

	public static void CreateBaseDirectory(string dirName) {
		DirectoryInfo dir = new DirectoryInfo(dirName);
		if (!dir.Parent.Exists) {
			CreateBaseDirectory(dir.Parent.FullName);
		}

		if (!dir.Exists) {
			Directory.CreateDirectory(dir.FullName);
		}
	}

	public delegate void CallbackTrigger();

	//字符串
	public static string DescribeProto(object obj, int level = 0, bool firstTab = true, bool lastNewline = true) {
		// One tab per level, so level 2 gives two tabs; firstTab false drops the first line's
		// indent, and lastNewline false trims the final CRLF.
		string strTab = string.Empty;
		for (int i = 0; i < level; i++) {
			strTab += "\t";
		}

		if (obj == null) {
			return (firstTab ? strTab : string.Empty) + "null" + (lastNewline ? "\r\n" : string.Empty);
		}

		Type type = obj.GetType();
		if (IsGeneralType(type)) {
			return (firstTab ? strTab : string.Empty) + (type == typeof(string) ? "\"" + obj + "\"" : obj) + (lastNewline ? "\r\n" : string.Empty);
		}

		string strFields = string.Empty;

		bool IsFirst = true;
		// Field kinds are tried in order: leaf, array, Dictionary<string, object>, then a type
		// named Client.*; a field of any other type, such as uint or a List, is left out.
		foreach (var field in obj.GetType().GetFields()) {
			Type fieldtype = field.FieldType;

			if (IsGeneralType(fieldtype)) {
				strFields += (IsFirst && !firstTab ? string.Empty : strTab) + field.Name + " = " + DescribeProto(field.GetValue(obj), 0, false, true);
				IsFirst = false;
				continue;
			}

			if (fieldtype.IsArray) {
				// 数组类型的协议属性
				Array array = field.GetValue(obj) as Array;

				Type arraytype = fieldtype.GetElementType();
				string strArraytype = arraytype.ToString();

				if (fieldtype == typeof(byte[])) {
					byte[] by = (array as byte[]);
					string byStr = string.Empty;
					// Byte arrays list at most their first 100 values.
					if (by != null) for (int i = 0; i < 100 && i < by.Length; i++) byStr += by[i] + ",";
					strFields += strTab + field.Name + " [" + strArraytype + "]" + (by == null ? "null\r\n" : byStr + "\r\n");
					continue;
				}

				int lastDot = strArraytype.LastIndexOf('.');
				if (lastDot >= 0) strArraytype = strArraytype.Substring(lastDot + 1);

				if (array == null) {
					strFields += strTab + field.Name + " [" + strArraytype + "]" + " null" + "\r\n";
				} else {
					// 获取数组类型的协议属性长度
					int size = array.Length;
					strFields += strTab + field.Name + " [" + strArraytype + "]" + " Length : " + size + "\r\n" + strTab + "[" + "\r\n";
					if (IsGeneralType(arraytype)) {
						string _item = string.Empty;
						for (int i = 0; i < size; i++) {
							_item += DescribeProto(array.GetValue(i), 0, false, false);
							_item += ";";
							// Leaf items are joined with semicolons and a line is flushed once it
							// reaches 40 characters; single-digit ints take two each, so twenty
							// per line.
							if (_item.Length >= 40) {
								strFields += strTab + "\t" + _item + "\r\n";
								_item = string.Empty;
							}
						}
						if (_item.Length > 0) {
							strFields += strTab + "\t" + _item + "\r\n";
						}

					} else {
						for (int i = 0; i < size; i++) {
							// Other items recurse two levels deeper, each after its index.
							strFields += strTab + "\t" + i + "\t" + DescribeProto(array.GetValue(i), level + 2, false, false) + ";\r\n";
						}
					}
					strFields += strTab + "]\r\n";
				}
				IsFirst = false;
				continue;
			}

			if (fieldtype == typeof(Dictionary<string, object>)) {
				Dictionary<string, object> dic = field.GetValue(obj) as Dictionary<string, object>;
				if (dic == null) {
					strFields += strTab + field.Name + " = null" + "\r\n";
				} else {
					strFields += strTab + field.Name + " = [Dictionary]" + "(Count = " + dic.Count + ")" + "\r\n";
					strFields += strTab + "[" + "\r\n";
					foreach (KeyValuePair<string, object> item in dic) {
						strFields += strTab + "\t" + item.Key + "=" + item.Value + "\r\n";
					}
					strFields += strTab + "]" + "\r\n";
				}
				continue;
			}

			if (fieldtype.ToString().IndexOf("Client.") == 0) {
				// 自定义类型，递归
				object _value = field.GetValue(obj);
				if (_value == null) {
					strFields += (IsFirst && !firstTab ? string.Empty : strTab) + field.Name + " = null" + "\r\n";
				} else {
					strFields += (IsFirst && !firstTab ? string.Empty : strTab) + field.Name + " = " + "\r\n" + DescribeProto(_value, level + 1);
				}
				IsFirst = false;
			}
		}

		if (!lastNewline && strFields.EndsWith("\r\n")) {
			strFields = strFields.Remove(strFields.Length - 2);
		}
		return strFields;
	}

	/// <summary>
	/// Leaves are enums, int, bool, float, long, double and string; uint, byte and other types are
	/// not.
	/// </summary>
	static bool IsGeneralType(Type type) {
		// not consider other type for the moment
		if (type.IsEnum || type == typeof(int) || type == typeof(bool) || type == typeof(float) || type == typeof(long) || type == typeof(double) || type == typeof(string)) {
			return true;
		}
		return false;
	}
}
