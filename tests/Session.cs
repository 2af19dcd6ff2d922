// Runs the app in-process through the example's scene builders and command driver, one fresh device
// per test: every static of the engine, the stand-ins, the scripts and the example is reset first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid().ToString("N"));

	public Session(string scene = null, Action beforeBoot = null)
	{
		foreach (Assembly asm in new[] { typeof(EngineHost).Assembly, typeof(Menu).Assembly, typeof(Driver).Assembly }) Reset(asm);
		EngineHost.Echo = false;
		EngineHost.DataRoot = data;
		beforeBoot?.Invoke();
		Driver.Start(data, scene);
	}

	public string Data { get { return data; } }
	public List<string> Log { get { return EngineHost.LogLines; } }

	public Session Run(params string[] commands)
	{
		foreach (string c in commands) Driver.Run(c);
		return this;
	}

	/// <summary>Log lines written since the given count that contain the text.</summary>
	public int Count(string text, int from = 0)
	{
		int n = 0;
		for (int i = from; i < Log.Count; i++) if (Log[i].Contains(text)) n++;
		return n;
	}
	public bool Logged(string text) { return Count(text) > 0; }

	/// <summary>Boots, sets the comic-page trigger prefs (the menu sets all three to 1), then opens the scene.</summary>
	public static Session WithTriggers(string scene, int first, int second, int third)
	{
		Session s = new Session();
		PlayerPrefs.SetInt("FirstTriggerHasBeenUnlocked", first);
		PlayerPrefs.SetInt("SecondTriggerHasBeenUnlocked", second);
		PlayerPrefs.SetInt("ThirdTriggerHasBeenUnlocked", third);
		SceneLoader.loadScene(scene);
		return s.Run("frames 2");
	}

	public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	public static T Field<T>(object target, string name)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new ArgumentException(name);
	}

	// Each static field's first value, taken before any test ran; collections and other objects are
	// restored as fresh copies, so every test starts on the state of a new process.
	static Dictionary<FieldInfo, object> initial;

	static void Reset(Assembly asm)
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Assembly a in new[] { typeof(EngineHost).Assembly, typeof(Menu).Assembly, typeof(Driver).Assembly })
				foreach (FieldInfo f in Statics(a)) initial[f] = f.GetValue(null);
		}
		foreach (FieldInfo f in Statics(asm)) f.SetValue(null, Fresh(initial[f]));
	}

	static IEnumerable<FieldInfo> Statics(Assembly asm)
	{
		foreach (Type t in asm.GetTypes())
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) yield return f;
	}

	static object Fresh(object value)
	{
		if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
		if (value is System.Random) return new System.Random(1);
		if (value is IEnumerable) return Activator.CreateInstance(value.GetType(), value);
		return Activator.CreateInstance(value.GetType(), true);
	}

	public void Dispose()
	{
		Assert.Empty(EngineHost.Errors);
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
