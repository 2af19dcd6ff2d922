/*
 * Checks the DVD unlock scene. Comic page targets unlock the three triggers in order, each success
 * or repeat is shown by sprite alpha, and the strip of target images pages within its ends. The
 * tests read prefs through PlayerPrefs and the DVD_Unlock manager's non-public sprites by field
 * name. Read comic opens Comic when a face image exists and DVD_PhotoShoot when it doesn't.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DVDUnlockTests
{
	static DVD_Unlock Unlock { get { return Session.Find<DVD_Unlock>("UnlockManager"); } }
	static float Alpha(string sprite) { return Session.Field<UISprite>(Unlock, sprite).alpha; }
	/// <summary>
	/// Absent keys read as 0, so a 0 means never unlocked.
	/// </summary>
	static int Pref(string key) { return PlayerPrefs.GetInt(key, 0); }

	[Fact]
	public void PagesUnlockInTurnThenTheComicOpensWithTheFace()
	{
		using Session s = Session.WithTriggers("DVD_Unlock", 0, 0, 0);
		// One second on ComicPage1 unlocks the first trigger, stores the page key, shows the
		// success sprite and logs both page events.
		s.Run("show ComicPage1", "wait 1");
		Assert.True(Session.Find<UnlockTrackableEventHandler>("ComicPage1").isTracking);
		Assert.Equal(1f, Alpha("unlock_Success"));
		Assert.Equal(1, Pref("FirstTriggerHasBeenUnlocked"));
		Assert.Equal(1, Pref("ComicPage1"));
		Assert.Contains("event Page : Second Comic Page Reached", FlurryAndroid.Events);
		Assert.Contains("event Comic page trackable: ComicPage1", FlurryAndroid.Events);

		// Scanning the same page again after reveal-more shows the failure sprite instead and
		// leaves the second trigger locked.
		s.Run("press button-revealmore.png", "wait 1", "hide ComicPage1", "show ComicPage1", "wait 1");
		Assert.Equal(0f, Alpha("unlock_Success"));
		Assert.Equal(1f, Alpha("unlock_Failure"));
		Assert.True(s.Logged("Sorry, Already Unlocked"));
		Assert.Equal(0, Pref("SecondTriggerHasBeenUnlocked"));

		s.Run("press button-revealmore.png", "show ComicPage2", "wait 1");
		Assert.Equal(1, Pref("SecondTriggerHasBeenUnlocked"));
		Assert.Contains("event Page : Third Comic Page Reached", FlurryAndroid.Events);
		s.Run("press button-revealmore.png", "show ComicPage3", "wait 1");
		Assert.Equal(1, Pref("ThirdTriggerHasBeenUnlocked"));
		Assert.Contains("event Page : Cover Reached", FlurryAndroid.Events);
		Assert.Equal(1f, Alpha("unlock_Done"));

		Material face = Session.Field<Material>(Unlock, "faceMaterial");
		// A 6x6 face.png is written first; a face texture 6 wide after opening Comic shows the
		// material loaded that file.
		File.WriteAllBytes(Application.persistentDataPath + "/face.png", new Texture2D(6, 6).EncodeToPNG());
		s.Run("press button-readcomic.png");
		Assert.Equal("Comic", EngineHost.LoadedLevel);
		Assert.Equal(6, face.mainTexture.width);
	}

	[Fact]
	public void PagesCountInOrderOnlyWhileNoPopupIsOpen()
	{
		using Session s = Session.WithTriggers("DVD_Unlock", 0, 0, 0);
		// Page 3 seen first unlocks only the first trigger and opens a popup. While it is open,
		// page 2 is not tried, so 'Try to unlock with' appears once.
		s.Run("show ComicPage3", "show ComicPage2");
		Assert.Equal(1, Pref("FirstTriggerHasBeenUnlocked"));
		Assert.Equal(0, Pref("SecondTriggerHasBeenUnlocked"));
		Assert.Equal(0, Pref("ComicPage2"));
		Assert.Equal(1, s.Count("Try to unlock with"));

		// Reveal-more closes the popup, and seeing page 2 again then unlocks the second trigger.
		s.Run("press button-revealmore.png", "hide ComicPage2", "show ComicPage2");
		Assert.Equal(1, Pref("SecondTriggerHasBeenUnlocked"));
	}

	[Fact]
	public void WithAllUnlockedEveryTargetShowsDoneAndReadComicAsksForAFace()
	{
		using Session s = new Session("DVD_Unlock");
		// With every trigger already unlocked, a page shows done, stores no page key and logs no
		// page event.
		s.Run("show ComicPage2", "wait 1");
		Assert.Equal(1f, Alpha("unlock_Done"));
		Assert.Equal(0, Pref("ComicPage2"));
		Assert.DoesNotContain(FlurryAndroid.Events, e => e.StartsWith("event Page"));
		s.Run("press button-readcomic.png");
		Assert.Equal("DVD_PhotoShoot", EngineHost.LoadedLevel);
	}

	[Fact]
	public void StripStopsAtItsEndsAndSwipesCountOnlyInTheBottomThird()
	{
		using Session s = new Session("DVD_Unlock");
		int At() { return Session.Field<int>(Unlock, "current_displayed"); }
		// The left arrow on the first image leaves current_displayed at 1.
		s.Run("press popup-comic-signs-arrow-left.png");
		Assert.Equal(1, At());
		// Four right presses and a swipe still stop at 4, the end of the strip.
		for (int i = 0; i < 4; i++) s.Run("press popup-comic-signs-arrow-right.png");
		s.Run("swipe left 150", "wait 1");
		Assert.Equal(4, At());
		// The shown image sits centred for a 128-wide sprite; a 768-wide screen gives 320.
		Assert.Equal((Screen.width - 128) / 2f, Session.Field<UISprite[]>(Unlock, "imagesTargets")[4].position.x);

		// The plain swipe right leaves the strip at 4, while the one given 150 moves it to 3.
		s.Run("swipe right");
		Assert.Equal(4, At());
		s.Run("swipe right 150");
		Assert.Equal(3, At());

		s.Run("press icon-back.png");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
	}
}
