/*
 * Runs the game's base classes in-process, with frames stepped by hand. The state-machine test
 * logs enters and exits into the list the machine owns. The timer test counts calls against game
 * time at 1/60 s a frame. The settings test swaps in the shipped gameDefine.txt and restores it
 * afterwards, and the stage-data test saves into a fresh folder.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The game's own base rules: the state machine, the timers and the settings.
/// </summary>
public class FrameworkTests
{
	/// <summary>
	/// Logs each enter, with the state before it, and each exit into entity, the list given to the
	/// machine.
	/// </summary>
	class Step : FSMState<List<string>, int>
	{
		readonly int _id;
		public FiniteStateMachine<List<string>, int> fsm;

		public Step(int id) { _id = id; }

		public override int StateID { get { return _id; } }

		public override void Enter()
		{
			// Read inside Enter, so the log shows whether the machine had already recorded the
			// previous state when the new one entered.
			FSMState<List<string>, int> prev = fsm.GetPreviousState();
			entity.Add("enter " + _id + " after " + (prev == null ? "none" : prev.StateID.ToString()));
		}

		public override void Exit() { entity.Add("exit " + _id); }
	}

	[Fact]
	public void ChangeStateExitsThenRecordsPreviousThenEnters()
	{
		List<string> log = new List<string>();
		var fsm = new FiniteStateMachine<List<string>, int>(log);
		fsm.RegisterState(new Step(1) { fsm = fsm });
		fsm.RegisterState(new Step(2) { fsm = fsm });

		fsm.ChangeState(1);
		fsm.ChangeState(2);

		// The first change has nothing to exit; the second exits 1, records it as previous, and
		// only then enters 2.
		Assert.Equal(new[] { "enter 1 after none", "exit 1", "enter 2 after 1" }, log.ToArray());
		Assert.Equal(2, fsm.GetCurrentState().StateID);
		Assert.Equal(1, fsm.GetPreviousState().StateID);
	}

	internal static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Engine.Frame();
	}

	[Fact]
	public void TimeoutFiresOnceAndIntervalRepeatsUntilRemoved()
	{
		Engine.Init(Path.GetTempPath(), Path.GetTempPath());
		TimerManager timers = new GameObject("Timers").AddComponent<TimerManager>();
		int timeouts = 0, ticks = 0;
		System.Action tick = () => ticks++;
		timers.SetTimeOut(() => timeouts++, 0.5f);
		timers.SetInterval(tick, 0.25f);

		Frames(24); // 0.4 s of game time at 60 frames a second
		Assert.Equal(0, timeouts);
		Frames(12); // 0.6 s
		Assert.Equal(1, timeouts);
		Frames(84); // 2 s
		Assert.Equal(1, timeouts);
		// 120 frames make 2 s, and 2 / 0.25 gives 8 ticks; 7 is allowed as well, since adding 1/60
		// s steps in floats may put the eighth tick one frame late.
		Assert.InRange(ticks, 7, 8);

		// Removal matches the same delegate instance, so tick is kept in a variable; 60 more
		// frames (four intervals) must add no tick.
		timers.RemoveAction(tick);
		int stopped = ticks;
		Frames(60);
		Assert.Equal(stopped, ticks);
	}

	[Fact]
	public void GameDefineReadsTheShippedSettings()
	{
		// AssetsGameDefine is shared static state, so it is put back in finally even when an
		// assert fails.
		string saved = FirstUtil.AssetsGameDefine;
		FirstUtil.AssetsGameDefine = File.ReadAllText(Path.Combine(Proc.Root, "001_Client", "data", "gameDefine.txt"));
		try
		{
			GameDefine.Init();
			Assert.Equal("http://127.0.0.1:17800/serverlist", GameDefine.SERVERLIST_URL);
			Assert.Equal("http://127.0.0.1:17800/record", GameDefine.RECORD_URL);
			Assert.False(GameDefine.isActiveSDK);
			Assert.True(GameDefine.isShowLog);
			Assert.Equal(1, GameDefine.PingTaiType);
			// LoginModel sends "0.0.0" for a version without a dot.
			Assert.Contains(".", GameDefine.apkVersion);
		}
		finally
		{
			FirstUtil.AssetsGameDefine = saved;
		}
	}

	[Fact]
	public void StageDataIsReadOnceAndSavedBesideTheLocalData()
	{
		string persist = Proc.NewFolder();
		Engine.Init(persist, persist);
		LocalDataManager data = new LocalDataManager();
		data.GetLocalData("LastAccount");
		data.StageCfg = "{1001,3},{1002,1}";
		Assert.Equal(2, data.GetAllStageConfig().Count);
		// Asked twice with the same two entries, so a second read must not add the pairs again.
		Assert.Equal(2, data.GetAllStageConfig().Count);
		data.Save(LocalDataManager.StageDataTpye);
		// The saved file puts each brace pair on its own line, joined by a comma and \r\n.
		Assert.Equal("{1001,3},\r\n{1002,1}", File.ReadAllText(Path.Combine(persist, "LocalData", "stageData.txt")));
	}
}
