using System;
using System.Text.RegularExpressions;
using Client;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main screen and the common UI, through the player as a process against the server stand-in,
/// and the panel, alert and tip classes called directly.
/// </summary>
public class MainTests
{
	const string Login = "UICanvas/UILayer/PanelLogin(Clone)";
	const string Create = "UICanvas/UILayer/PanelCreateRole(Clone)";
	const string Main = "MainUIRoot_Canvas/UILayer/PanelLayer/Panel_MainUI(Clone)";
	const string Box = "MainUIRoot_Canvas/TipLayer/AlertContainer/AlertBox(Clone)";
	const string Ticker = Main + "/CenterTop/Broadcast/Mask/TextMsg \"";

	[Fact]
	public void TickerScrollsConfigRowsAndEveryEnterGameBroadcast()
	{
		using (Proc server = Proc.Server())
		using (Proc a = MainScreen("m1", "阿红"))
		{
			Assert.Contains(Ticker + "欢迎 阿红 进入跑酷世界！\"", a.Screen("wait 3.5"));
			// Back on the main screen from the guide stage: nothing is queued, so a config row scrolls.
			a.Screen("click " + Box + "/Buttons/BtnCenterCmd", "wait 2");
			string shown = a.Screen("click MainUIRoot_Canvas/UILayer/PanelLayer/Panel_Stage(Clone)/RightTop/SinglePlaySohw/BtnSelect", "wait 3.5");
			Assert.Matches(Regex.Escape(Ticker) + "(欢迎来到跑酷世界，祝你比赛顺利！|完成星级关卡可以获得星星，星星越多解锁的关卡越多！)\"", shown);

			using (Proc b = Proc.Player())
			{
				NewRole(b, "m2", "小蓝", "ButtonBoy");
				b.Send("wait 2").WaitFor("成功登录上服务器");
			}
			// Queued while the config row scrolls, then shown.
			Assert.Contains(Ticker + "欢迎 小蓝 进入跑酷世界！\"", a.Screen("wait 10"));
		}
	}

	[Fact]
	public void HeroPreviewShowsTheHeroOfTheRolesSexAndTurnsWhenDragged()
	{
		using (Proc server = Proc.Server())
		using (Proc player = MainScreen("m3", "阿蓝", "ButtonBoy"))
		{
			string shown = player.Screen("wait 1", "show RoleCamera(Clone)");
			Assert.Contains(Main + "/LeftTop/HeadInfo/RoleHead\n", shown);
			Assert.DoesNotContain("RoleHead2", shown);
			Assert.Contains(Main + "/Center/RoleBody\n", shown);
			Assert.Matches(@"RoleCamera\(Clone\)/Hero10002\(Clone\) pos .* rot \(0.0, 150.0, 0.0\)", shown);
			// SpinWithMouse: half a degree per pixel, dragging right turns it back.
			shown = player.Screen("drag " + Main + "/Center/RoleBody 40 0", "show RoleCamera(Clone)");
			Assert.Matches(@"RoleCamera\(Clone\)/Hero10002\(Clone\) pos .* rot \(0.0, 130.0, 0.0\)", shown);
		}
	}

	[Fact]
	public void AlertsAndTipsShowTheirTextsAndRunTheChosenButton()
	{
		// No server: the list fails before the alert layer exists, so Alert shows nothing.
		using (Proc alone = Proc.Player())
		{
			string shown = alone.Screen("wait 4");
			Assert.Contains("/LabDesc \"加载服务器列表\"", shown);
			Assert.DoesNotContain("AlertBox", shown);
		}
		Proc server = Proc.Server();
		try
		{
			using (Proc player = MainScreen("m4", "阿绿"))
			{
				string shown = player.Screen("wait 0.5");
				Assert.Contains(Box + "/Center/Message \"新的指引关卡已经开启，点击确定进入指引。\"", shown);
				Assert.Contains(Box + "/Buttons/BtnCenterCmd/Text \"确定\"", shown);
				Assert.DoesNotContain(Box + "/Buttons/BtnOK", shown);
				// A queued tip: TipManager makes it, Tips fades it and hands it back.
				shown = player.Screen("click " + Main + "/RightBottom/BtnSingleMatch", "wait 0.5");
				Assert.Contains("TipContainer/LabTipPrefab(Clone) \"<color=#FFFFFF>通关星级关卡1-1后开启匹配</color>\"", shown);
				Assert.DoesNotContain("LabTipPrefab", player.Screen("wait 2.5"));

				server.Dispose();
				server = null;
				shown = player.Screen("wait 1");
				Assert.Contains(Box + "/Center/Message \"与服务器的连接已断开\"", shown);
				Assert.Contains(Box + "/Buttons/BtnOK/Text \"重新连接\"", shown);
				Assert.Contains(Box + "/Buttons/BtnCancel/Text \"取消\"", shown);
				Assert.DoesNotContain("AlertBox", player.Screen("click " + Box + "/Buttons/BtnCancel"));
			}
		}
		finally
		{
			if (server != null)
				server.Dispose();
		}
	}

	[Fact]
	public void EscapeGoesBackOnTheLoginPanelsAndEndsTheGameInTheMainScene()
	{
		using (Proc server = Proc.Server())
		using (Proc player = Proc.Player())
		{
			// The platform is off: ExitDialog does nothing and the login panel stays.
			string shown = player.Screen("wait 4", "key Escape");
			Assert.Contains(Login + "/Btn_Enter [button]", shown);
			Assert.DoesNotContain("ExitDialog", player.Output);
			player.Send(Proc.LogIn("m5"));
			Assert.Contains(Create + "/RightInfo/BtnEnter [button]", player.Screen("wait 2"));
			// Any other login panel goes back to the one before.
			shown = player.Screen("key Escape");
			Assert.Contains(Login + "/Btn_Enter [button]", shown);
			Assert.DoesNotContain(Create, shown);
		}
		using (Proc server = Proc.Server())
		using (Proc player = Proc.Player())
		{
			// A new role's guide stage, in the main scene: StageSceneManager quits on Escape (a Windows player).
			NewRole(player, "m6", "阿紫", "ButtonGirl");
			Assert.Contains("Panel_Stage(Clone)", player.Screen("wait 3"));
			string output = player.Send("key Escape", "show ~escape").Quit();
			Assert.DoesNotContain("no object at ~escape", output);
		}
	}

	// A role made by a first start (which goes on to the beginner guide stage); a second start
	// selects it and comes to the main screen.
	static Proc MainScreen(string account, string name, string sex = "ButtonGirl")
	{
		using (Proc first = Proc.Player())
		{
			NewRole(first, account, name, sex);
			first.Send("wait 2").WaitFor("成功登录上服务器");
		}
		Proc player = Proc.Player();
		player.Send(Proc.LogIn(account)).Send("wait 3").WaitFor("SwitchToMainScence");
		return player;
	}

	static void NewRole(Proc player, string account, string name, string sex)
	{
		player.Send(Proc.LogIn(account)).Send("wait 2", "click " + Create + "/RightInfo/Sex/" + sex,
			"type " + Create + "/BottomCenter/NameInput/InputField " + name, "click " + Create + "/RightInfo/BtnEnter");
	}

	[Fact]
	public void CupCountChangesWithTheScoreOnlyNotWithTheRunnersSpeed()
	{
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		new GameObject("Timers").AddComponent<TimerManager>();
		Singleton<Global>.Instance.role_base = new p_role_base();
		Singleton<Global>.Instance.hero = new p_hero();
		Singleton<Global>.Instance.hero.score = 1500;
		PanelMainUI panel = new GameObject("Panel_MainUI").AddComponent<PanelMainUI>();
		FrameworkTests.Frames(1);
		Text cups = panel.transform.Find("LeftTop/HeadInfo/Lab_Lev").GetComponent<Text>();
		EventManager.Send(EventIdx.RoleSpeedState, 2);
		Assert.Equal("1500", cups.text);
		EventManager.Send(EventIdx.ScoreChange, 1520);
		Assert.Equal("1520", cups.text);
	}

	[Fact]
	public void AnAlertsButtonCanShowTheNextAlert()
	{
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/AlertBox", null);
		GameObject container = new GameObject("AlertContainer");
		Alert.Clean();
		Alert.InitAlert(container);
		Alert.Show("第一", () => Alert.ShowSingleBtnAlert("第二", "好"), null);
		FrameworkTests.Frames(1);
		GameObject box = container.transform.Find("AlertBox(Clone)").gameObject;
		Engine.Click(box.transform.Find("Buttons/BtnOK").gameObject);
		FrameworkTests.Frames(1);
		Assert.True(box.activeSelf);
		Assert.Equal("第二", box.transform.Find("Center/Message").GetComponent<Text>().text);
	}

	static bool Shows(GameObject container, string text)
	{
		for (int i = 0; i < container.transform.childCount; i++)
		{
			GameObject tip = container.transform.GetChild(i).gameObject;
			if (tip.activeSelf && tip.GetComponentInChildren<Text>().text.Contains(text))
				return true;
		}
		return false;
	}

	[Fact]
	public void TheImmediateTipKeepsItsObjectWhenQueuedTipsReuseFadedOnes()
	{
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		new GameObject("Timers").AddComponent<TimerManager>();
		SingletonSpawningMonoBehaviour<ResourceManager>.Instance.LoadAsset("Prefab/UI/LabTipPrefab", null);
		GameObject layer = new GameObject("TipLayer");
		GameObject container = layer.transform.Find("TipContainer").gameObject;
		TipManager tips = layer.AddComponent<TipManager>();
		FrameworkTests.Frames(1);
		tips.ShowTip("立即", ColorEnum.White, true);
		FrameworkTests.Frames(150);
		Assert.False(Shows(container, "立即"));
		// Five queued tips, 0.8 s apart: the fifth comes when four objects exist and two have faded.
		for (int i = 1; i <= 5; i++)
			tips.ShowTip("排队" + i, ColorEnum.White, false);
		for (int i = 0; i < 600 && !Shows(container, "排队5"); i++)
			Engine.Frame();
		tips.ShowTip("又一次", ColorEnum.White, true);
		FrameworkTests.Frames(1);
		Assert.True(Shows(container, "排队5"));
	}
}
