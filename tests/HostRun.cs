using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

/// <summary>
/// Runs the start (host/) as a player would: a process fed with input lines, its prefs kept in a
/// file of the test's own. Gives back what it printed and the prefs it saved.
/// </summary>
public sealed class HostRun : IDisposable
{
	public readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "hostrun-" + Guid.NewGuid().ToString("N") + ".json");
	public readonly Dictionary<string, string> Env = new Dictionary<string, string>();
	public string Output { get; private set; } = "";

	static string HostDll()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, "host", "Host.csproj")))
			dir = Path.GetDirectoryName(dir);
		string config = AppContext.BaseDirectory.Contains(Path.DirectorySeparatorChar + "Release" + Path.DirectorySeparatorChar) ? "Release" : "Debug";
		return Path.Combine(dir, "host", "bin", config, "net10.0", "Host.dll");
	}

	Process _Process;
	readonly System.Text.StringBuilder _Seen = new System.Text.StringBuilder();
	readonly System.Collections.Concurrent.BlockingCollection<string> _Lines = new System.Collections.Concurrent.BlockingCollection<string>();

	/// <summary>Starts the program; lines are then sent one by one with Send and read with ReadUntil.</summary>
	public void Start()
	{
		var psi = new ProcessStartInfo("dotnet", "\"" + HostDll() + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		psi.Environment["PLAYERPREFS_FILE"] = PrefsFile;
		psi.Environment["GAME_SERVER_URL"] = "http://127.0.0.1:9/";
		foreach (var kv in Env)
			psi.Environment[kv.Key] = kv.Value;
		_Seen.Clear();
		_Process = Process.Start(psi);
		_Process.OutputDataReceived += (s, e) => { if (e.Data != null) _Lines.Add(e.Data); };
		_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) _Lines.Add(e.Data); };
		_Process.BeginOutputReadLine();
		_Process.BeginErrorReadLine();
	}

	public void Send(string line)
	{
		_Process.StandardInput.WriteLine(line);
		_Process.StandardInput.Flush();
	}

	/// <summary>The lines printed from now until one that holds the text (within the seconds given).</summary>
	public string ReadUntil(string text, int seconds = 60)
	{
		var got = new System.Text.StringBuilder();
		DateTime end = DateTime.Now.AddSeconds(seconds);
		string line;
		while (_Lines.TryTake(out line, Math.Max(1, (int)(end - DateTime.Now).TotalMilliseconds)))
		{
			got.AppendLine(line);
			_Seen.AppendLine(line);
			if (line.Contains(text))
				return got.ToString();
		}
		throw new TimeoutException("no line with \"" + text + "\" in:\n" + _Seen);
	}

	/// <summary>What the screen shows now (the host's screen line).</summary>
	public string Screen(string prefix = "")
	{
		Send("screen " + prefix);
		return ReadUntil("-- end of screen");
	}

	/// <summary>Ends the program and gives back all it printed.</summary>
	public string Stop()
	{
		Send("quit");
		if (!_Process.WaitForExit(60000))
			_Process.Kill(true);
		_Process.WaitForExit();
		string line;
		while (_Lines.TryTake(out line))
			_Seen.AppendLine(line);
		_Process.Dispose();
		Output = _Seen.ToString();
		return Output;
	}

	/// <summary>Feeds the lines, then quit, and gives back all the program printed.</summary>
	public string Play(params string[] lines)
	{
		Start();
		foreach (string line in lines)
			Send(line);
		return Stop();
	}

	/// <summary>A value the game saved in PlayerPrefs, or null.</summary>
	public string Pref(string key)
	{
		if (!File.Exists(PrefsFile))
			return null;
		using (var doc = JsonDocument.Parse(File.ReadAllText(PrefsFile)))
		{
			JsonElement e;
			return doc.RootElement.TryGetProperty(key, out e) ? e[1].GetString() : null;
		}
	}

	/// <summary>The saved prefs whose keys start with the prefix, by key.</summary>
	public Dictionary<string, string> Prefs(string prefix)
	{
		var found = new Dictionary<string, string>();
		using (var doc = JsonDocument.Parse(File.ReadAllText(PrefsFile)))
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				if (p.Name.StartsWith(prefix))
					found[p.Name] = p.Value[1].GetString();
		return found;
	}

	/// <summary>Writes prefs before a start, as an earlier session would have left them.</summary>
	public void SetPrefs(params (string key, object value)[] prefs)
	{
		var all = new Dictionary<string, string[]>();
		if (File.Exists(PrefsFile))
			all = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(PrefsFile));
		foreach (var (key, value) in prefs)
			all[key] = new[] { value is int ? "int" : value is float ? "float" : "string", Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) };
		File.WriteAllText(PrefsFile, JsonSerializer.Serialize(all));
	}

	public void Dispose()
	{
		File.Delete(PrefsFile);
	}
}
