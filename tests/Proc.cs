using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

/// <summary>
/// Starts the player and the game server stand-in as processes, as a user does, and collects what they print.
/// </summary>
public sealed class Proc : IDisposable
{
	// RUNNER_DATA, RUNNER_PORT and RUNNER_BIN point a developer's run at its own build (dotnet build --artifacts-path).
	public static readonly string Root = FindRoot();
	public static string DataDir { get { return Environment.GetEnvironmentVariable("RUNNER_DATA") ?? Path.Combine(Root, "out", "data"); } }
	// The data folder the build lays out beside it with the platform's SDK on (gameDefine.sdk.txt).
	public static string SdkDataDir { get { return Path.TrimEndingDirectorySeparator(DataDir) + "-sdk"; } }
	public static readonly int ServerPort = int.Parse(Environment.GetEnvironmentVariable("RUNNER_PORT") ?? "17800");

	readonly Process _process;
	readonly StringBuilder _output = new StringBuilder();
	// A fixture that throws is never disposed: what it started ends with the test run.
	static readonly List<Process> Started = new List<Process>();

	static Proc()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { lock (Started) foreach (Process p in Started) try { p.Kill(true); } catch (Exception) { } };
	}

	Proc(string dll, string args)
	{
		var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			StandardOutputEncoding = Encoding.UTF8,
		};
		_process = Process.Start(info);
		lock (Started) Started.Add(_process);
		_process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
		_process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
		_process.BeginOutputReadLine();
		_process.BeginErrorReadLine();
	}

	/// <summary>The player on the built data folder (or the one given) with a fresh persistent folder unless one is given.</summary>
	public static Proc Player(string persist = null, string options = "", string data = null)
	{
		persist = persist ?? NewFolder();
		return new Proc(Built("stubs/Player", "Player"), "\"" + (data ?? DataDir) + "\" \"" + persist + "\" " + options);
	}

	public static Proc Server()
	{
		var server = new Proc(Built("stubs/GameServer", "GameServer"), ServerPort.ToString());
		server.WaitFor("listening", 20);
		return server;
	}

	public static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	public string Output { get { lock (_output) return _output.ToString(); } }

	/// <summary>Sends player commands, one a line.</summary>
	public Proc Send(params string[] commands)
	{
		foreach (string c in commands) _process.StandardInput.WriteLine(c);
		_process.StandardInput.Flush();
		return this;
	}

	/// <summary>Waits until the output holds the text; returns the output.</summary>
	public string WaitFor(string text, int seconds = 30)
	{
		var until = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < until && !_process.HasExited)
		{
			if (Output.Contains(text)) return Output;
			Thread.Sleep(50);
		}
		if (Output.Contains(text)) return Output;
		throw new TimeoutException("no \"" + text + "\" in:\n" + Output);
	}

	/// <summary>The login panel's account view entered with the account (LocalEnter).</summary>
	public static string[] EnterAccount(string account)
	{
		const string login = "UICanvas/UILayer/PanelLogin(Clone)";
		return new[] { "click " + login + "/BtnAccount", "type " + login + "/AccountView/UserName/InputAccountField " + account,
			"click " + login + "/AccountView/Btn_AccountEnter" };
	}

	/// <summary>EnterAccount once the login panel is up.</summary>
	public static string[] LogIn(string account)
	{
		return new[] { "wait 4" }.Concat(EnterAccount(account)).ToArray();
	}

	static int _marks;

	/// <summary>Runs the commands, then shows the screen; returns what that show printed (and any lines the commands printed).</summary>
	public string Screen(params string[] commands)
	{
		string mark = "~" + Interlocked.Increment(ref _marks);
		int from = Output.Length;
		Send(commands).Send("show", "show " + mark);
		return WaitFor("no object at " + mark, 60).Substring(from);
	}

	/// <summary>Runs half seconds until the text is printed; returns the output from the call on.</summary>
	public string Until(string text, int seconds = 40)
	{
		int from = Output.Length;
		return Until(() => Output.IndexOf(text, from, StringComparison.Ordinal) >= 0, "\"" + text + "\"", seconds);
	}

	/// <summary>Runs half seconds until done (what another process printed, too); returns the output from the call on.</summary>
	public string Until(Func<bool> done, string what, int seconds = 40)
	{
		int from = Output.Length;
		for (int i = 0; i < seconds * 2; i++)
		{
			Screen("wait 0.5");
			if (done()) return Output.Substring(from);
		}
		throw new TimeoutException("no " + what + " in:\n" + Output.Substring(from));
	}

	/// <summary>Ends the input and waits for the process to exit; returns the output.</summary>
	public string Quit()
	{
		if (!_process.HasExited)
		{
			_process.StandardInput.WriteLine("quit");
			_process.StandardInput.Close();
		}
		_process.WaitForExit();
		return Output;
	}

	public void Dispose()
	{
		// Kill does not wait: a server still listening would take the next connect and then drop it.
		if (!_process.HasExited)
		{
			_process.Kill(true);
			_process.WaitForExit();
		}
		_process.Dispose();
	}

	static string Built(string project, string name)
	{
		string bin = Environment.GetEnvironmentVariable("RUNNER_BIN") ?? Path.Combine(Root, project, "bin");
		var dlls = Directory.GetFiles(bin, name + ".dll", SearchOption.AllDirectories);
		return dlls.OrderByDescending(File.GetLastWriteTimeUtc).First();
	}

	static string FindRoot()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Runner.slnx"))) dir = dir.Parent;
		return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
	}
}
