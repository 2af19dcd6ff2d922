/*
 * Sends analytics to Flurry on Android. Start opens a session and logs a launch event, and the
 * pause and quit callbacks end the session and open it again. Each public method passes a fixed or
 * built event name to flurryEvent. Timed events come in pairs whose start and end calls pass the
 * same name, so the end call closes the event that the start call opened.
 */
using UnityEngine;

public class FlurryMetricsController : MonoBehaviour {
	
	private bool wake = false;
	
    private string flurryAndroidAPIKey = "YOUR_FLURRY_API_KEY";

	
	void Start()
	{
		// 60000 milliseconds, that is 60 seconds, set before the first session starts.
		FlurryAndroid.setContinueSessionMillis(60000L);
		
	    FlurryAndroid.onStartSession(flurryAndroidAPIKey);
		
		flurryEvent("App Launched", false, false);
	}
	
	void OnApplicationQuit()
	{
		FlurryAndroid.onEndSession();
	}

	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			FlurryAndroid.onEndSession();
		}
		else
		{
			FlurryAndroid.onStartSession(flurryAndroidAPIKey);
		}
	}
	
	public void ComicReaderRedirect()
	{
		flurryEvent("Comic Reader Redirect", false, false);
	}
	
	public void WeaponUnlocked (string weapon)
	{
		flurryEvent(weapon, false, false);
	}
	
	public void PhotoLaunched ()
	{
		flurryEvent("Photo Launched", false, false);
	}
	
	public void PageUnlock (string page)
	{
		// For a page of "3", the event name is "Page : 3 Reached".
		flurryEvent("Page : "+page + " Reached", false, false);
	}
	
	public void EnableTracker(string trackerName)
	{
		flurryEvent(trackerName, true, false);
	}
		
	public void DisableTracker(string trackerName)
	{
		flurryEvent(trackerName, true, true);
	}
 	
	public void PhotoTaken()
	{
		flurryEvent("PhotoTaken", false, false);
	}
	
	public void PhotoSaved()
	{
		flurryEvent("PhotoSaved", false, false);
	}
	
	public void PhotoEmailed()
	{
		flurryEvent("PhotoEmailed", false, false);
	}
	
	public void PhotoPostedToFacebook()
	{
		flurryEvent("PhotoPostedToFacebook", false, false);
	}

	
	public void GameStarted()
	{
		flurryEvent("Game Play", true, false);
	}
	
	public void GameEnded()
	{
		flurryEvent("Game Play", true, true);
	}
	
	public void flurryEvent (string eventName, bool timed, bool isEnding)
	{
		// When isEnding is true, timed is ignored and the event is ended by its name alone.
		if(!isEnding)
		{
			FlurryAndroid.logEvent(eventName, timed);
		}
		else
		{
			FlurryAndroid.endTimedEvent(eventName);
		}
	}
}
