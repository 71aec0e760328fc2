// Stand-in for the Unity engine: Application, Screen and SystemInfo. Paths, platform and screen
// size are the player's settings.
using System;

namespace UnityEngine {
	public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, WindowsWebPlayer = 5, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback _logCallback;

		public static string dataPath { get; internal set; } = "";

		public static string persistentDataPath { get; internal set; } = "";

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor; } }

		public static int targetFrameRate { get; set; }

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

		// Set by Quit; the player stops when it sees it.
		public static bool quitRequested { get; private set; }

		public static void RegisterLogCallback(LogCallback handler) { _logCallback = handler; }

		static bool _inCallback;

		internal static void Logged(string text, LogType type) {
			LogCallback cb = _logCallback;
			if (cb == null || _inCallback)
				return;
			_inCallback = true;
			try {
				// The stack trace argument is always empty here; Unity passes the log's stack
				// trace.
				cb(text, "", type);
			} catch (Exception e) {
				Console.Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
			} finally {
				_inCallback = false;
			}
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		/// <summary>
		/// Only logs and sets quitRequested; Unity closes the running player instead.
		/// </summary>
		public static void Quit() {
			Debug.Log("Application.Quit()");
			quitRequested = true;
		}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int width { get; set; } = 1280;

		public static int height { get; set; } = 720;

		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo {
		/// <summary>
		/// Fixed device values, unlike Unity, which reports the real device.
		/// </summary>
		public static string deviceModel { get { return "StandIn"; } }

		public static string deviceUniqueIdentifier { get { return "standin-device"; } }

		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

		public static int systemMemorySize { get { return 4096; } }
	}
}
