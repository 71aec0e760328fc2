/*
 * Tests of star stages. Most tests run end to end: a server process and a player process are
 * driven by text commands (type, click, wait, show, key, touch, trigger), and the tests search
 * their output for UI paths, state entries and server log lines. The remaining tests build game
 * objects in-process after Engine.Init with fresh folders, advance time with Engine.Frame, and
 * reach private members by reflection. Each end-to-end test uses its own account name. New roles
 * go through role creation and the guide stage before reaching stage select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
	/// <summary>
	/// Path prefixes of UI objects as they appear in "show" output. Select, Cards, Stage and Over
	/// are built from Layer, so they move together if Layer changes.
	/// </summary>
	const string Login = "UICanvas/UILayer/PanelLogin(Clone)/";
	const string Create = "UICanvas/UILayer/PanelCreateRole(Clone)/";
	const string Layer = "MainUIRoot_Canvas/UILayer/PanelLayer/";
	const string Select = Layer + "Panel_StageInfo(Clone)/";
	const string Cards = Select + "StageBg/ScrollView/Panel/";
	const string Stage = Layer + "Panel_Stage(Clone)/";
	const string Over = Layer + "Panel_StarStageOver(Clone)/";

	static Proc Enter(string account)
	{
		// Starts a player, logs the account in, and waits 2 seconds before any further command.
		return Proc.Player().Send(Proc.LogIn(account)).Send("wait 2");
	}

	/// <summary>A new role plays the guide stage first; its Panel_Stage select button leads to stage select.</summary>
	static Proc NewRoleAtStageSelect(string account, string name)
	{
		// Creates the role, waits 3 seconds in the guide stage, then uses its select button to
		// reach stage select.
		return Enter(account).Send("type " + Create + "BottomCenter/NameInput/InputField " + name,
			"click " + Create + "RightInfo/BtnEnter", "wait 3",
			"click " + Stage + "RightTop/SinglePlaySohw/BtnSelect", "wait 2");
	}

	static int Count(string text, string part)
	{
		// The part is escaped so characters such as "(" in UI paths match literally; matches are
		// counted without overlap.
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void StageSelectShowsTheRolesStarsLocksAndChapterTip()
	{
		using (var server = Proc.Server())
		{
			using (var first = Enter("stage1"))
			{
				// The first session only creates the role and quits, so the second login reaches
				// the main screen instead of role creation.
				first.Send("type " + Create + "BottomCenter/NameInput/InputField 星一", "click " + Create + "RightInfo/BtnEnter", "wait 2").Quit();
			}
			using (var player = Enter("stage1"))
			{
				player.Send("wait 1", "click " + Layer + "Panel_MainUI(Clone)/RightBottom/BtnSelectStage", "wait 2", "show",
					"click " + Select + "View_Chapter/Panel/1", "show");
				// Waits up to 60 seconds for the chapter lock tip. The checks then expect a score
				// of 0, card 1001 named, and card 1002 at grade 1 behind its mask.
				string output = player.WaitFor("需要5颗星星来解锁哦~", 60);
				Assert.Contains(Select + "View_Score/Text \"0\"", output);
				Assert.Contains(Cards + "1001/Text \"1-1 青青草原\"", output);
				Assert.Contains(Cards + "1002/View_Grade/Text \"1\"", output);
				Assert.Contains(Cards + "1002/Mask", output);
			}
			Assert.Contains("m_stage_info_tos 星一(10001) -> star=0 stages=0", server.Output);
		}
	}

	[Fact]
	public void StarStageLoadsCountsDownAndRunsByItself()
	{
		using (var server = Proc.Server())
		using (var player = NewRoleAtStageSelect("stage2", "星二"))
		{
			// The two shows come 0.3 s and 1.8 s after the click, to catch the loading panel and
			// then the countdown.
			player.Send("click " + Cards + "1001", "wait 0.3", "show", "wait 1.5", "show");
			string output = player.WaitFor(Stage + "Center/fx_daojishi(Clone)", 60);
			Assert.Contains("MainUIRoot_Canvas/LoadingLayer/Panel_Loading(Clone)", output);
			Assert.Contains(Stage + "LeftTop/StageNameShow/StageNameText \"地图名称:1-1 青青草原\"", output);
			output = player.Send("wait 2").Quit();
			// Only output after the last idle entry counts, so the run must follow it; Substring
			// throws if no idle entry was logged.
			Assert.Contains("Enter StatesRun", output.Substring(output.LastIndexOf("Enter StatesIdle")));
			Assert.Contains("m_stage_star_fight_tos 星二(10001) map=1001 -> start", server.Output);
		}
	}

	[Fact]
	public void ResultReturnsToTheMainScreenBeforeItsStarsHaveLitUp()
	{
		using (var server = Proc.Server())
		using (var player = NewRoleAtStageSelect("stage7", "星七"))
		{
			player.Send("click " + Cards + "1001");
			player.Until("Enter StatesRun", 60);
			// Ends the stage by firing FinishLine on the hero named after the role.
			player.Send("wait 1", "trigger Hero_星七 FinishLine");
			// Three stars light up one after another; return while they do.
			player.Until(Over + "Center/RankView/BtnConfirm [button]");
			player.Send("click " + Over + "Center/RankView/BtnConfirm");
			player.Until(Layer + "Panel_MainUI(Clone)/RightBottom/BtnSelectStage [button]");
			// A finish about one second into the run earns all three stars.
			Assert.Contains("star=3", server.Output);
		}
	}

	[Fact]
	public void KeysAndTouchesJump()
	{
		using (var server = Proc.Server())
		using (var player = NewRoleAtStageSelect("stage3", "星三"))
		{
			player.Send("click " + Cards + "1001", "wait 4", "show");
			string before = player.WaitFor(Stage + "TopCenter/LabTime", 60);
			// A baseline of jumps already logged, so only the three inputs below are counted.
			int jumps = Count(before, "Enter StatesJump");
			// Space, J and a right-half touch at x=1000 each give one jump; each is followed by
			// 1.5 s.
			player.Send("key Space", "wait 1.5", "key J", "wait 1.5", "touch 1000 360 0.2", "wait 1.5");
			string output = player.Quit();
			Assert.Equal(jumps + 3, Count(output, "Enter StatesJump"));
		}
	}

	[Fact]
	public void SlowRunThenFastRunGetTheStarsTheirTimesEarn()
	{
		using (var server = Proc.Server())
		using (var player = NewRoleAtStageSelect("stage4", "星四"))
		{
			// About 3 s of loading and countdown, then 22 s of running: past RankTime3 (20 s), within RankTime2 (40 s).
			player.Send("click " + Cards + "1001", "wait 25", "show", "trigger Hero_星四 FinishLine", "wait 2", "show");
			// The wait is 90 seconds because the commands above already spend about 27.
			string output = player.WaitFor(Over + "Center/RankView/NextTime", 90);
			Assert.Contains(Stage + "RightTop/RankTimeShow/Text \"00:40.000\"", output);
			Assert.Contains(Over + "Center/RankView/NextTime \"下一颗星：00:20.000\"", output);
			// Time is in milliseconds: 20000–21999 lies past RankTime3 and within RankTime2,
			// giving 2 stars. Both are added because the role had none.
			Assert.Matches("map=1001 time=2[01][0-9]{3} -> star=2 star_add=2", server.Output);

			player.Send("click " + Over + "Center/RankView/BtnRestartStage", "wait 4", "trigger Hero_星四 FinishLine", "wait 2");
			// A quick restart earns the third star, so star_add=1. The backreference \1 requires
			// best to equal this run's time.
			Assert.Matches("time=([0-9]{3,4}) -> star=3 star_add=1 best=\\1", server.WaitFor("star_add=1", 60));
			output = player.Send("show").Quit();
			// With all three stars there is no next target, so NextTime is empty; only the last
			// result screen is checked.
			Assert.Contains(Over + "Center/RankView/NextTime \"\"", output.Substring(output.LastIndexOf("Enter StatesStageOver")));
		}
	}

	[Fact]
	public void ResultScreenRanksAndReturnsToTheNewStars()
	{
		using (var server = Proc.Server())
		using (var player = NewRoleAtStageSelect("stage5", "星五"))
		{
			player.Send("click " + Cards + "1001", "wait 4", "trigger Hero_星五 FinishLine", "wait 2",
				"click " + Over + "TopCenter/Title/TodyBest/BtnDetail", "wait 1", "show");
			string output = player.WaitFor(Over + "RankView/TitleText \"1-1 青青草原-今日排行版\"", 60);
			Assert.Contains(Over + "RankView/ItemListGo/RankItemRender(Clone)/TextName \"星五\"", output);
			// The server's today ranking for map 1001 holds only this role.
			Assert.Contains("m_rank_today_tos 星五(10001) map=1001 -> 1 role(s)", server.Output);
			// The first finish of the match-open stage sends the role to the main screen's match guide.
			player.Send("click " + Over + "Center/RankView/BtnSelectStage", "wait 2.5",
				"click " + Layer + "Panel_MainUI(Clone)/RightBottom/BtnSelectStage", "wait 1", "show");
			// The score shows 3, the stars earned by this run.
			output = player.WaitFor(Select + "View_Score/Text \"3\"", 60);
			// Cuts the output to the last stage list, so earlier listings cannot satisfy the
			// checks; this throws if no list was shown.
			output = output.Substring(output.LastIndexOf(Select + "StageList"));
			// The recorded use time is under 10 seconds.
			Assert.Matches("1001/TimeBg/UseTime \"00:0[0-9]\\.[0-9]{3}\"", output);
			Assert.Contains(Cards + "1002 [button]", output);
			Assert.DoesNotContain(Cards + "1002/Mask", output);
		}
	}

	[Fact]
	public void StageReplayButtonAndOfflineDebugEnter()
	{
		using (var server = Proc.Server())
		{
			using (var player = NewRoleAtStageSelect("stage6", "星六"))
			{
				player.Send("click " + Cards + "1001", "wait 4", "show");
				// A baseline count of run entries before the replay button is pressed.
				int runs = Count(player.WaitFor(Stage + "TopCenter/LabTime", 60), "Enter StatesRun");
				player.Send("click " + Stage + "RightTop/SinglePlaySohw/BtnReplay", "show");
				player.WaitFor(Stage + "TopCenter/LabTime \"00:00.000\"");
				// The replay resets the timer to 00:00.000 and enters the run state exactly once
				// more.
				Assert.Equal(runs + 1, Count(player.Send("wait 3").Quit(), "Enter StatesRun"));
			}
			using (var debug = Proc.Player())
			{
				// A player that never logs in: Btn_LocalEnter starts a stage directly, labelled
				// "Debuger" in the speed text.
				debug.Send("wait 4", "click " + Login + "Btn_LocalEnter", "wait 5", "show");
				Assert.Contains("Enter StatesRun", debug.WaitFor(Stage + "TopCenter/LabSpeed \"Debuger\"", 60));
			}
		}
	}

	internal static void Set(object target, string field, object value)
	{
		// Writes a private instance field by reflection; a wrong field name makes GetField return
		// null, so SetValue throws.
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	/// <summary>The input code the stage's handlers hand to the runner after the given frames.</summary>
	static int Code(RoleControl role, Action feed, int frames)
	{
		// Reset so the returned code comes only from this feed and the frames that follow.
		role.Input = 0;
		feed();
		// Handlers turn input into a code only as frames run; some inputs need 2 frames.
		for (int i = 0; i < frames; i++) Engine.Frame();
		return role.Input;
	}

	[Fact]
	public void KeysAndTouchesReachTheStatesAsTheCodesTheyHandle()
	{
		Engine.Init(Proc.NewFolder(), Proc.NewFolder());
		new GameObject("TipLayer").AddComponent<GuideManager>();
		new GameObject("AudioManager").AddComponent<AudioManager>();
		StageSceneManager scene = new GameObject("GameSceneManager").AddComponent<StageSceneManager>();
		GameObject hero = new GameObject("Hero_甲");
		hero.SetActive(false);
		RoleControl role = hero.AddComponent<RoleControl>();
		role.IsSelf = false;
		// Each state needs its entity set before its EventHandler can act on the role.
		role.StatesIdle.entity = role;
		role.StatesRun.entity = role;
		role.StatesJump.entity = role;
		Set(scene, "_myRoleControl", role);
		Set(scene, "_inputStatu", 1);

		// Space from idle yields a jump code that the idle state accepts.
		Assert.True(role.StatesIdle.EventHandler(Code(role, () => UnityEngine.Input.StandInKey(KeyCode.Space), 1)));
		// A frame with no input yields a code the jump state also accepts.
		Assert.True(role.StatesJump.EventHandler(Code(role, () => { }, 1)));
		int color = role.CurColor;
		// F in the run state changes the role's colour.
		Assert.True(role.StatesRun.EventHandler(Code(role, () => UnityEngine.Input.StandInKey(KeyCode.F), 1)));
		Assert.NotEqual(color, role.CurColor);
		Assert.True(role.StatesRun.EventHandler(Code(role, () => UnityEngine.Input.StandInKey(KeyCode.RightArrow), 2)));

		// A right-half touch jumps and its release ends the jump; a second jump in the air is the last.
		int jump = Code(role, () => UnityEngine.Input.StandInTouch(new Vector2(1000, 360), true), 1);
		Assert.True(role.StatesJump.EventHandler(jump));
		Assert.True(role.StatesJump.EventHandler(Code(role, () => UnityEngine.Input.StandInKey(KeyCode.J), 1)));
		// The same jump code is now refused: the two jumps above were the last allowed in the air.
		Assert.False(role.StatesJump.EventHandler(jump));
		Assert.True(role.StatesJump.EventHandler(Code(role, () => UnityEngine.Input.StandInTouch(new Vector2(1000, 360), false), 2)));
		color = role.CurColor;
		// A left-half touch at x=100 changes colour instead of jumping.
		Assert.True(role.StatesJump.EventHandler(Code(role, () => UnityEngine.Input.StandInTouch(new Vector2(100, 360), true), 1)));
		Assert.NotEqual(color, role.CurColor);
	}

	[Fact]
	public void RankTimeShowsTheNextStarTargetAsTheRunPassesEach()
	{
		Engine.Init(Proc.NewFolder(), Proc.NewFolder());
		StageSceneManager scene = new GameObject("GameSceneManager").AddComponent<StageSceneManager>();
		// The id links the scene to the star config stored under 7001 below.
		scene.CurConfigStageData.id = 7001;
		ConfigStarStageOpen star = new ConfigStarStageOpen();
		// Rank times are in milliseconds, with RankTime3 the fastest target for three stars.
		star.RankTime1 = 30000;
		star.RankTime2 = 20000;
		star.RankTime3 = 10000;
		Singleton<StageDatamanager>.Instance.StartNeedStageInfoDic[7001] = star;
		PanelStage panel = new GameObject("Panel_Stage").AddComponent<PanelStage>();
		// SetRankShowData runs before any ShowRankTime call.
		panel.SetRankShowData();
		Text text = panel.transform.Find("RightTop/RankTimeShow/Text").GetComponent<Text>();
		// ShowRankTime is private and takes the elapsed run time in seconds.
		MethodInfo show = typeof(PanelStage).GetMethod("ShowRankTime", BindingFlags.NonPublic | BindingFlags.Instance);

		string[] shown = new string[5];
		// Traced: 9.5 and 10 show the 10 s target; 10.5 shows 20 s; 20.5 shows 30 s; 30.5 is past
		// every target and shows nothing.
		float[] times = { 9.5f, 10f, 10.5f, 20.5f, 30.5f };
		for (int i = 0; i < times.Length; i++)
		{
			show.Invoke(panel, new object[] { times[i] });
			shown[i] = text.text;
		}
		// At exactly RankTime3 the three stars still hold, as the server counts time <= RankTime3.
		Assert.Equal(new[] { "00:10.000", "00:10.000", "00:20.000", "00:30.000", "" }, shown);
	}

	[Fact]
	public void AJumpKeepsTheSlowdownItStartedWith()
	{
		Engine.Init(Proc.NewFolder(), Proc.NewFolder());
		new GameObject("AudioManager").AddComponent<AudioManager>();
		new GameObject("Timers").AddComponent<TimerManager>();
		GameObject hero = new GameObject("Hero_乙");
		hero.SetActive(false);
		RoleControl role = hero.AddComponent<RoleControl>();
		role.IsSelf = false;
		role.StatesJump.entity = role;
		Set(role, "_characterControl", hero.GetComponent<CharacterController>());
		// The slowdown status is set before the jump starts; Enter and one Execute must leave it
		// at 2.
		role.DizzinStatus = 2;
		role.StatesJump.Enter();
		role.StatesJump.Execute();
		Assert.Equal(2, role.DizzinStatus);
	}

	[Fact]
	public void RoadShadersRefuseATypeTheyDoNotHave()
	{
		Engine.Init(Proc.NewFolder(), Proc.NewFolder());
		RoadShaderControl road = new GameObject("Road").AddComponent<RoadShaderControl>();
		road.SwitchDefault();
		// None is refused, both by the road and by a hero's ShaderConrol, while RoadGrey is
		// accepted.
		Assert.False(road.SwitchShader(ShaderType.None));
		Assert.True(road.SwitchShader(ShaderType.RoadGrey, 1f));
		Assert.False(new GameObject("Hero_丙").AddComponent<ShaderConrol>().SwitchShader(ShaderType.None));
	}

	static List<ConfigStageCamAnim> Rows(StageCamAnimControl anim, int type)
	{
		// The private map from animation type to its config rows; a type never initialised throws
		// KeyNotFoundException.
		var groups = (Dictionary<int, List<ConfigStageCamAnim>>)typeof(StageCamAnimControl)
			.GetField("_camAnimTypeToConfigs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(anim);
		return groups[type];
	}

	[Fact]
	public void CameraAnimationRowsFollowEachCallsTypeAndPlayerCount()
	{
		// The camera rows come from the packed config bundle.
		ConfigTests.LoadBundle();
		StageCamAnimControl anim = new GameObject("StageCamera").AddComponent<StageCamAnimControl>();
		// Two players select row 1 and six select row 7; the second call replaces the type 0 rows.
		anim.InitStageCamAnimData(0, 2);
		Assert.Equal(new[] { 1 }, Rows(anim, 0).Select(r => r.id));
		anim.InitStageCamAnimData(0, 6);
		Assert.Equal(new[] { 7 }, Rows(anim, 0).Select(r => r.id));

		// Another type on the same camera: its rows in start order.
		StageCamAnimControl other = new GameObject("StageCamera2").AddComponent<StageCamAnimControl>();
		other.InitStageCamAnimData(1, 2);
		other.InitStageCamAnimData(2, 2);
		float[] starts = Rows(other, 2).Select(r => r.startTime).ToArray();
		// The type 2 rows are stored in ascending start time.
		Assert.Equal(starts.OrderBy(t => t), starts);
	}

	[Fact]
	public void ReturnToRestStopsTheScriptedMoveAndStays()
	{
		Engine.Init(Proc.NewFolder(), Proc.NewFolder());
		new GameObject("GameSceneManager").AddComponent<StageSceneManager>();
		GameObject cam = new GameObject("StageCamera");
		cam.AddComponent<CameraFollow>();
		StageCamAnimControl anim = cam.AddComponent<StageCamAnimControl>();
		Engine.Frame();
		Set(anim, "_sceneCamTran", cam.transform);
		Set(anim, "_sceneCam", cam.GetComponent<Camera>());
		Set(anim, "_initCamTranPos", new Vector3(1, 2, 3));
		// A 3 s tween to x=50 with the id "CamMove", still running when the return starts.
		cam.transform.DOLocalMove(new Vector3(50, 0, 0), 3f).SetId("CamMove");
		Engine.Frame();
		anim.TweenToInitCamState(2, 0.5f);
		FrameworkTests.Frames(120);
		// After 120 frames the camera rests at the initial position rather than where the tween
		// would have ended.
		Assert.Equal(new Vector3(1, 2, 3), cam.transform.localPosition);
	}
}
