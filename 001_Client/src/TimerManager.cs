using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs delayed and repeated calls from Update, counting game time (or unscaled time when
/// ignoreTimeScale is set). Each call is held in a UTimer; loop 0 repeats until RemoveAction.
/// </summary>
public class TimerManager : SingletonMonoBehaviour<TimerManager>
{
	private List<UTimer> _timers = new List<UTimer>();

	/// <summary>
	/// Calls action once after delay seconds. With replace, a pending call of the same action is
	/// dropped first.
	/// </summary>
	public void SetTimeOut(Action action, float delay, bool ignoreTimeScale = false, bool replace = false)
	{
		if (replace)
		{
			RemoveAction(action);
		}
		AddTimer(delay, 1, ignoreTimeScale, null, action, null);
	}

	public void SetTimeOut(Action<object[]> action, float delay, bool ignoreTimeScale = false, bool replace = false, object[] args = null)
	{
		if (replace)
		{
			RemoveAction(action);
		}
		AddTimer(delay, 1, ignoreTimeScale, action, null, args);
	}

	/// <summary>
	/// Calls action every interval seconds, loop times, or until RemoveAction when loop is 0.
	/// </summary>
	public void SetInterval(Action action, float interval, int loop = 0, bool ignoreTimeScale = false)
	{
		AddTimer(interval, loop, ignoreTimeScale, null, action, null);
	}

	public void RemoveAction(Action action)
	{
		_timers.RemoveAll(t => t.simpleAction == action);
	}

	public void RemoveAction(Action<object[]> action)
	{
		_timers.RemoveAll(t => t.action == action);
	}

	private void AddTimer(float delay, int loop, bool ignoreTimeScale, Action<object[]> action, Action simpleAction, object[] args)
	{
		UTimer timer = new UTimer();
		timer.delay = delay;
		timer.loop = loop;
		timer.ignoreTimeScale = ignoreTimeScale;
		timer.action = action;
		timer.simpleAction = simpleAction;
		timer.args = args;
		_timers.Add(timer);
	}

	void Update()
	{
		// A call may add or remove timers, so a copy is walked and removed timers are skipped.
		UTimer[] timers = _timers.ToArray();
		for (int i = 0; i < timers.Length; i++)
		{
			UTimer timer = timers[i];
			if (!_timers.Contains(timer))
			{
				continue;
			}
			timer.time += timer.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (timer.time < timer.delay)
			{
				continue;
			}
			timer.time -= timer.delay;
			timer.count++;
			if (timer.loop > 0 && timer.count >= timer.loop)
			{
				_timers.Remove(timer);
			}
			if (timer.simpleAction != null)
			{
				timer.simpleAction();
			}
			else
			{
				timer.action(timer.args);
			}
		}
	}
}
