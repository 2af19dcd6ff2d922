// Stand-in for the engine's services: application, screen, time, input, saved preferences, logging,
// resources, immediate-mode buttons, web requests and the coroutine yield instructions.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum KeyCode { None, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		/// <summary>
		/// Fixed at false, whereas Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		static string Folder(string name) { string p = Path.Combine(EngineHost.DataRoot, name); Directory.CreateDirectory(p); return p; }
		public static NetworkReachability internetReachability
		{
			get { return EngineHost.Internet ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		public static string loadedLevelName { get { return EngineHost.LoadedLevel; } }
		/// <summary>
		/// Only logs the address, whereas Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Log("[url] " + url); }
		public static void Quit() { EngineHost.Quit(); }
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true); }
	}

	public static class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
		public static int sleepTimeout;
	}

	public static class QualitySettings { public static int antiAliasing; }

	public static class Time
	{
		public static float deltaTime { get { return EngineHost.TimeStep; } }
		public static float time { get { return EngineHost.time; } }
		public static int frameCount { get { return EngineHost.frame; } }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>One finger (also the mouse and "Fire1") and the keys; the host queues what each frame holds.</summary>
	public static class Input
	{
		class FrameInput { public TouchPhase? phase; public Vector2 position; public KeyCode key; }
		static Queue<FrameInput> queue = new Queue<FrameInput>();
		static FrameInput current = new FrameInput();
		static Vector2 lastPosition;
		static Vector2 delta;

		public static int Pending { get { return queue.Count; } }

		/// <summary>Host: a touch from one point to another over some moving frames (0 for a tap).</summary>
		public static void QueueTouch(Vector2 from, Vector2 to, int movingFrames)
		{
			queue.Enqueue(new FrameInput { phase = TouchPhase.Began, position = from });
			for (int i = 1; i <= movingFrames; i++)
				queue.Enqueue(new FrameInput { phase = TouchPhase.Moved, position = from + (to - from) * ((float)i / movingFrames) });
			queue.Enqueue(new FrameInput { phase = TouchPhase.Ended, position = to });
		}
		public static void QueueKey(KeyCode key) { queue.Enqueue(new FrameInput { key = key }); }
		public static void QueueGui(string label) { queue.Enqueue(new FrameInput()); GUI.pending.Enqueue(label); }

		internal static void NextFrame()
		{
			current = queue.Count > 0 ? queue.Dequeue() : new FrameInput();
			GUI.click = current.phase == null && current.key == KeyCode.None && GUI.pending.Count > 0 ? GUI.pending.Dequeue() : null;
			if (current.phase == null) return;
			delta = current.phase == TouchPhase.Began ? Vector2.zero : current.position - lastPosition;
			lastPosition = current.position;
		}

		public static int touchCount { get { return current.phase == null ? 0 : 1; } }
		/// <summary>
		/// The index is ignored and fingerId stays 0, whereas Unity throws for an index outside the
		/// current touches.
		/// </summary>
		public static Touch GetTouch(int index)
		{
			return new Touch { position = lastPosition, deltaPosition = delta, phase = current.phase ?? TouchPhase.Canceled };
		}
		public static Vector3 mousePosition { get { return lastPosition; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && current.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && current.phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return button == 0 && current.phase != null; }
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && current.key == key; }
	}

	public static class GUI
	{
		internal static Queue<string> pending = new Queue<string>();
		internal static string click;
		/// <summary>True on the frame the host clicks the button with this label.</summary>
		public static bool Button(Rect position, string text)
		{
			if (click != text) return false;
			click = null;
			return true;
		}
	}

	/// <summary>Saved preferences: kept in memory, written to a file under persistentDataPath on Save and at quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, int> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, int>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int tab = line.LastIndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
				}
			return values;
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values()[key] = value; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteAll() { Values().Clear(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> p in Values()) lines.Add(p.Key + "\t" + p.Value);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Fixed at false, whereas Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { EngineHost.Log("[warning] " + message); }
		public static void LogError(object message) { EngineHost.LogError(message == null ? "Null" : message.ToString()); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Text assets from the Resources folder copied beside the assembly.</summary>
	public static class Resources
	{
		/// <summary>
		/// Only a TextAsset read from a .txt file is found and every other type gives null, whereas
		/// Unity loads any asset type from Resources.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (type != typeof(TextAsset) || !File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>A web request; only file:// addresses are reachable here.</summary>
	public class WWW : YieldInstruction
	{
		public byte[] bytes;
		public string error;
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? new Uri(url).LocalPath : null;
			if (!EngineHost.Internet) error = "network unreachable";
			else if (path == null) error = "unsupported address " + url;
			else if (!File.Exists(path)) error = "404 Not Found: " + url;
			else bytes = File.ReadAllBytes(path);
		}
		/// <summary>
		/// Always true because the constructor has already read the file or set error, whereas
		/// Unity fetches in the background.
		/// </summary>
		public bool isDone { get { return true; } }
	}
}
