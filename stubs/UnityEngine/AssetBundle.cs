// Stand-in for the Unity engine: asset bundles, Resources and TextAsset. A bundle is a zip archive;
// each entry is an asset named by its file name without extension; text entries load as TextAsset.
// A prefab that is not there is a blank GameObject named after the asset.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		public byte[] bytes { get; internal set; }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public override string ToString() { return text; }
	}

	public sealed class AssetBundle : Object {
		readonly List<Object> assets = new List<Object>();

		internal AssetBundle(string bundleName, byte[] zip) {
			name = bundleName;
			if (zip == null)
				return;
			using (ZipArchive archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read)) {
				foreach (ZipArchiveEntry e in archive.Entries) {
					if (e.Name.Length == 0)
						continue;
					string assetName = Path.GetFileNameWithoutExtension(e.Name);
					if (e.Name.EndsWith(".prefab")) {
						assets.Add(new GameObject(assetName, true));
					} else {
						MemoryStream data = new MemoryStream();
						using (Stream s = e.Open())
							s.CopyTo(data);
						assets.Add(new TextAsset { name = assetName, bytes = data.ToArray() });
					}
				}
			}
		}

		// Null when the bytes are not a zip archive.
		internal static AssetBundle FromBytes(string bundleName, byte[] bytes) {
			try {
				return new AssetBundle(bundleName, bytes);
			} catch (InvalidDataException) {
				return null;
			}
		}

		// The first asset; a bundle with none gives a blank object named after the bundle.
		public Object mainAsset {
			get {
				if (assets.Count == 0)
					assets.Add(new GameObject(name, true));
				return assets[0];
			}
		}

		public Object[] LoadAllAssets() { return assets.ToArray(); }

		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects)
				foreach (Object o in assets)
					Object.DestroyImmediate(o);
			destroyed = true;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) {
			AssetBundle ab = FromBytes("", binary);
			if (ab == null)
				Debug.LogError("Failed to read data for the AssetBundle.");
			return new AssetBundleCreateRequest { assetBundle = ab };
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation {
		public AssetBundle assetBundle { get; internal set; }
	}

	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object o;
			if (!loaded.TryGetValue(path, out o) || o == null) {
				GameObject go = new GameObject(Path.GetFileName(path), true);
				// A view shipped as <dataPath>/Resources/<path>.prefab: one object path a line, made as
				// blank objects; a leading '-' makes the object start hidden.
				string view = Path.Combine(Application.dataPath, "Resources", path + ".prefab");
				if (File.Exists(view))
					foreach (string line in File.ReadAllLines(view))
						if (line.Trim().Length > 0)
							go.transform.Find(line.Trim().TrimStart('-')).gameObject.SetActive(!line.Trim().StartsWith("-"));
				loaded[path] = o = go;
			}
			return o;
		}
	}
}
