// Stand-in for the Unity engine: Debug prints one line each to standard output.
using System;

namespace UnityEngine {
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug {
		internal static void Write(LogType type, string text) {
			string line = (type == LogType.Log ? "" : type + ": ") + text.Replace("\r", "").Replace("\n", " | ");
			Console.Out.WriteLine(line);
			Console.Out.Flush();
			Application.Logged(text, type);
		}

		public static void Log(object message) { Write(LogType.Log, message == null ? "Null" : message.ToString()); }

		/// <summary>
		/// The context is ignored; in Unity it ties the Console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }

		public static void LogWarning(object message) { Write(LogType.Warning, message == null ? "Null" : message.ToString()); }

		public static void LogError(object message) { Write(LogType.Error, message == null ? "Null" : message.ToString()); }

		public static void LogException(Exception e) {
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Write(LogType.Exception, e.GetType().Name + ": " + e.Message + " " + at);
		}
	}
}
