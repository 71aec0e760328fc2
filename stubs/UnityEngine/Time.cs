// Stand-in for the Unity engine: Time by frames. Each frame is 1/60 s, so runs repeat exactly;
// timeScale scales game time.
namespace UnityEngine {
	public static class Time {
		public const float FrameSeconds = 1f / 60f;
		static double _time, _realtime;

		public static float timeScale = 1f;

		public static int frameCount { get; private set; }

		public static float time { get { return (float)_time; } }

		public static float deltaTime { get { return FrameSeconds * timeScale; } }

		public static float unscaledDeltaTime { get { return FrameSeconds; } }

		public static float smoothDeltaTime { get { return deltaTime; } }

		public static float realtimeSinceStartup { get { return (float)_realtime; } }

		internal static void Advance() {
			frameCount++;
			_time += FrameSeconds * timeScale;
			_realtime += FrameSeconds;
		}
	}
}
