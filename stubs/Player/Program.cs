// Stand-in for the engine's player (the start): makes the boot scene's objects, then takes
// commands from standard input, one a line, and runs the engine stand-in's frames for them.
// Frames run only for commands, so game time does not move while the player waits for input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

static class Program {
	const string Usage =
		"usage: Player <dataFolder> <persistentFolder> [--platform <RuntimePlatform>] [--screen <width>x<height>]\n" +
		"       [--account <name>] [--agent <id>] (the platform's sign-in, used when gameDefine's isActiveSDK is on)\n" +
		"commands: show [<path>] | click <path> | type <path> <text> | key <KeyCode> | touch <x> <y> <seconds>\n" +
		"          drag <path> <dx> <dy> | trigger <path> <name> | wait <seconds> | quit\n" +
		"a path with spaces goes in double quotes";

	static int Main(string[] args) {
		List<string> folders = new List<string>();
		string account = null;
		int agent = 1;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--platform" && i + 1 < args.Length) {
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
			} else if (args[i] == "--screen" && i + 1 < args.Length) {
				string[] wh = args[++i].Split('x');
				Screen.width = int.Parse(wh[0]);
				Screen.height = int.Parse(wh[1]);
			} else if (args[i] == "--account" && i + 1 < args.Length) {
				account = args[++i];
			} else if (args[i] == "--agent" && i + 1 < args.Length) {
				agent = int.Parse(args[++i]);
			} else {
				folders.Add(args[i]);
			}
		}
		if (folders.Count != 2) {
			Console.Error.WriteLine(Usage);
			return 2;
		}

		Engine.Init(folders[0], folders[1]);
		PlatformJavaSide.Install(account, agent);
		// The boot scene. Loading loginScene destroys it; the login scene's UICanvas/UILayer, which
		// the game finds again, is made on demand as missing scene content.
		GameObject canvas = new GameObject("UICanvas");
		canvas.AddComponent<Canvas>();
		new GameObject("UILayer").transform.SetParent(canvas.transform, false);
		new GameObject("StartControl").AddComponent<StartControl>();
		// The login scene's root that the boot looks up by name once it has loaded the scene.
		Engine.SceneLoaded += scene => {
			if (scene == "loginScene")
				new GameObject("MainController");
		};

		string line;
		while (!Application.quitRequested && (line = Console.In.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0)
				continue;
			if (line == "quit")
				break;
			try {
				Run(line);
			} catch (Exception e) {
				Say("error: " + line + ": " + e.Message);
			}
			Console.Out.Flush();
		}
		Console.Out.Flush();
		// The game's network threads must not keep the process alive.
		Environment.Exit(0);
		return 0;
	}

	static void Run(string line) {
		string rest;
		string cmd = Next(line, out rest);
		switch (cmd) {
		case "show":
			GameObject shown = rest.Length == 0 ? null : Engine.Lookup(Unquote(rest));
			if (rest.Length == 0)
				Show();
			else if (shown == null)
				Say("error: no object at " + rest);
			else
				Show(shown, true);
			Engine.Frame();
			return;
		case "wait":
			Wait(Number(Next(rest, out rest)));
			return;
		case "key":
			Input.StandInKey((KeyCode)Enum.Parse(typeof(KeyCode), Next(rest, out rest), true));
			Engine.Frame();
			return;
		case "touch":
			Vector2 at = new Vector2(Number(Next(rest, out rest)), Number(Next(rest, out rest)));
			Input.StandInTouch(at, true);
			Wait(Number(Next(rest, out rest)));
			Input.StandInTouch(at, false);
			Engine.Frame();
			return;
		}

		if (cmd != "click" && cmd != "type" && cmd != "drag" && cmd != "trigger") {
			Say("error: unknown command " + cmd + "\n" + Usage);
			return;
		}
		string path = Next(rest, out rest);
		GameObject go = Engine.Lookup(path);
		if (go == null || !go.activeInHierarchy) {
			Say("error: " + (go == null ? "no object at " : "hidden object at ") + path);
			return;
		}
		switch (cmd) {
		case "click":
			Engine.Click(go);
			break;
		case "type":
			if (Engine.Has<InputField>(go) == null) {
				Say("error: no InputField at " + path);
				return;
			}
			Engine.Type(go, Unquote(rest));
			break;
		case "drag":
			Engine.Drag(go, new Vector2(Number(Next(rest, out rest)), Number(Next(rest, out rest))));
			break;
		default:
			Engine.Trigger(go, Next(rest, out rest));
			break;
		}
		Engine.Frame();
	}

	// Runs the frames of that many seconds (at least one), paced with the clock: the game server's
	// replies come in real time.
	static void Wait(float seconds) {
		int frames = Math.Max(1, (int)Math.Round(seconds / Time.FrameSeconds));
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 0; i < frames && !Application.quitRequested; i++) {
			int ahead = (int)(i * Time.FrameSeconds * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
			Engine.Frame();
		}
	}

	// Every active object under the UI roots (roots with a Canvas or named ...Canvas), one a line:
	// its path, its Text or InputField text, and [button] when it takes clicks.
	static void Show() {
		foreach (GameObject root in Engine.Roots)
			if (root.activeInHierarchy && (root.name.Contains("Canvas") || Engine.Has<Canvas>(root) != null))
				Show(root);
	}

	// With where (show <path>: any object, a scene object too), each line gives its local position
	// and rotation, since no renderer shows them.
	static void Show(GameObject go, bool where = false) {
		string line = Engine.PathOf(go);
		if (where)
			line += " pos " + go.transform.localPosition + " rot " + go.transform.localRotation.eulerAngles;
		Text text = Engine.Has<Text>(go);
		InputField input = Engine.Has<InputField>(go);
		if (text != null)
			line += " \"" + Escape(text.text) + "\"";
		if (input != null)
			line += " [input \"" + Escape(input.text) + "\"]";
		// A Button, or a game script that takes pointer clicks, on the object itself.
		if (Engine.Has<IPointerClickHandler>(go) != null)
			line += " [button]";
		Say(line);
		for (int i = 0; i < go.transform.childCount; i++)
			if (go.transform.GetChild(i).gameObject.activeSelf)
				Show(go.transform.GetChild(i).gameObject, where);
	}

	static string Escape(string s) {
		return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n");
	}

	// The next word of s, or a "quoted" one; rest is what follows it.
	static string Next(string s, out string rest) {
		s = s.TrimStart();
		int end;
		string word;
		if (s.StartsWith("\"")) {
			end = s.IndexOf('"', 1);
			if (end < 0)
				end = s.Length;
			word = s.Substring(1, end - 1);
			end = Math.Min(end + 1, s.Length);
		} else {
			end = s.IndexOf(' ');
			if (end < 0)
				end = s.Length;
			word = s.Substring(0, end);
		}
		rest = s.Substring(end).Trim();
		if (word.Length == 0)
			throw new ArgumentException("missing argument");
		return word;
	}

	static string Unquote(string s) {
		return s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
	}

	static float Number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Say(string line) {
		Console.Out.WriteLine(line);
	}
}
