// Stand-in for the engine's runtime (the host program is not rebuilt): it keeps the live objects, calls the
// scripts' messages by reflection, runs coroutines, animations and audio, loads the scenes that the host
// registered by name, and runs one frame at a time in the engine's order. The host (the example and the
// tests) drives it through the public members below; nothing in src/ calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Raised every frame after input is read and the Start messages ran, before Update.</summary>
		public static event Action BeforeUpdate;
		public static List<string> LogLines = new List<string>();
		public static List<string> Errors = new List<string>();
		public static bool Echo = true;
		public static string DataRoot = Path.Combine(Path.GetTempPath(), "engine-data");
		public static bool Internet = true;
		public static int ScreenWidth = 768, ScreenHeight = 1024;
		public static float TimeStep = 1f / 30f;
		public static bool QuitRequested;
		public static int DeviceCameraUsers;
		/// <summary>The device camera's picture: colour at (x, y) of a w by h frame, y up.</summary>
		public static Func<int, int, int, int, Color> CameraImage = (x, y, w, h) => new Color(0.1f + 0.8f * x / w, 0.1f + 0.8f * y / h, 0.5f, 1f);
		public static string LoadedLevel;

		internal static float time;
		internal static int frame;
		static List<GameObject> objects = new List<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		static List<Component> pendingAwake;
		static List<Routine> routines = new List<Routine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<string> sceneOrder = new List<string>();
		static string pendingLevel;
		static bool pendingAdditive;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Log(string line)
		{
			LogLines.Add(line);
			if (Echo) Console.WriteLine(line);
		}
		internal static void LogError(string line)
		{
			Errors.Add(line);
			Log("[error] " + line);
		}

		// ---------- host API ----------

		public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }

		/// <summary>Loads a scene at once, as the engine does with the first scene of the build.</summary>
		public static void Boot(string scene) { Directory.CreateDirectory(DataRoot); Load(scene, false); }

		public static void Step()
		{
			frame++;
			time += TimeStep;
			Input.NextFrame();
			foreach (MonoBehaviour mb in Behaviours())
				if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start", true); }
			BeforeUpdate?.Invoke();
			foreach (MonoBehaviour mb in Behaviours())
				if (Live(mb) && mb.started) Send(mb, "Update", false);
			// Neither FixedUpdate nor LateUpdate is ever sent by this frame loop, unlike Unity,
			// which calls FixedUpdate on each physics step and LateUpdate after Update every
			// frame.
			RunRoutines(false);
			foreach (GameObject go in Objects())
				if (go.isActive)
					foreach (Component c in go.components.ToArray())
					{
						if (c is Animation a && a.enabled) a.Advance(TimeStep);
						else if (c is AudioSource s) s.Advance(TimeStep);
						else if (c is Camera cam && cam.enabled && cam.targetTexture != null) cam.Render();
					}
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnRenderObject", false);
			// OnGUI is sent once per frame here, unlike Unity, which calls it several times a
			// frame: once for layout, once for repaint and once for each input event.
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnGUI", false);
			RunRoutines(true);
			GUI.click = null;
			FlushDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level, pendingAdditive);
			}
		}

		public static void Wait(float seconds)
		{
			float end = time + seconds - TimeStep / 2;
			while (time < end && !QuitRequested) Step();
		}

		/// <summary>Sends the application messages of a pause or a resume, as the device does.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnApplicationPause", false, paused);
		}

		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			Log("[app] quit");
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnApplicationQuit", false);
			PlayerPrefs.Save();
		}

		public static IEnumerable<GameObject> Objects() { return objects.ToArray(); }

		/// <summary>Takes an object and its children out of the scene, as a prefab that scripts instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			go.inScene = false;
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		// ---------- objects ----------

		internal static void Register(GameObject go) { objects.Add(go); go.inScene = true; }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.owner.isActive && mb.awoken; }

		internal static void Added(Component c)
		{
			if (pendingAwake != null) pendingAwake.Add(c);
			else if (c.owner.isActive) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !c.owner.isActive || !c.owner.inScene) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken) return;
				mb.awoken = true;
				// An Awake that returns IEnumerator is started as a coroutine here, unlike Unity,
				// which does not run Awake as a coroutine.
				Send(mb, "Awake", true);
				if (mb.enabled && !mb.destroyed && mb.owner.isActive) Send(mb, "OnEnable", false);
			}
			else if (c is AudioSource s && s.playOnAwake && s.clip != null) s.Play();
		}

		internal static void SetActive(GameObject go, bool state)
		{
			if (go.isActive == state) return;
			go.isActive = state;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) { if (state) Wake(c); continue; }
				if (state && !mb.awoken) Wake(mb);
				else if (mb.awoken && mb.enabled) Send(mb, state ? "OnEnable" : "OnDisable", false);
			}
			if (!state) routines.RemoveAll(r => r.owner.owner == go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour mb && mb.awoken && mb.owner.isActive && !mb.destroyed)
				Send(mb, mb.enabled ? "OnEnable" : "OnDisable", false);
		}

		internal static void Destroy(Object o)
		{
			if ((object)o != null && !toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void FlushDestroys()
		{
			Object[] list = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in list) DestroyNow(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.transform.parent = null;
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && mb.owner.isActive) Send(mb, "OnDisable", false);
					Send(mb, "OnDestroy", false);
				}
				routines.RemoveAll(r => r.owner == c);
				if (!(c is Transform)) c.owner.components.Remove(c);
			}
			o.destroyed = true;
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> made = new List<Component>();
			GameObject root = CloneTree(original, null, map, made);
			root.name = original.name + "(Clone)";
			foreach (Component c in made) Remap(c, map);
			foreach (Component c in made) Added(c);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> made)
		{
			GameObject go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, isActive = src.isActive };
			map[src] = go;
			foreach (Component c in src.components)
			{
				Component copy = (Component)c.ShallowCopy();
				copy.owner = go;
				copy.Cloned();
				go.components.Add(copy);
				map[c] = copy;
				made.Add(copy);
			}
			go.transform.SetParentRaw(parent);
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map, made);
			return go;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			// Only fields that hold an Object or an Object array are remapped to the copies,
			// whether the field is public or private; references held in a List keep pointing at
			// the original tree, unlike Unity, which remaps serialized lists as well.
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out object m)) f.SetValue(c, m);
					else if (v is Object[] arr && f.Name != "children")
					{
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out object me)) copy.SetValue(me, i);
						f.SetValue(c, copy);
					}
				}
		}

		// ---------- messages ----------

		internal static MethodInfo Message(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo m = null;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name) { m = mi; break; }
			methods[(type, name)] = m;
			return m;
		}

		/// <summary>Calls a message; a method returning IEnumerator is started as a coroutine when allowed.</summary>
		internal static void Send(MonoBehaviour mb, string name, bool coroutine, params object[] args)
		{
			MethodInfo m = Message(mb.GetType(), name);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
				if (coroutine && result is IEnumerator e) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Report(mb.GetType().Name + "." + name, ex.InnerException); }
		}

		static void Report(string where, Exception ex)
		{
			LogError(ex.GetType().Name + " in " + where + ": " + ex.Message + " " + ex.StackTrace?.Split('\n')[0].Trim());
		}

		// ---------- coroutines ----------

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public object wait;
			public float until;
			public int yieldFrame;
			public Coroutine handle = new Coroutine();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (!owner.owner.isActive)
			{
				LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator body = null)
		{
			foreach (Routine r in routines.ToArray())
				if (r.owner == owner && (body != null ? r.body == body : name == null || r.name == name)) { routines.Remove(r); r.handle.done = true; }
		}

		static void Advance(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception ex) { Report(r.owner.GetType().Name + " coroutine", ex); more = false; }
			if (!more || !routines.Contains(r))
			{
				routines.Remove(r);
				r.handle.done = true;
				return;
			}
			r.wait = r.body.Current;
			r.yieldFrame = frame;
			if (r.wait is WaitForSeconds w) r.until = time + w.seconds - 1e-4f;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r)) continue;
				if (r.owner.destroyed || !r.owner.owner.isActive) { routines.Remove(r); continue; }
				bool ready;
				if (endOfFrame) ready = r.wait is WaitForEndOfFrame;
				else if (r.wait is WaitForEndOfFrame || r.yieldFrame == frame) ready = false;
				else if (r.wait is WaitForSeconds) ready = time >= r.until;
				else if (r.wait is Coroutine c) ready = c.done;
				else if (r.wait is WWW www) ready = www.isDone;
				else ready = true;
				if (ready) Advance(r);
			}
		}

		// ---------- levels ----------

		internal static void RequestLoad(string name, bool additive) { pendingLevel = name; pendingAdditive = additive; }

		static void Load(string name, bool additive)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
				foreach (GameObject go in objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			pendingAwake = new List<Component>();
			try { build(); }
			finally
			{
				List<Component> made = pendingAwake;
				pendingAwake = null;
				foreach (Component c in made) Wake(c);
			}
			LoadedLevel = name;
			Log("[scene] " + name + " loaded" + (additive ? " (additive)" : ""));
			int index = sceneOrder.IndexOf(name);
			foreach (MonoBehaviour mb in Behaviours()) if (Live(mb)) Send(mb, "OnLevelWasLoaded", false, index);
		}
	}
}
