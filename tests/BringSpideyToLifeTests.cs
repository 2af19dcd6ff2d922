/*
 * Drives the Bring Spidey to life AR scene from the menu through its picker, the two characters,
 * the fight and camera focus. Each test shows and hides image targets, taps sprites and colliders,
 * and waits frames or seconds. It then reads non-public fields by name through Session.Field and
 * checks log lines, Flurry events and saved prefs. The static properties look objects up again on
 * every use, so they follow whatever the current scene holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BringSpideyToLifeTests
{
	/// <summary>
	/// Each getter calls Session.Find by object name, so after a reload it returns the new
	/// instance, not a stale one.
	/// </summary>
	static BSTLUI UI { get { return Session.Find<BSTLUI>("BSTLUI"); } }
	static SpideyController Spidey { get { return Session.Find<SpideyController>("SpideyAR"); } }
	static LizardController Lizard { get { return Session.Find<LizardController>("LizardAR"); } }
	static BSTLFightController Fight { get { return Session.Find<BSTLFightController>("FightController"); } }
	/// <summary>
	/// Popup is the picker's current_pop_up index; Window is true only while a tap on spidey_sense
	/// can score in the fight.
	/// </summary>
	static int Popup { get { return Session.Field<int>(UI, "current_pop_up"); } }
	static bool Hidden(string sprite) { return Session.Field<UISprite>(UI, sprite).hidden; }
	static bool On(string target) { return Session.Find<ImageTargetBehaviour>(target).enabled; }
	static bool Shown(string mesh) { return Session.Find<MeshRenderer>(mesh).enabled; }
	static int Score(string field) { return Session.Field<int>(Fight, field); }
	static bool Window { get { return Session.Field<bool>(Fight, "userCanPressSpideySense"); } }

	/// <summary>A new user taps Bring Spidey to life on the menu, then types the commands.</summary>
	static Session Open(params string[] commands)
	{
		return new Session().Run("tap BUtton_SpideyToLife_Off_G").Run(commands);
	}

	/// <summary>
	/// Steps one frame at a time for at most 600 frames until done is true. It then asserts done,
	/// so a state that never arrives fails the test instead of silently passing.
	/// </summary>
	static void Until(Session s, Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++) s.Run("frames 1");
		Assert.True(done());
	}

	[Fact]
	public void PickerRotatesUntilATapCyclesBothWaysLaunchesAndGoesBack()
	{
		using Session s = Open();
		Assert.Equal("Bring_spidey_to_life", EngineHost.LoadedLevel);
		Assert.False(SceneLoader.Instance.bgMusic.isPlaying);
		Assert.Contains("timed BSTL dwell time", FlurryAndroid.Events);
		// By 3.1 s the picker has moved to popup 1 with no input. The right arrow then goes from 1
		// to 2, and a right swipe from 2 lands on 0, so the popups cycle.
		s.Run("wait 3.1");
		Assert.Equal(1, Popup);
		s.Run("press button-arrow-right.png");
		Assert.Equal(2, Popup);
		s.Run("swipe right");
		Assert.Equal(0, Popup);
		s.Run("swipe left", "press button-arrow-left.png");
		Assert.Equal(1, Popup);
		// Counting only log lines after n shows that 9 s with no 'Current popup' line pass once
		// the user has paged, so the automatic rotation has stopped.
		int n = s.Log.Count;
		s.Run("wait 9");
		Assert.Equal(0, s.Count("Current popup", n));

		s.Run("press button-launch.png");
		// Launching from popup 1 opens the lizard view: pizza box targets on, BluRay targets off,
		// the DVD unlock hint hidden.
		Assert.True(Hidden("pop_up_bg") && Hidden("launch") && Hidden("pizza_box"));
		Assert.False(Hidden("lizzard_popup") || Hidden("hashmarks") || Hidden("refreshButton"));
		Assert.True(Hidden("DVDUnlocked"));
		Assert.True(On("PizzaBox") && On("PizzaBoxLid"));
		Assert.False(On("BluRay2") || On("BluRayDVD"));

		s.Run("press icon-back.png");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		// [^1] is the last event, so leaving by the back icon ends the BSTL dwell timer after
		// everything else.
		Assert.Equal("endtimed BSTL dwell time", FlurryAndroid.Events[^1]);
	}

	[Fact]
	public void StickerUnlocksAndDvdSpideyEntersAndPlaysHisThreeTaps()
	{
		using Session s = Open("press button-launch.png");
		// Launching straight from the starting popup opens the DVD view: BluRay targets on, pizza
		// box off, sticker hint visible.
		Assert.False(Hidden("DVDUnlocked") || Hidden("hashmarks"));
		Assert.True(On("BluRay2") && On("BluRayDVD") && !On("PizzaBox"));
		// Showing the sticker unlocks Spidey and writes the flag to prefs.txt under the persistent
		// data path, as a key and value separated by a tab.
		s.Run("show DVDSticker");
		Assert.True(Spidey.isUnlocked);
		Assert.Contains("dvd-sticker-unlocked\t1", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "prefs.txt")));
		Assert.Contains("event DVD Sticker Unlock Activation", FlurryAndroid.Events);

		// After 25 frames Spidey is parented to BluRay2 and the hints are gone, but his mesh is
		// still off. Five more frames turn it on and start the entrance clip with its sound.
		s.Run("show BluRay2", "frames 25");
		Assert.Equal("BluRay2", Spidey.transform.parent.name);
		Assert.Contains("event BluRay activation", FlurryAndroid.Events);
		Assert.True(Hidden("DVDUnlocked") && Hidden("hashmarks"));
		Assert.False(Shown("Spidey"));
		s.Run("frames 5");
		Assert.True(Shown("Spidey") && Spidey.spideyAnimation.IsPlaying("ASP Entrance"));
		Assert.True(s.Logged("[audio] spidey-enter"));
		// The tap colliders show only once the entrance has run about 0.6 s.
		s.Run("wait 0.6");
		Assert.True(Shown("SmanTap1") && Shown("SmanTap3"));

		// Each tap plays its own clip and sound. The third also breaks the wood blockade and turns
		// idling off until pipe-out has finished, 0.6 + 0.5 s later.
		s.Run("tap SmanTap1");
		Assert.True(Spidey.spideyAnimation.IsPlaying("ASP Corner") && s.Logged("[audio] shadow"));
		s.Run("tap SmanTap2");
		Assert.True(Spidey.spideyAnimation.IsPlaying("ASP Trampoline") && s.Logged("[audio] trampoline"));
		s.Run("tap SmanTap3");
		Assert.True(Spidey.spideyAnimation.IsPlaying("ASP Pipe In") && Spidey.woodBlockadeAnimation.IsPlaying("spiderman break"));
		Assert.False(Spidey.spideyCanIdle);
		s.Run("wait 0.6");
		Assert.True(Spidey.spideyAnimation.IsPlaying("ASP Pipe Out") && s.Logged("[audio] pipe-out"));
		s.Run("wait 0.5");
		Assert.True(Spidey.spideyCanIdle);

		// Retake replays the entrance, so 'enter spidey...' now appears twice and the mesh is off
		// again.
		s.Run("press button-iconretake.png");
		Assert.Equal(2, s.Count("enter spidey..."));
		Assert.False(Shown("Spidey"));

		// Leaving and reopening the scene keeps isUnlocked, so the sticker step isn't needed
		// twice.
		s.Run("press icon-back.png", "tap BUtton_SpideyToLife_Off_G");
		Assert.True(Spidey.isUnlocked);
	}

	[Fact]
	public void PizzaBoxLizardEntersAndPlaysHisTwoTaps()
	{
		using Session s = Open("press button-arrow-right.png", "press button-launch.png", "show PizzaBox");
		Assert.Equal("PizzaBox", Lizard.transform.parent.name);
		Assert.True(Lizard.lizardAnimation.IsPlaying("Lizard Entrance") && s.Logged("[audio] lizard-enter"));
		Assert.Contains("event Pizza box activation", FlurryAndroid.Events);
		Assert.True(Hidden("lizzard_popup") && Hidden("hashmarks"));
		// While the entrance plays, Tap1 is hidden and tapping it changes nothing; both tap
		// targets show after 0.6 s.
		Assert.False(Shown("Tap1"));
		s.Run("tap Tap1");
		Assert.True(Lizard.lizardAnimation.IsPlaying("Lizard Entrance"));
		s.Run("wait 0.6");
		Assert.True(Shown("Tap1") && Shown("Tap2"));

		s.Run("tap Tap1");
		Assert.True(Lizard.lizardAnimation.IsPlaying("Throw Canisters") && s.Logged("[audio] throw-canisters"));
		s.Run("tap Tap2");
		Assert.True(Lizard.lizardAnimation.IsPlaying("Scratch Floor") && Lizard.scratchAnimation.IsPlaying("scratch"));
		Assert.True(s.Logged("[audio] scratch-floor"));

		// Retake restarts the lizard entrance, so lizard-enter is logged a second time.
		s.Run("press button-iconretake.png");
		Assert.True(Lizard.lizardAnimation.IsPlaying("Lizard Entrance"));
		Assert.Equal(2, s.Count("[audio] lizard-enter"));
	}

	[Fact]
	public void FightEndsAtFiveWinsThenPlaysAgainOnTheDvdAloneToFiveLosses()
	{
		using Session s = Open("swipe left", "press button-launch.png", "show PizzaBox", "show BluRay2");
		Assert.True(Fight.hasStarted && Spidey.isFightScene && Lizard.isFightScene);
		Assert.Contains("event Fight scene activation", FlurryAndroid.Events);
		// Tapping every frame catches each Spidey Sense window, so the fight ends at five wins
		// with no losses. The 200-tap bound keeps the loop from running forever.
		for (int i = 0; i < 200 && Hidden("spidey_wins"); i++) s.Run("tap spidey_sense");
		Assert.False(Hidden("spidey_wins") || Hidden("escape_Scene") || Hidden("background_popUp") || !Hidden("liz_wins"));
		Assert.Equal(5, Score("number_of_wins"));
		Assert.Equal(0, Score("number_of_losses"));
		Assert.True(s.Logged("[audio] lizard-enter-spidey-env") && s.Logged("[audio] spidey-wins"));
		// During the fight the lizard animation hangs under SpideyParent; play again puts it back
		// under LizardParent.
		Assert.Equal("SpideyParent", Fight.lizardAnimation.transform.parent.name);

		// Both targets are hidden before play again, so the fight waits. Showing only BluRay2 then
		// starts it, because the pizza box is needed only the first time.
		s.Run("hide BluRay2", "hide PizzaBox", "press button-playagain.png");
		Assert.True(Hidden("spidey_wins") && Hidden("escape_Scene"));
		Assert.False(Fight.hasStarted);
		Assert.Equal("LizardParent", Fight.lizardAnimation.transform.parent.name);
		s.Run("show BluRay2");
		Assert.True(Fight.hasStarted);
		// Without taps every window closes as a loss, and five losses end the fight with the
		// lizard's win sprite.
		Until(s, () => !Hidden("liz_wins"));
		Assert.Equal(5, Score("number_of_losses"));
		Assert.Equal(0, Score("number_of_wins"));
		Assert.True(Hidden("spidey_wins"));
	}

	/// <summary>
	/// Each row gives a character's two targets, its rig and mesh names, then the launch commands,
	/// which params collects from the remaining values.
	/// </summary>
	[Theory]
	[InlineData("BluRay2", "BluRayDVD", "SpideyAR", "Spidey", "press button-launch.png", "show DVDSticker")]
	[InlineData("PizzaBox", "PizzaBoxLid", "LizardAR", "Lizard", "press button-arrow-right.png", "press button-launch.png")]
	public void OneTargetHoldsTheCharacterAndLosingItHidesAndMutesHim(string first, string second, string rig, string mesh, params string[] launch)
	{
		using Session s = Open(launch);
		// Waiting 1.6 s lets the entrance finish, so the mesh is on and the rig's audio is at
		// volume 1.
		s.Run("show " + first, "wait 1.6");
		AudioSource audio = Session.Find<AudioSource>(rig);
		Assert.True(Shown(mesh) && audio.volume == 1);
		// A second target seen while the first holds the rig is switched off, as the [ar] line
		// logs. The rig stays on the first target.
		s.Run("show " + second);
		Assert.True(s.Logged("[ar] target " + second + " is off"));
		Assert.Equal(first, GameObject.Find(rig).transform.parent.name);

		// Losing the holding target hides the mesh, mutes the rig and unparents it. It also turns
		// the second target back on, so showing that target moves the rig there.
		s.Run("hide " + first);
		Assert.False(Shown(mesh));
		Assert.Equal(0, audio.volume);
		Assert.Null(GameObject.Find(rig).transform.parent);
		Assert.True(On(second));
		s.Run("show " + second);
		Assert.Equal(second, GameObject.Find(rig).transform.parent.name);
		Assert.True(Shown(mesh) && audio.volume == 1);
	}

	[Fact]
	public void FightNeedsThePizzaBoxTheFirstTimeAndRefreshIsNotOffered()
	{
		using Session s = Open("swipe left", "press button-launch.png", "show BluRay2");
		// With only BluRay2 shown the fight waits for PizzaBox too.
		Assert.False(Fight.hasStarted);
		s.Run("show PizzaBox");
		Assert.True(Fight.hasStarted);
		// In the fight the retake button is absent, as the host log line shows, so the entrance is
		// not replayed and 'enter spidey...' stays at one.
		s.Run("press button-iconretake.png");
		Assert.True(s.Logged("[host] no button button-iconretake.png"));
		Assert.Equal(1, s.Count("enter spidey..."));
	}

	[Fact]
	public void TapsCountOnlyOnLayer14AndInsideTheSpideySenseWindow()
	{
		using (Session d = Open("press button-launch.png", "show DVDSticker", "show BluRay2", "wait 1.6"))
		{
			// Moving SmanTap1 off layer 14 makes the same tap play nothing.
			GameObject.Find("SmanTap1").layer = 0;
			d.Run("tap SmanTap1");
			Assert.False(d.Logged("[audio] shadow"));
		}
		using Session s = Open("swipe left", "press button-launch.png", "show PizzaBox", "show BluRay2");
		// Trace: the first window closes untapped (loss 1), a tap between windows counts for
		// nothing, and the second window closes untapped (loss 2). A tap inside the third window
		// is then the first win.
		Until(s, () => Window);
		Until(s, () => !Window);
		s.Run("tap spidey_sense");
		Until(s, () => Window);
		Until(s, () => !Window);
		Assert.Equal(2, Score("number_of_losses"));
		Until(s, () => Window);
		s.Run("tap spidey_sense");
		Until(s, () => !Window);
		Assert.Equal(1, Score("number_of_wins"));
	}

	[Fact]
	public void TapFocusesWithTheFirstSupportedMode()
	{
		using Session s = Open("touch 50 100");
		Assert.Equal(1, s.Count("[camera] focus mode"));
		Assert.True(s.Logged("[camera] focus mode FOCUS_MODE_TRIGGERAUTO"));
	}

	[Fact]
	public void FocusFallsBackPastUnsupportedModesAndWaitsWhileACharacterIsTracked()
	{
		using Session s = Open();
		// Offered each mode beside NORMAL, a touch logs only that mode. Modes are tried in a fixed
		// order and the first supported one wins: continuous-auto, then macro, then normal.
		foreach (CameraDevice.FocusMode mode in new[] { CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.FocusMode.FOCUS_MODE_MACRO, CameraDevice.FocusMode.FOCUS_MODE_NORMAL })
		{
			CameraDevice.SupportedFocusModes = new HashSet<CameraDevice.FocusMode> { mode, CameraDevice.FocusMode.FOCUS_MODE_NORMAL };
			int n = s.Log.Count;
			s.Run("touch 50 100");
			Assert.Equal(new[] { "[camera] focus mode " + mode }, s.Log.GetRange(n, s.Log.Count - n).FindAll(l => l.StartsWith("[camera]")));
		}
		// An empty set logs no mode. Once BluRay2 tracks a character, a touch logs nothing even
		// with SupportedFocusModes set to null, so the count stays at the three from the loop.
		CameraDevice.SupportedFocusModes = new HashSet<CameraDevice.FocusMode>();
		s.Run("touch 50 100", "press button-launch.png", "show BluRay2");
		CameraDevice.SupportedFocusModes = null;
		s.Run("touch 50 100");
		Assert.Equal(3, s.Count("[camera] focus mode"));
	}
}
