using System.IO;
using System.IO.Compression;

/// <summary>
/// Build step: packs the config tables into the config bundle as ConfigControl.LoadConfigBack reads
/// it: a bundle (a zip archive whose entries are the text assets, named by table) masked with the
/// game's own Util._MaskData.
/// </summary>
public static class ConfigBundle
{
	public static void PackConfig(string configTextDir, string bundlePath)
	{
		MemoryStream zip = new MemoryStream();
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
		{
			foreach (string file in Directory.GetFiles(configTextDir, "*.txt"))
			{
				// ConfigControl splits a table into lines on "\r\n".
				string text = File.ReadAllText(file).Replace("\r\n", "\n").Replace("\n", "\r\n");
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry(Path.GetFileName(file)).Open()))
				{
					writer.Write(text);
				}
			}
		}
		byte[] bytes = zip.ToArray();
		Util._MaskData(bytes);
		Directory.CreateDirectory(Path.GetDirectoryName(bundlePath));
		File.WriteAllBytes(bundlePath, bytes);
	}
}
