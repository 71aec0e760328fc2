// Stand-in for the Unity engine: coroutines and the yield instructions. yield null or a number waits
// one frame; WaitForSeconds, a WWW, an async operation or a nested coroutine wait for their end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Func<bool> ready;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Loads here end at once: the operation is done when it is made.
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
	}

	static class Coroutines {
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			running.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine to its next yield and sets what it waits for.
		static void Advance(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more || c.done) {
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			int frame = Time.frameCount;
			if (y is WaitForSeconds w) {
				float until = Time.time + w.seconds;
				c.ready = () => Time.time >= until;
			} else if (y is WWW www) {
				c.ready = () => www.isDone;
			} else if (y is AsyncOperation op) {
				c.ready = () => op.isDone;
			} else if (y is Coroutine inner) {
				c.ready = () => inner == null || inner.done;
			} else if (y is IEnumerator nested) {
				Coroutine inner2 = Start(c.owner, nested);
				c.ready = () => inner2 == null || inner2.done;
			} else {
				c.ready = () => Time.frameCount > frame;
			}
		}

		static void Finish(Coroutine c) {
			c.done = true;
			running.Remove(c);
		}

		internal static void Step() {
			foreach (Coroutine c in running.ToArray()) {
				if (c.done)
					continue;
				bool ready;
				try {
					ready = c.ready();
				} catch (Exception e) {
					Debug.LogException(e);
					ready = true;
				}
				if (ready)
					Advance(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine) {
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner && c.routine == routine)
					Finish(c);
		}

		internal static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner)
					Finish(c);
		}
	}
}
