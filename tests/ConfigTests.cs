using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The config tables as the game reads them: the built, masked bundle through ConfigControl.
/// </summary>
public class ConfigTests
{
	[Fact]
	public void BundleGivesTypedRows()
	{
		Assert.True(File.Exists(Path.Combine(Proc.DataDir, "assets", "AssetBundles", "Config.assetbundle")));
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		new GameObject("ConfigControl").AddComponent<ConfigControl>();
		for (int i = 0; i < 300 && !ConfigControl.loadComplete; i++)
			Engine.Frame();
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
	public void MissingTableGivesNothing()
	{
		Assert.Empty(Singleton<ConfigManager>.Instance.GetAllConfig<ConfigTask>());
		Assert.Null(Singleton<ConfigManager>.Instance.GetConfig<ConfigNotice>(1));
	}
}
