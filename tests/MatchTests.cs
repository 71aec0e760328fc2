/*
 * Runs two-player match tests against one server process and two player processes shared by the
 * whole class. MatchPlayers, the xUnit class fixture, drives both new roles in parallel through
 * the UI until the match is open, and keeps what A's first, refused match click printed. Each
 * MatchTests instance records where the server output stood when it was built, so Saw searches
 * only its own test's log. Each test ends with both roles back on the main screen, because the
 * next test starts there.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The server and two roles that have opened the match the game's way (the guide stage left by its
/// select button, star stage 1-1 finished: m_guide_store_tos(6666, 1), the walkthrough's match
/// button, the tutorial match played through); both wait on the main screen.
/// </summary>
public sealed class MatchPlayers : IDisposable
{
	public const string Layer = "MainUIRoot_Canvas/UILayer/PanelLayer/";
	public const string Main = Layer + "Panel_MainUI(Clone)/";
	public const string Room = Layer + "Panel_SingleMatch(Clone)/";
	public const string Over = Layer + "Panel_StageOver(Clone)/";
	const string Login = "UICanvas/UILayer/PanelLogin(Clone)/";
	const string Create = "UICanvas/UILayer/PanelCreateRole(Clone)/";

	public readonly Proc Server = Proc.Server();
	public readonly Proc A = Proc.Player();
	public readonly Proc B = Proc.Player();
	public string RefusedA;

	public MatchPlayers()
	{
		// Both roles go through Open at once; only A's output is kept, for the first test.
		Parallel.Invoke(() => RefusedA = Open(A, "matchA", "阿"), () => Open(B, "matchB", "波"));
	}

	/// <summary>Returns what the main screen showed on BtnSingleMatch before the match was open.</summary>
	static string Open(Proc p, string account, string name)
	{
		// Each Until waits for the next object or log line before commands are sent to it. Until
		// only looks at output printed after it was called, so a screen from an earlier step can't
		// satisfy it.
		p.Until(Login + "BtnAccount");
		p.Send(Proc.EnterAccount(account));
		p.Until(Create + "RightInfo/BtnEnter");
		p.Send("type " + Create + "BottomCenter/NameInput/InputField " + name, "click " + Create + "RightInfo/BtnEnter");
		p.Until("SinglePlaySohw/BtnSelect [button]");
		p.Send("click " + Layer + "Panel_Stage(Clone)/RightTop/SinglePlaySohw/BtnSelect");
		p.Until("Panel_StageInfo(Clone)/BtnReturn [button]");
		p.Send("click " + Layer + "Panel_StageInfo(Clone)/BtnReturn");
		p.Until(Main + "RightBottom/BtnSingleMatch [button]");
		p.Send("click " + Main + "RightBottom/BtnSingleMatch");
		// Waits at most 5 seconds, not the default 40; the text returned holds the tip and is what
		// the first test checks.
		string refused = p.Until("通关星级关卡1-1后开启匹配", 5);
		p.Send("click " + Main + "RightBottom/BtnSelectStage");
		p.Until("Panel/1001 [button]");
		p.Send("click " + Layer + "Panel_StageInfo(Clone)/StageBg/ScrollView/Panel/1001");
		p.Until("Enter StatesRun");
		p.Send("trigger Hero_" + name + " FinishLine");
		p.Until("RankView/BtnConfirm [button]");
		p.Send("wait 1", "click " + Layer + "Panel_StarStageOver(Clone)/Center/RankView/BtnConfirm");
		p.Until("GuideTip(Clone)/Center/BtnSingleMatch [button]");
		p.Send("click MainUIRoot_Canvas/TipLayer/GuideTip(Clone)/Center/BtnSingleMatch");
		p.Until(Room + "BtnStart [button]");
		p.Send("click " + Room + "BtnStart");
		p.Until("Enter StatesIdle");
		p.Send("trigger Hero_" + name + " FinishLine");
		p.Until(Over + "TopCenter/Title/BtnBack [button]");
		p.Send("click " + Over + "TopCenter/Title/BtnBack");
		p.Until(Main + "RightBottom/BtnSingleMatch [button]");
		return refused;
	}

	public void Dispose()
	{
		A.Dispose();
		B.Dispose();
		Server.Dispose();
	}
}

/// <summary>
/// Each test starts and ends with both roles on the main screen.
/// </summary>
public class MatchTests : IClassFixture<MatchPlayers>
{
	const string Main = MatchPlayers.Main;
	const string Room = MatchPlayers.Room;
	const string Over = MatchPlayers.Over;
	readonly MatchPlayers _m;

	/// <summary>
	/// Server output length when this instance was built. xUnit builds a new MatchTests for each
	/// test, so Saw starts at that test's first log line.
	/// </summary>
	readonly int _mark;

	public MatchTests(MatchPlayers m)
	{
		_m = m;
		_mark = m.Server.Output.Length;
	}

	/// <summary>Waits for a server log line of this test (role ids depend on which role was made first).</summary>
	string Saw(string pattern, int seconds = 10)
	{
		var until = DateTime.UtcNow.AddSeconds(seconds);
		// Polls every 50 ms. The pattern is a regex, so callers escape parentheses. Returns all
		// server output since the mark, not just the match, so callers can assert more patterns on
		// it.
		while (!Regex.IsMatch(_m.Server.Output.Substring(_mark), pattern))
		{
			if (DateTime.UtcNow > until) throw new TimeoutException("no " + pattern + " in:\n" + _m.Server.Output.Substring(_mark));
			Thread.Sleep(50);
		}
		return _m.Server.Output.Substring(_mark);
	}

	static int Countdown(string screen)
	{
		// Takes the last TimeTxt value in the dump, which is the newest: a dump holding TimeTxt
		// "27" and then "25" gives 25. At least one match is needed, since the index is Count - 1.
		MatchCollection shown = Regex.Matches(screen, Regex.Escape(Room + "TimeTxt \"") + @"(\d+)""");
		return int.Parse(shown[shown.Count - 1].Groups[1].Value);
	}

	static float Z(string screen, string hero)
	{
		// Reads the third coordinate of the hero's pos line; (?m)^ anchors the match to a line
		// start. "Hero_阿 pos (1.0, 0.5, 3.2)" gives 3.2, parsed with the invariant culture so the
		// dot is always read as a decimal point.
		Match pos = Regex.Match(screen, "(?m)^" + hero + @" pos \([^,]+, [^,]+, ([^)]+)\)");
		return float.Parse(pos.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}

	[Fact]
	public void MatchOpensWithGuideRecordThenJoinShowsTheBarAndCancelStopsMatching()
	{
		Assert.Matches("TipContainer/[^\n]*通关星级关卡1-1后开启匹配", _m.RefusedA);
		string log = _m.Server.Output;
		// The next assertion checks the guide record's content; this one checks that the record
		// reached the server before A's first room join.
		Assert.True(log.IndexOf("m_guide_store_tos 阿(") < log.IndexOf("m_room_join_tos 阿("));
		Assert.Matches(@"m_guide_store_tos 阿\(\d+\) key=6666 value=1", log);

		_m.A.Send("click " + Main + "RightBottom/BtnSingleMatch");
		string bar = _m.A.Until(Main + "CenterTop/MatchingUI/TimeText \"00:2", 20);
		Assert.Contains(Main + "CenterTop/MatchingUI/BtnCancel [button]", bar);
		_m.A.Send("click " + Main + "CenterTop/MatchingUI/BtnCancel", "show");
		Saw(@"m_room_leave_tos 阿\(\d+\) -> left");
		string hidden = _m.A.Until(Main + "RightBottom/BtnSingleMatch [button]", 20);
		Assert.DoesNotContain("MatchingUI/BtnCancel", hidden);

		_m.B.Send("click " + Main + "RightBottom/BtnSingleMatch");
		_m.B.Until(Main + "CenterTop/MatchingUI/TimeText", 20);
		Saw(@"m_room_join_tos 波\(\d+\) -> waiting");
		_m.B.Send("click " + Main + "CenterTop/MatchingUI/BtnCancel");
		Saw(@"m_room_leave_tos 波\(\d+\) -> left");
	}

	[Fact]
	public void MatchedRolesSeeEachOtherComeLeaveAndGetReady()
	{
		// The half-second wait and the Saw below put A in the waiting state before B joins, so B's
		// join finds A and the two are matched.
		_m.A.Send("click " + Main + "RightBottom/BtnSingleMatch", "wait 0.5");
		Saw(@"m_room_join_tos 阿\(\d+\) -> waiting");
		_m.B.Send("click " + Main + "RightBottom/BtnSingleMatch");
		Assert.Contains(Room + "Roles/RoleSelf/LabRoleName \"阿\"", _m.A.Until(Room + "Roles/Role1/LabRoleName \"波\"", 20));
		_m.B.Until(Room + "Roles/Role1/LabRoleName \"阿\"", 20);

		_m.B.Send("click " + Room + "BtnReturn");
		_m.B.Until(Main + "RightBottom/BtnSingleMatch [button]", 20);
		_m.A.Until(Room + "Roles/Role1/UnknowIcon", 20);
		_m.B.Send("click " + Main + "RightBottom/BtnSingleMatch");
		Saw(@"m_room_join_tos 波\(\d+\) -> joined a room of 2");
		_m.A.Until(Room + "Roles/Role1/LabRoleName \"波\"", 20);
		// Back in the room, B's countdown starts again at one a second.
		int before = Countdown(_m.B.Until(Room + "TimeTxt", 20));
		// Over 2.5 s, at one tick a second, the countdown crosses two or three whole seconds
		// depending on where the first reading fell: 30 before gives 28 or 27 after.
		Assert.InRange(before - Countdown(_m.B.Screen("wait 2.5")), 2, 3);

		_m.A.Send("click " + Room + "BtnStart");
		Saw(@"m_room_ready_tos 阿\(\d+\) -> 1/2 ready");
		// After A readies, both screens gray B's row (Role1 on A's screen, RoleSelf on B's), while
		// A's own row stays ungrayed.
		string a = _m.A.Until(Room + "Roles/Role1/GrayImage", 20);
		string b = _m.B.Until(Room + "Roles/RoleSelf/GrayImage", 20);
		Assert.DoesNotContain(Room + "Roles/RoleSelf/GrayImage", a);
		Assert.DoesNotContain(Room + "Roles/Role1/GrayImage", b);

		_m.A.Send("click " + Room + "BtnReturn");
		_m.B.Send("click " + Room + "BtnReturn");
		_m.A.Until(Main + "RightBottom/BtnSingleMatch [button]", 20);
		_m.B.Until(Main + "RightBottom/BtnSingleMatch [button]", 20);
		// With only one of two roles ready, leaving must not have started a fight anywhere in this
		// test's log.
		Assert.DoesNotContain("fight start", Saw(@"m_room_leave_tos 波\(\d+\) -> left"));
	}

	[Fact]
	public void TheFasterRacerWinsOnBothScreensAndBothCupsChange()
	{
		_m.A.Send("click " + Main + "RightBottom/BtnSingleMatch", "wait 0.5");
		Saw(@"m_room_join_tos 阿\(\d+\) -> waiting");
		_m.B.Send("click " + Main + "RightBottom/BtnSingleMatch");
		_m.A.Until(Room + "Roles/Role1/LabRoleName \"波\"", 20);
		_m.B.Until(Room + "Roles/Role1/LabRoleName \"阿\"", 20);
		_m.A.Send("click " + Room + "BtnStart");
		_m.B.Send("click " + Room + "BtnStart");
		string a = null, b = null;
		Parallel.Invoke(() => a = _m.A.Until("Enter StatesRun", 20), () => b = _m.B.Until("Enter StatesRun", 20));
		Assert.Contains("Panel_Stage(Clone)/RightTop/MultyPlaySohw/PlayerNameShow2", a);
		Assert.Contains("Panel_Stage(Clone)/Center/fx_daojishi(Clone)", b);
		// Each runner in its slot's lane: A in slot 0, B a lane (2.1) further.
		string lanes = _m.B.Screen("show Hero_阿", "show Hero_波");
		// Compared to one decimal place: a Z of 3.0 for A needs 5.1 for B.
		Assert.Equal(Z(lanes, "Hero_阿") + 2.1f, Z(lanes, "Hero_波"), 1);
		string log = Saw("fight go map=3001");
		Assert.Matches(@"fight start map=3001 players: 阿\(\d+\), 波\(\d+\)", log);
		Assert.Matches(@"m_fight_load_tos 波\(\d+\) -> \d/2 loaded", log);

		// A crosses first after a one-second wait. B waits for its fx_daoshu10 effect before
		// crossing, so A wins with the shorter time.
		_m.A.Send("wait 1", "trigger Hero_阿 FinishLine");
		_m.B.Until("Panel_Stage(Clone)/Center/fx_daoshu10(Clone)", 20);
		_m.B.Send("trigger Hero_波 FinishLine");
		log = Saw(@"competition result map=3001: 阿 \d+ms \+20, 波 \d+ms -10");
		Assert.Matches(@"m_fight_op_tos 阿\(\d+\) -> relayed from slot 0", log);
		Assert.Matches(@"m_fight_op_tos 波\(\d+\) -> relayed from slot 1", log);

		foreach (Proc p in new[] { _m.A, _m.B })
		{
			string over = p.Until(Over + "TopCenter/Title/BtnBack [button]", 20);
			var times = Regex.Matches(over, @"SingleMatchFinishItem\(Clone\)/TextTime ""(\d\d:\d\d\.\d\d\d)""");
			Assert.Matches("TextIndex \"1\"\\s+\\S+TextName \"阿\"", over);
			Assert.Matches("TextIndex \"2\"\\s+\\S+TextName \"波\"", over);
			// Times are fixed-width mm:ss.fff, so ordinal string order is time order: the first
			// row's time must be the smaller.
			Assert.True(string.CompareOrdinal(times[0].Groups[1].Value, times[1].Groups[1].Value) < 0);
			Assert.Contains("AddTextCups \"+20\"", over);
			Assert.Contains("AddTextCups \"-10\"", over);
		}
		_m.A.Send("click " + Over + "TopCenter/Title/TodyBest/BtnDetail");
		_m.A.Until("RankView/TitleText \"竞速赛道-今日排行版\"", 20);
		_m.A.Send("click " + Over + "TopCenter/Title/BtnBack");
		_m.B.Send("click " + Over + "TopCenter/Title/BtnBack");
		// Back on the main screen, each role's count shows its result, with A's raised by 20 and
		// B's lowered by 10: 1520 and 1490 from a shared 1500.
		_m.A.Until(Main + "LeftTop/HeadInfo/Lab_Lev \"1520\"", 20);
		_m.B.Until(Main + "LeftTop/HeadInfo/Lab_Lev \"1490\"", 20);
	}

	[Fact]
	public void RankRowsAddedByALongerListGoBelowTheOthers()
	{
		Engine.Init(Proc.DataDir, Proc.NewFolder());
		new GameObject("GameSceneManager").AddComponent<StageSceneManager>();
		PanelStageOver over = new GameObject("Panel_StageOver").AddComponent<PanelStageOver>();
		StageTests.Set(over, "_detailRankPrefab", new GameObject("RankItemRender"));
		over.SetRankData(new[] { NetTests.Rank(1, "甲", 0) });
		// The second, longer list keeps the first row and adds one. The new row sits one step of
		// 63.4 below the first row at -41, so at -104.4.
		over.SetRankData(new[] { NetTests.Rank(1, "甲", 0), NetTests.Rank(2, "乙", 0) });
		Transform rows = over.transform.Find("RankView/ScrollView/Viewport/ItemListGo");
		Assert.Equal(2, rows.childCount);
		Assert.Equal(-41f, rows.GetChild(0).localPosition.y, 2);
		Assert.Equal(-41f - 63.4f, rows.GetChild(1).localPosition.y, 2);
	}
}
