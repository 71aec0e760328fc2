using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Build step: lays out the player's data folder as a device's app holds it.
/// DataLayout &lt;dataFolder&gt; &lt;001_Client/data&gt; [settings file in it, gameDefine.txt by default]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string assets = Path.Combine(args[0], "assets");
		string source = args[1];
		Directory.CreateDirectory(Path.Combine(assets, "GameDll"));
		Directory.CreateDirectory(Path.Combine(assets, "UnityScene"));
		Directory.CreateDirectory(Path.Combine(assets, "AssetBundles"));

		// The game assembly, loaded by StartGame with Assembly.Load.
		string game = Path.Combine(AppContext.BaseDirectory, "Assembly-CSharp.dll");
		File.Copy(game, Path.Combine(assets, "GameDll", "Assembly-CSharp.dat"), true);

		// gameDefine.dat: the settings' bytes inverted, as FirstUtil.RevrtGameDefine reads them back.
		WriteGameDefine(Path.Combine(source, args.Length > 2 ? args[2] : "gameDefine.txt"), Path.Combine(assets, "gameDefine.dat"));

		// The scenes bundle holds no scene content: an empty bundle.
		string scenes = Path.Combine(assets, "UnityScene", "scenes.assetbundle");
		File.Delete(scenes);
		using (ZipFile.Open(scenes, ZipArchiveMode.Create)) { }

		ConfigBundle.PackConfig(Path.Combine(source, "Config"), Path.Combine(assets, "AssetBundles", "Config.assetbundle"));

		// The views the jobs need from the missing prefabs (Resources.Load reads <dataPath>/Resources).
		foreach (string view in Directory.GetFiles(Path.Combine(source, "Resources"), "*.prefab", SearchOption.AllDirectories))
		{
			string to = Path.Combine(args[0], "Resources", Path.GetRelativePath(Path.Combine(source, "Resources"), view));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(view, to, true);
		}
		Console.WriteLine("DataLayout: " + Path.GetFullPath(args[0]));
		return 0;
	}

	public static void WriteGameDefine(string settingsPath, string datPath)
	{
		byte[] bytes = File.ReadAllBytes(settingsPath);
		FirstUtil.RevrtGameDefine(bytes);
		File.WriteAllBytes(datPath, bytes);
	}
}
