// Stand-in for the Unity engine: Input, fed by the player through the StandIn* setters.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { Return = 13, Escape = 27, Space = 32, RightArrow = 275, F = 102, J = 106, R = 114, S = 115 }

	public enum TouchPhase { Began, Stationary, Ended }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return button == 0 && touches.Count > 0 && touches[0].phase != TouchPhase.Ended; }

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		// The key goes down for the coming frame and comes up in the frame after.
		public static void StandInKey(KeyCode key) {
			down.Add(key);
		}

		// Touch (finger 0) and mouse button 0 at a screen point: down=true presses or holds it, down=false releases it.
		public static void StandInTouch(Vector2 position, bool pressed) {
			mousePosition = position;
			if (pressed) {
				bool began = touches.Count == 0;
				touches.Clear();
				touches.Add(new Touch { fingerId = 0, position = position, phase = began ? TouchPhase.Began : TouchPhase.Stationary });
			} else if (touches.Count > 0) {
				touches[0] = new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended };
			}
		}

		internal static void SetMouse(Vector2 position) { mousePosition = position; }

		// Called by the engine at the end of each frame.
		internal static void EndFrame() {
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			for (int i = touches.Count - 1; i >= 0; i--) {
				Touch t = touches[i];
				if (t.phase == TouchPhase.Ended) {
					touches.RemoveAt(i);
				} else {
					t.phase = TouchPhase.Stationary;
					touches[i] = t;
				}
			}
		}
	}
}
