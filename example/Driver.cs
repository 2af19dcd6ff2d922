// The host's frame loop on typed commands (see README): it queues the input, runs the frames and
// prints each file the app writes under the data root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Driver
{
	static Dictionary<string, long> files = new Dictionary<string, long>();

	/// <summary>Sets the engine up, boots the app and, with a scene name, loads that scene after boot.</summary>
	public static void Start(string dataRoot, string scene)
	{
		EngineHost.DataRoot = dataRoot;
		EngineHost.Log("[host] data in " + dataRoot);
		Scenes.Register();
		EngineHost.Boot("Boot");
		EngineHost.Step();
		EngineHost.Step();
		if (scene != null)
		{
			Application.LoadLevel(scene);
			EngineHost.Step();
		}
		EngineHost.Step();
		ReportFiles();
	}

	public static void Run(string command)
	{
		string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float W = Screen.width, H = Screen.height;
		switch (w[0])
		{
			case "frames": for (int i = int.Parse(w[1]); i > 0 && !EngineHost.QuitRequested; i--) EngineHost.Step(); break;
			case "wait": EngineHost.Wait(Num(w[1])); break;
			case "tap": Touch(ScreenPointOf(w[1]), 0); break;
			case "touch": Touch(new Vector2(Num(w[1]), Num(w[2])), 0); break;
			case "press":
				if (UIToolkit.FindTouchPoint(w[1], out Vector2 p)) Touch(p, 0);
				else EngineHost.Log("[host] no button " + w[1]);
				break;
			case "drag": Input.QueueTouch(new Vector2(Num(w[1]), Num(w[2])), new Vector2(Num(w[3]), Num(w[4])), 10); Flush(); break;
			case "swipe":
				float y = w.Length > 2 ? Num(w[2]) : H / 2, sign = w[1] == "left" ? -1 : 1;
				Input.QueueTouch(new Vector2(W / 2 - sign * W * 0.2f, y), new Vector2(W / 2 + sign * W * 0.2f, y), 3);
				Flush();
				break;
			case "key": Input.QueueKey(KeyCode.Escape); Flush(); break;
			case "show": TrackableBehaviour.HostSetTracked(w[1], true); EngineHost.Step(); break;
			case "hide": TrackableBehaviour.HostSetTracked(w[1], false); EngineHost.Step(); break;
			case "alert": EtceteraAndroid.PressAlertButton(command.Substring(6).Trim()); EngineHost.Step(); break;
			case "gui": Input.QueueGui(command.Substring(4).Trim()); Flush(); break;
			case "net": EngineHost.Internet = w[1] == "on"; break;
			case "pause": EngineHost.Pause(true); break;
			case "resume": EngineHost.Pause(false); break;
			case "quit": EngineHost.Quit(); break;
			default: EngineHost.Log("[host] unknown command " + w[0]); break;
		}
		ReportFiles();
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Touch(Vector2 at, int moves) { Input.QueueTouch(at, at, moves); Flush(); }

	/// <summary>Runs the frames that hold the queued input, then one more.</summary>
	static void Flush()
	{
		while (Input.Pending > 0 && !EngineHost.QuitRequested) EngineHost.Step();
		if (!EngineHost.QuitRequested) EngineHost.Step();
	}

	/// <summary>Screen point of the centre of an active object's collider, seen by the main camera.</summary>
	public static Vector2 ScreenPointOf(string name)
	{
		GameObject go = GameObject.Find(name);
		Camera cam = Camera.main;
		if (go == null || cam == null) { EngineHost.Log("[host] cannot see " + name); return new Vector2(-1, -1); }
		BoxCollider box = go.GetComponent<BoxCollider>();
		return cam.WorldToScreenPoint(go.transform.TransformPoint(box != null ? box.center : Vector3.zero));
	}

	static void ReportFiles()
	{
		if (!Directory.Exists(EngineHost.DataRoot)) return;
		foreach (string f in Directory.GetFiles(EngineHost.DataRoot, "*", SearchOption.AllDirectories))
		{
			FileInfo info = new FileInfo(f);
			long stamp = info.LastWriteTimeUtc.Ticks ^ info.Length;
			if (files.TryGetValue(f, out long old) && old == stamp) continue;
			files[f] = stamp;
			EngineHost.Log("[file] " + Path.GetRelativePath(EngineHost.DataRoot, f) + " (" + info.Length + " bytes)");
		}
	}
}
