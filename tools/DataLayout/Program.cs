using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Build step: lays out the player's data folder as a device's app holds it.
/// DataLayout &lt;dataFolder&gt; &lt;001_Client/data&gt;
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
		WriteGameDefine(Path.Combine(source, "gameDefine.txt"), Path.Combine(assets, "gameDefine.dat"));

		// The scenes bundle holds no scene content: an empty bundle.
		string scenes = Path.Combine(assets, "UnityScene", "scenes.assetbundle");
		File.Delete(scenes);
		using (ZipFile.Open(scenes, ZipArchiveMode.Create)) { }

		ConfigBundle.PackConfig(Path.Combine(source, "Config"), Path.Combine(assets, "AssetBundles", "Config.assetbundle"));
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
