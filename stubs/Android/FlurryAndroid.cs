// Stand-in for the Flurry Android analytics plugin: each call prints what would be sent, and the
// session starts/ends and events are kept in Events for tests.

using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	static List<string> events;

	// "start KEY", "end", "event NAME", "timed NAME", "endtimed NAME", in call order.
	public static List<string> Events
	{
		get
		{
			if (events == null)
				events = new List<string>();
			return events;
		}
	}

	public static void setContinueSessionMillis(long milliseconds)
	{
		EngineHost.Log("[flurry] continue session " + milliseconds + " ms");
	}

	public static void onStartSession(string apiKey)
	{
		Add("start " + apiKey);
	}

	public static void onEndSession()
	{
		Add("end");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Add((isTimed ? "timed " : "event ") + eventName);
	}

	public static void endTimedEvent(string eventName)
	{
		Add("endtimed " + eventName);
	}

	static void Add(string entry)
	{
		Events.Add(entry);
		EngineHost.Log("[flurry] " + entry);
	}
}
