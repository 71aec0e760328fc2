using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The beginner guide stages, the server-pushed guide, the match unlock with its UI walkthrough and the
/// tutorial match, through the player as a process against the server stand-in.
/// </summary>
public class GuideTests
{
	const string Create = "UICanvas/UILayer/PanelCreateRole(Clone)";
	const string Layer = "MainUIRoot_Canvas/UILayer/PanelLayer/";
	const string Main = Layer + "Panel_MainUI(Clone)";
	const string Box = "MainUIRoot_Canvas/TipLayer/AlertContainer/AlertBox(Clone)";
	const string StageGuide = "MainUIRoot_Canvas/TipLayer/Panel_StageGuide(Clone)";
	const string Tip = "MainUIRoot_Canvas/TipLayer/GuideTip(Clone)";
	const string StartGuideTip = Box + "/Center/Message \"新的指引关卡已经开启，点击确定进入指引。\"";

	[Fact]
	public void GuideStageShowsEachTriggersStepSlowsTimeAndItsEndReturnsToTheMainScreen()
	{
		using (Proc server = Proc.Server())
		using (Proc player = Proc.Player())
		{
			NewRole(player, "guide1", "引导甲");
			string shown = player.Screen("wait 5", "trigger Hero_引导甲 GuideTrigger1");
			Assert.Contains(StageGuide + "/CenterBottom/GuideText \"点击屏幕右侧跳跃，越过前方的障碍！\"", shown);
			Assert.Contains(StageGuide + "/CenterRight/fx_button(Clone)", shown);
			// SlowRate 0.1: a second of play is a tenth of a second of race time.
			Assert.InRange(RaceTime(player.Screen("wait 1")) - RaceTime(shown), 0.05, 0.2);
			// The left half asks for a colour change, not the jump this step wants.
			Assert.Contains(StageGuide + "/CenterBottom/GuideText", player.Screen("touch 200 360 0.1"));
			shown = player.Screen("touch 1000 360 0.1");
			Assert.DoesNotContain(StageGuide + "/CenterBottom/GuideText", shown);
			Assert.InRange(RaceTime(player.Screen("wait 1")) - RaceTime(shown), 0.8, 1.2);

			shown = player.Screen("trigger Hero_引导甲 FinishLine", "wait 1");
			Assert.Contains(Box + "/Center/Message \"恭喜你完成了新手指引！\"", shown);
			server.WaitFor("m_guide_finish_tos 引导甲(", 5);
			Assert.Contains(Main + "/RightBottom/BtnSelectStage [button]", player.Screen("click " + Box + "/Buttons/BtnCenterCmd", "wait 2"));
		}
	}

	[Fact]
	public void ServerKeepsTheRolesGuideAndOffersTheNextGuideStageOnTheMainScreenAfterItsAlert()
	{
		using (Proc server = Proc.Server())
		{
			using (Proc first = Proc.Player())
			{
				NewRole(first, "guide2", "引导乙");
				first.Screen("wait 5", "trigger Hero_引导乙 FinishLine", "wait 1");
				// m_guide_finish_tos is answered with the offer of guide 2, which the next main screen alerts.
				Assert.Contains(StartGuideTip, first.Screen("click " + Box + "/Buttons/BtnCenterCmd", "wait 2"));
			}
			using (Proc again = Proc.Player())
			{
				again.Send(Proc.LogIn("guide2"));
				Assert.Contains(StartGuideTip, again.Screen("wait 4"));
				Assert.Contains("/StageNameText \"地图名称:新手指引2\"", again.Screen("click " + Box + "/Buttons/BtnCenterCmd", "wait 2"));
			}
		}
	}

	[Fact]
	public void FinishingTheMatchOpenStageStoresTheRecordAndTheWalkthroughPointsAtTheOpenMatchButton()
	{
		using (Proc server = Proc.Server())
		using (Proc player = Proc.Player())
		{
			string shown = OpenMatch(player, "guide3", "引导丙");
			Assert.Matches(@"m_guide_store_tos 引导丙\(\d+\) key=6666 value=1", server.Output);
			Assert.Contains(Tip + "/Center/GuideTxt/Text \"匹配已经开启！\\n点击这里和其他玩家一起比赛吧。\"", shown);
			Assert.Contains(Tip + "/Center/BtnSingleMatch [button]", shown);
			Assert.DoesNotContain(Main + "/RightBottom/BtnSingleMatch", shown);

			shown = player.Screen("click " + Tip + "/Center/BtnSingleMatch", "wait 0.5");
			Assert.DoesNotContain(Tip, shown);
			// The match is open: the button joins a room instead of showing MatchNotOpenTip.
			Assert.Contains(Layer + "Panel_SingleMatch(Clone)/BtnStart [button]", shown);
			server.WaitFor("m_room_join_tos 引导丙(", 5);
		}
	}

	[Fact]
	public void FirstMatchIsTheTutorialMatchThatStartsByItselfAndShowsItsOwnResult()
	{
		using (Proc server = Proc.Server())
		using (Proc player = Proc.Player())
		{
			OpenMatch(player, "guide4", "引导丁");
			string shown = player.Screen("click " + Tip + "/Center/BtnSingleMatch", "wait 0.5");
			Assert.Contains(Layer + "Panel_SingleMatch(Clone)/Roles/Role5/LabRoleName \"陪练5\"", shown);
			player.Until("Enter StatesRun", 30);
			player.Screen("wait 1", "trigger Hero_引导丁 FinishLine");
			shown = player.Until(Layer + "Panel_StageOver(Clone)/TopCenter/Title/BtnBack [button]", 20);
			// OnFirstMatchOver: the role first with its race time, each stand-in 500 ms a place behind.
			string row = Layer + "Panel_StageOver(Clone)/Center/RankView/ItemListGo/SingleMatchFinishItem(Clone)/";
			Match self = Regex.Match(shown, Regex.Escape(row) + "TextIndex \"1\"\n.*TextName \"引导丁\"\n.*TextTime \"00:(\\d\\d\\.\\d{3})\"");
			Match second = Regex.Match(shown, Regex.Escape(row) + "TextIndex \"2\"\n.*TextName \"陪练1\"\n.*TextTime \"00:(\\d\\d\\.\\d{3})\"");
			Assert.True(self.Success && second.Success, shown);
			Assert.InRange(Seconds(second.Groups[1].Value) - Seconds(self.Groups[1].Value), 0.5, 0.6);
			Assert.Contains(row + "TextName \"陪练5\"", shown);
			Assert.DoesNotContain("m_fight_finish_tos", server.Output);
		}
	}

	/// <summary>Leaves the guide stage by its select button and finishes star stage 1-1 (OpenMatchStageId); returns the main screen after.</summary>
	static string OpenMatch(Proc player, string account, string name)
	{
		NewRole(player, account, name);
		player.Screen("wait 4", "click " + Layer + "Panel_Stage(Clone)/RightTop/SinglePlaySohw/BtnSelect", "wait 1",
			"click " + Layer + "Panel_StageInfo(Clone)/StageBg/ScrollView/Panel/1001");
		player.Until("Enter StatesRun", 10);
		player.Screen("trigger Hero_" + name + " FinishLine", "wait 2");
		return player.Screen("click " + Layer + "Panel_StarStageOver(Clone)/Center/RankView/BtnConfirm", "wait 2");
	}

	static void NewRole(Proc player, string account, string name)
	{
		player.Send(Proc.LogIn(account)).Send("wait 2", "type " + Create + "/BottomCenter/NameInput/InputField " + name,
			"click " + Create + "/RightInfo/BtnEnter");
	}

	static double RaceTime(string shown)
	{
		Match m = Regex.Match(shown, "/TopCenter/LabTime \"(\\d\\d):(\\d\\d\\.\\d{3})\"");
		Assert.True(m.Success, shown);
		return int.Parse(m.Groups[1].Value) * 60 + Seconds(m.Groups[2].Value);
	}

	static double Seconds(string text)
	{
		return double.Parse(text, CultureInfo.InvariantCulture);
	}
}
