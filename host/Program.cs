using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. Registers the scene builders, builds the boot scene, runs frames
/// paced at 60 a second and turns the typed input lines into touches, clicks and key presses.
/// </summary>
public static class Program
{
	const float FRAME = 1f / 60f;

	static readonly ConcurrentQueue<string> _Lines = new ConcurrentQueue<string>();
	static readonly Queue<Action> _Steps = new Queue<Action>();
	static bool _Quit;

	public static int Main(string[] args)
	{
		SceneBuilders.Setup(AppContext.BaseDirectory);
		SceneBuilders.RegisterAll();
		EngineHost.LoadSceneNow(SceneBuilders.BOOT_SCENE);

		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
				_Lines.Enqueue(line);
		});
		reader.IsBackground = true;
		reader.Start();

		var clock = Stopwatch.StartNew();
		long frame = 0;
		while (!_Quit && !EngineHost.QuitRequested)
		{
			if (_Steps.Count > 0)
				_Steps.Dequeue()();
			else if (_Lines.TryDequeue(out string line))
				Command(line.Trim());
			if (_Quit)
				break;
			EngineHost.Frame(FRAME);
			frame++;
			double ahead = frame * FRAME * 1000.0 - clock.Elapsed.TotalMilliseconds;
			if (ahead > 1)
				Thread.Sleep((int)ahead);
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Reads one input line and queues what it does over the coming frames.</summary>
	static void Command(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "drag":
				QueueDrag(words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
				break;
			case "click":
				Click(rest);
				break;
			case "key":
				Input.HostPressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				break;
			case "wait":
				int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FRAME);
				for (int i = 0; i < frames; i++)
					_Steps.Enqueue(() => { });
				break;
			case "screen":
				Console.Out.Write(ScreenDump.Describe(rest));
				Console.Out.WriteLine("-- end of screen");
				Console.Out.Flush();
				break;
			case "push":
				int bar = rest.IndexOf('|');
				GCM.HostDeliverMessage(bar < 0 ? rest : rest.Substring(0, bar).Trim(), bar < 0 ? string.Empty : rest.Substring(bar + 1).Trim());
				break;
			case "size":
				Screen.HostSetSize(int.Parse(words[1], CultureInfo.InvariantCulture), int.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "quit":
				_Quit = true;
				break;
			default:
				Console.WriteLine("? unknown input: " + line);
				break;
		}
	}

	/// <summary>A touch through the given screen points: began on the first, moved over frames, ended on the last.</summary>
	static void QueueDrag(float[] xy)
	{
		if (xy.Length < 2 || xy.Length % 2 != 0)
		{
			Console.WriteLine("? drag takes pairs of screen coordinates");
			return;
		}
		var points = new List<Vector2>();
		for (int i = 0; i < xy.Length; i += 2)
			points.Add(new Vector2(xy[i], xy[i + 1]));
		foreach (var step in Touches.Drag(points))
		{
			var s = step;
			_Steps.Enqueue(() => Input.HostSetTouch(0, s.Key, s.Value));
		}
	}

	/// <summary>NGUI's click: OnClick sent to the object at the hierarchy path.</summary>
	static void Click(string path)
	{
		GameObject go = ScreenDump.FindByPath(path);
		if (go == null)
		{
			Console.WriteLine("? no active object at " + path);
			return;
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
