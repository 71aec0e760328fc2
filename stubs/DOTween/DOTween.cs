// Stand-in for DOTween (DG.Tweening): the tweens, sequences and settings that the game calls.
// Tweens move over game time: the engine stand-in's per-frame Updated hook advances them by
// Time.deltaTime and fires their callbacks when their time comes. A tween starts on the frame after it is made and reads its start value then.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening {
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad }

	public abstract class Tween {
		internal object id, target;
		internal float duration, delay, elapsedDelay, position;
		internal int loops = 1, completedLoops;
		internal bool playing = true, backwards, complete, killed, autoKill = true, sequenced;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		// Changes on Rewind and Kill, so a callback that rewinds or kills its own tween stops the step in progress.
		internal int version;

		internal Tween() {
			TweenManager.Add(this);
		}

		// Puts the tween's values at time 'to' of the current loop, coming from 'from'.
		internal abstract void Render(float from, float to);

		// Back to the start values, nothing passed.
		internal virtual void Reset() {
			position = 0;
			completedLoops = 0;
			complete = false;
		}

		internal virtual void RestartLoop() {
		}

		internal void Advance(float dt) {
			int v = version;
			if (backwards) {
				float back = Math.Max(position - dt, 0f);
				Render(position, back);
				if (v != version) return;
				position = back;
				complete = false;
				if (back <= 0) {
					playing = false;
					completedLoops = 0;
				}
				return;
			}
			if (complete) {
				playing = false;
				return;
			}
			if (elapsedDelay < delay) {
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			float to = position + dt;
			while (to >= duration) {
				Render(position, duration);
				if (v != version) return;
				completedLoops++;
				if (duration <= 0 || (loops >= 0 && completedLoops >= loops)) {
					position = duration;
					complete = true;
					playing = false;
					if (onComplete != null) onComplete();
					if (autoKill && complete) this.Kill();
					return;
				}
				to -= duration;
				position = 0;
				RestartLoop();
				if (v != version) return;
			}
			Render(position, to);
			if (v != version) return;
			position = to;
		}

		internal virtual void DoKill() {
			killed = true;
			playing = false;
			version++;
		}
	}

	public class Tweener : Tween {
		private bool _started;
		private readonly Action _startup;
		private readonly Action<float> _apply;

		// startup reads the start value; apply sets the value for an eased fraction (0 start, 1 end).
		internal Tweener(object target, float duration, Action startup, Action<float> apply) {
			this.target = target;
			this.duration = duration;
			_startup = startup;
			_apply = apply;
		}

		internal override void Render(float from, float to) {
			if (!_started) {
				_started = true;
				_startup();
			}
			float k = duration > 0 ? to / duration : 1f;
			_apply(ease == Ease.Linear ? k : -k * (k - 2f));
		}

		internal override void Reset() {
			base.Reset();
			if (_started) _apply(0f);
		}
	}

	public class Sequence : Tween {
		private class Item {
			public float start;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		private readonly List<Item> _items = new List<Item>();
		private float _lastInsert;

		internal Sequence() {
			duration = 0;
			ease = Ease.Linear;
		}

		private void Add(Item item) {
			int i = _items.Count;
			while (i > 0 && _items[i - 1].start > item.start) i--;
			_items.Insert(i, item);
		}

		private Sequence Insert(float at, Tween t) {
			// A nested tween's delay becomes its place in the sequence.
			at += t.delay;
			t.delay = t.elapsedDelay = 0;
			t.sequenced = true;
			t.autoKill = false;
			_lastInsert = at;
			Add(new Item { start = at, tween = t });
			duration = Math.Max(duration, at + t.duration);
			return this;
		}

		public Sequence Append(Tween t) {
			return Insert(duration, t);
		}

		public Sequence Join(Tween t) {
			return Insert(_lastInsert, t);
		}

		public Sequence AppendInterval(float interval) {
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback) {
			return InsertCallback(duration, callback);
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback) {
			Add(new Item { start = atPosition, callback = callback });
			duration = Math.Max(duration, atPosition);
			return this;
		}

		internal override void Render(float from, float to) {
			int v = version;
			for (int i = 0; i < _items.Count && _items[i].start <= to; i++) {
				Item item = _items[i];
				if (item.callback != null) {
					if (item.fired) continue;
					item.fired = true;
					item.callback();
				} else {
					Tween t = item.tween;
					if (t.complete) continue;
					float local = Math.Min(to - item.start, t.duration);
					t.Render(t.position, local);
					t.position = local;
					t.complete = local >= t.duration;
				}
				if (v != version) return;
			}
		}

		internal override void RestartLoop() {
			for (int i = _items.Count - 1; i >= 0; i--) {
				_items[i].fired = false;
				if (_items[i].tween != null) _items[i].tween.Reset();
			}
		}

		internal override void Reset() {
			base.Reset();
			RestartLoop();
		}

		internal override void DoKill() {
			base.DoKill();
			foreach (Item item in _items) {
				if (item.tween != null) item.tween.DoKill();
			}
		}
	}

	public static class DOTween {
		public static Sequence Sequence() {
			return new Sequence();
		}

		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) {
			float from = 0;
			return new Tweener(null, duration, () => from = getter(), k => setter(from + (endValue - from) * k));
		}

		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) {
			float from = 0;
			return new Tweener(null, duration, () => from = getter().a, k => {
				Color c = getter();
				c.a = from + (endValue - from) * k;
				setter(c);
			});
		}

		// Kills the running tweens that have this id or target; returns how many.
		public static int Kill(object targetOrId) {
			int n = 0;
			foreach (Tween t in TweenManager.Live()) {
				if (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)) {
					t.Kill();
					n++;
				}
			}
			return n;
		}
	}

	public static class TweenExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween {
			t.ease = ease;
			return t;
		}

		public static T SetId<T>(this T t, object id) where T : Tween {
			t.id = id;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}

		// -1 loops forever; each loop restarts from the beginning.
		public static T SetLoops<T>(this T t, int loops) where T : Tween {
			t.loops = loops;
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween {
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween {
			if (!t.killed) t.playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween {
			t.playing = false;
			return t;
		}

		public static void PlayForward(this Tween t) {
			if (t.killed) return;
			t.backwards = false;
			t.playing = true;
		}

		public static void PlayBackwards(this Tween t) {
			if (t.killed) return;
			t.backwards = true;
			t.playing = true;
		}

		// Puts the values back at the start and pauses.
		public static void Rewind(this Tween t, bool includeDelay = true) {
			// A null tween is let pass, as DOTween does.
			if (t == null || t.killed) return;
			t.version++;
			t.Reset();
			t.playing = false;
			if (includeDelay) t.elapsedDelay = 0;
		}

		// The game only kills without completing, so 'complete' is not acted on.
		public static void Kill(this Tween t, bool complete = false) {
			// A null tween is let pass, as DOTween does.
			if (t != null && !t.killed) t.DoKill();
		}
	}

	public static class ShortcutExtensions {
		public static Tweener DOScale(this Transform target, float endValue, float duration) {
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.localScale, k => target.localScale = Lerp(from, endValue, k, false));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.localPosition, k => target.localPosition = Lerp(from, endValue, k, snapping));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) {
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = target.localPosition, k => {
				Vector3 p = target.localPosition;
				p.x = from.x + (endValue - from.x) * k;
				target.localPosition = snapping ? Snap(p) : p;
			});
		}

		// Turns each angle the short way round.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) {
			Vector3 from = Vector3.zero, to = endValue;
			return new Tweener(target, duration, () => {
				from = target.localRotation.eulerAngles;
				to = new Vector3(from.x + Turn(endValue.x - from.x), from.y + Turn(endValue.y - from.y), from.z + Turn(endValue.z - from.z));
			}, k => target.localRotation = Quaternion.Euler(Lerp(from, to, k, false)));
		}

		// Swings vibrato times per second along strength around the start position, fading out when
		// asked, and ends at the start position. The swings are regular: 'randomness' is not modelled.
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) {
			Vector3 from = Vector3.zero;
			Tweener t = new Tweener(target, duration, () => from = target.localPosition, k => {
				float s = k >= 1f ? 0f : (float)Math.Sin(2 * Math.PI * vibrato * duration * k) * (fadeOut ? 1f - k : 1f);
				target.localPosition = Lerp(from, new Vector3(from.x + strength.x, from.y + strength.y, from.z + strength.z), s, snapping);
			});
			t.ease = Ease.Linear;
			return t;
		}

		// Plays forward (or backwards) every running tween whose target is this object; returns how many.
		public static int DOPlayForward(this Component target) {
			return Each(target, t => t.PlayForward());
		}

		public static int DOPlayBackwards(this Component target) {
			return Each(target, t => t.PlayBackwards());
		}

		private static int Each(Component target, Action<Tween> action) {
			int n = 0;
			foreach (Tween t in TweenManager.Live()) {
				if (ReferenceEquals(t.target, target)) {
					action(t);
					n++;
				}
			}
			return n;
		}

		private static float Turn(float delta) {
			delta %= 360f;
			return delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta;
		}

		private static Vector3 Lerp(Vector3 a, Vector3 b, float k, bool snapping) {
			Vector3 v = new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
			return snapping ? Snap(v) : v;
		}

		private static Vector3 Snap(Vector3 v) {
			return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
		}
	}

	// Keeps the running top-level tweens and advances them once a frame.
	internal static class TweenManager {
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static bool _hooked;

		internal static void Add(Tween t) {
			_tweens.Add(t);
			if (!_hooked) {
				_hooked = true;
				Engine.Updated += () => Update(Time.deltaTime);
			}
		}

		internal static List<Tween> Live() {
			_tweens.RemoveAll(t => t.killed || t.sequenced);
			return new List<Tween>(_tweens);
		}

		// A tween made during this step starts on the next frame. A tween whose target is destroyed,
		// or whose setter or callback throws, is killed and the others go on.
		internal static void Update(float dt) {
			foreach (Tween t in Live()) {
				if (!t.playing || t.killed || t.sequenced) continue;
				if (t.target is UnityEngine.Object o && o == null) {
					t.Kill();
					continue;
				}
				try {
					t.Advance(dt);
				} catch (Exception e) {
					Debug.LogWarning("DOTween: tween killed after an error: " + e.GetType().Name + ": " + e.Message);
					t.Kill();
				}
			}
		}
	}
}
