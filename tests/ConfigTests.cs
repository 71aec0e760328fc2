/*
 * Reads the shipped config through the game's own classes. LoadBundle brings the built
 * Config.assetbundle in through ConfigControl by stepping engine frames. The tests then read typed
 * rows from ConfigManager, round-trip a camera-animation row through its CSV text, parse tab text
 * by hand, build an item from award text, and queue bundle loads on ResourceManager. Tests that
 * need the tables call LoadBundle first, in any order.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The config tables as the game reads them: the built, masked bundle through ConfigControl.
/// </summary>
public class ConfigTests
{
	/// <summary>The built bundle through ConfigControl, once a run.</summary>
	internal static void LoadBundle()
	{
		// The loaded tables outlive a test, so a second call keeps them and does not init the
		// engine again.
		if (ConfigControl.loadComplete)
			return;
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		new GameObject("ConfigControl").AddComponent<ConfigControl>();
		// The loop stops as soon as loading completes; if 300 frames pass first, the caller's
		// assert on loadComplete fails instead of the loop hanging.
		for (int i = 0; i < 300 && !ConfigControl.loadComplete; i++)
			Engine.Frame();
	}

	[Fact]
	public void BundleGivesTypedRows()
	{
		Assert.True(File.Exists(Path.Combine(Proc.DataDir, "assets", "AssetBundles", "Config.assetbundle")));
		LoadBundle();
		Assert.True(ConfigControl.loadComplete);

		// Lang.Parse took LangTxt; langFilterList is a DecodeSpecialValue column.
		Assert.Equal(new[] { 2, 3 }, Lang.GetConfigLang(30002).langFilterList.ToArray());
		ConfigStageCamAnim anim = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageCamAnim>(4);
		Assert.Equal(new[] { "CamTriggerUIShow" }, anim.triggerEventType);
		Assert.Equal(new[] { "ShowCount" }, anim.eventParam);
		Assert.Equal(1.5f, anim.startTime);
		Assert.Equal(1001, Singleton<ConfigManager>.Instance.GetConfig<ConfigStageData>(1001).id);
		Assert.Equal("2500#2501", Singleton<ConfigManager>.Instance.GetCommmonValue("GuideStageId"));
	}

	[Fact]
	public void CamAnimRowReadsBackWhatItWrites()
	{
		LoadBundle();
		ConfigStageCamAnim anim = Singleton<ConfigManager>.Instance.GetConfig<ConfigStageCamAnim>(4);
		// Writes the row out as CSV and parses it back; equal text both ways shows that no column
		// is lost or reordered.
		ConfigStageCamAnim back = ConfigStageCamAnim.GetConfigAnimFromString(anim.ToCSVString());
		Assert.Equal(new[] { "CamTriggerUIShow" }, back.triggerEventType);
		Assert.Equal(new[] { "ShowCount" }, back.eventParam);
		Assert.Equal(1.5f, back.startTime);
		Assert.Equal(anim.ToCSVString(), back.ToCSVString());
	}

	[Fact]
	public void TabTextKeepsAQuotedLastCellWithoutALineBreak()
	{
		ConfigCsv csv = new ConfigCsv();
		// The last row has no line break, and its quoted cell holds a doubled quote, which must
		// read back as the single quote in a"b.
		csv.Load("id\tname\r\n1\t\"a\"\"b\"");
		Assert.Equal("a\"b", csv.GetRow("1")[1]);
	}

	[Fact]
	public void AwardTextGivesTheItemOfItsIdAndCount()
	{
		Singleton<Global>.Instance.hero = new Client.p_hero();
		Singleton<Global>.Instance.hero.hero_type = 10001;
		BaseItemVo item = ItemUtil.GetItemByConfig("1001,5");
		Assert.Equal(1001, item.id);
		Assert.Equal(5, item.num);
	}

	[Fact]
	public void BundleLoadsPastFiveAtOnceAndAgainOnceCachedAllAnswer()
	{
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		ResourceManager res = SingletonSpawningMonoBehaviour<ResourceManager>.Instance;
		int answered = 0;
		res.LoadABAsset("UnityScene/scenes", o => answered++);
		// The loop ends on the first callback; the assert then checks there was exactly one.
		for (int i = 0; i < 100 && answered < 1; i++)
			Engine.Frame();
		Assert.Equal(1, answered);

		// The cached bundle again, and five that fail: the sixth waits for a free download.
		res.LoadABAsset("UnityScene/scenes", o => answered++);
		for (int n = 0; n < 5; n++)
			res.LoadABAsset("AssetBundles/Missing" + n, o => answered++);
		// Seven callbacks are needed: the first load, the cached reload and all five missing
		// bundles, so each failed load must still call back.
		for (int i = 0; i < 300 && answered < 7; i++)
			Engine.Frame();
		Assert.Equal(7, answered);
	}

	[Fact]
	public void MissingTableGivesNothing()
	{
		Assert.Empty(Singleton<ConfigManager>.Instance.GetAllConfig<ConfigTask>());
		Assert.Null(Singleton<ConfigManager>.Instance.GetConfig<ConfigNotice>(1));
	}
}
