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

	/// <summary>Feeds the lines (a final quit is added) and waits for the program to end.</summary>
	public string Play(params string[] lines)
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
		using (var p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEndAsync();
			foreach (string line in lines)
				p.StandardInput.WriteLine(line);
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Flush();
			if (!p.WaitForExit(120000))
			{
				p.Kill(true);
				throw new TimeoutException("the host did not end");
			}
			Output = output.Result + err.Result;
		}
		return Output;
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
