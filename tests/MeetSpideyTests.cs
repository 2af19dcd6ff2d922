/*
 * Covers the Meet Spidey hub on a tall screen: the slider popups, streaming and caching each photo
 * scene, and the flyer and comic scene behaviour. It also covers the call-to-action and refresh
 * buttons and taking and sharing a photo. PhotoUI holds the active scene controller, and the tests
 * cast it to the scene they chose. They read its non-public buttons and positions by field name.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MeetSpideyTests
{
	// A 1080x1920 phone: at the 768-wide default the 128-px placeholder of the slider's left arrow
	// (art missing) lies over the whole flyer toggle.
	static Session Hub()
	{
		// After the setup callback, one second is waited before any test command.
		return new Session("MeetSpidey", () => { EngineHost.ScreenWidth = 1080; EngineHost.ScreenHeight = 1920; }).Run("wait 1");
	}
	static PhotoUI UI { get { return Session.Find<PhotoUI>("PhotoUI"); } }
	static T PhotoField<T>(string field) { return Session.Field<T>(UI, field); }
	/// <summary>
	/// A popup counts as shown when its layout at index i in popUpLayouts is not hidden.
	/// </summary>
	static bool Popup(int i) { return !PhotoField<UIAbsoluteLayout[]>("popUpLayouts")[i].hidden; }
	static bool Hidden(string button) { return PhotoField<UIElement>(button).hidden; }

	[Fact]
	public void HubShowsOnePopupAtATimeStreamsTheChosenSceneAndGoesHomeWithTheTrackerEnded()
	{
		using Session s = Hub();
		// Popup 2 shows first, and the menu music is stopped.
		Assert.True(Popup(2));
		Assert.False(SceneLoader.Instance.bgMusic.isPlaying);
		// The banner tab toggles the slide menu: one press lowers it, the next raises it. Choosing
		// a slider item shows that popup and hides the others.
		s.Run("press photo-banner-tab-down.png", "wait 1");
		Assert.False(UI.slideMenuIsUp);
		s.Run("press photo-banner-tab-down.png", "wait 1", "press photo-slider-flyer.png");
		Assert.True(UI.slideMenuIsUp);
		Assert.True(Popup(0));
		Assert.False(Popup(2));
		s.Run("press photo-slider-comic.png");
		Assert.True(Popup(1));
		Assert.False(Popup(0));

		// Download streams the comic scene additively, caches it, gives PhotoUI a
		// FightSceneController, lowers the menu and starts the PhotoExperience3 timer.
		s.Run("press btn-download-16.png", "wait 1");
		Assert.True(s.Logged("[scene] MeetSpidey_TruckAndComic loaded (additive)"));
		Assert.Equal(1, PlayerPrefs.GetInt("SceneCache_MeetSpidey_TruckAndComic_1.0"));
		Assert.IsType<FightSceneController>(UI.sceneController);
		Assert.False(UI.slideMenuIsUp);
		Assert.Contains("timed PhotoExperience3", FlurryAndroid.Events);

		// The rebuilt popups offer launch for the cached scene; the old scene goes before the next loads.
		s.Run("press photo-banner-tab-down.png", "wait 1", "press photo-slider-comic.png", "net off", "press btn-launch.png", "wait 1");
		Assert.Equal(2, s.Count("[scene] MeetSpidey_TruckAndComic loaded"));
		// Only one SceneParent exists after relaunching, so the old scene was removed before the
		// cached copy loaded.
		Assert.Single(EngineHost.Objects(), o => o.name == "SceneParent");
		s.Run("net on", "press photo-banner-tab-down.png", "wait 1", "press photo-slider-flyer.png", "press btn-download-10.png", "wait 1");
		// Switching to the flyer removes the fight controller entirely.
		Assert.Null(Object.FindObjectOfType(typeof(FightSceneController)));
		Assert.IsType<FlyerSceneController>(UI.sceneController);
		Assert.True(s.Logged("PhotoUI: Current scene: FLYER"));

		s.Run("key escape", "frames 1");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		// The Flurry timers open and close in pairs, the scene timers ending by the time escape
		// has reached Menu.
		Assert.Equal(new[] { "timed PhotoExperience3", "endtimed PhotoExperience3", "timed PhotoExperience3", "endtimed PhotoExperience3", "timed Flyer_Scene", "endtimed Flyer_Scene" },
			FlurryAndroid.Events.FindAll(e => e.Contains("PhotoExperience3") || e.Contains("Flyer_Scene")));
	}

	[Fact]
	public void FlyerEntersThenEachTapPlaysTheNextClipWithItsSoundAndIdleLinesFollow()
	{
		using Session s = Hub();
		s.Run("press photo-slider-flyer.png", "press btn-download-10.png", "wait 1", "show flyer", "frames 1");
		FlyerSceneController c = (FlyerSceneController)UI.sceneController;
		Animation a = c.flyerModel.animation;
		Assert.Equal("FlyerScene_Start", c.transform.parent.name);
		Assert.True(a.IsPlaying("enter"));
		Assert.True(s.Logged("[audio] flyer-enter"));
		// While the flyer enters, the wall and the first toHide renderer stay off.
		Assert.False(c.wallRenderer.enabled);
		Assert.False(c.toHide[0].enabled);

		// After 2.5 s a tap plays interact1. A tap right away is ignored, and 1.5 s later the next
		// tap plays interact2.
		s.Run("wait 2.5", "tap FlyerTouch");
		Assert.True(a.IsPlaying("interact1"));
		Assert.True(s.Logged("[audio] flyer-line1"));
		s.Run("tap FlyerTouch");
		Assert.False(a.IsPlaying("interact2"));
		s.Run("wait 1.5", "tap FlyerTouch", "wait 1");
		Assert.True(a.IsPlaying("interact2"));
		// interact2 shows the wall and its shadow, and 2 s later both are off again.
		Assert.True(c.wallRenderer.enabled && c.wallShadowRenderer.enabled);
		s.Run("wait 2");
		Assert.False(c.wallRenderer.enabled || c.wallShadowRenderer.enabled);
		s.Run("tap FlyerTouch");
		Assert.True(a.IsPlaying("interact3"));
		Assert.True(s.Logged("[audio] flyer-line3"));
		// The idle line comes only after about 10 s without a tap.
		Assert.False(s.Logged("[audio] flyer-idle"));
		s.Run("wait 10");
		Assert.True(s.Logged("[audio] flyer-idle"));
	}

	[Fact]
	public void OnlyTheComicTargetCountsInTheComicSceneAndAnchorsThePlacedFight()
	{
		using Session s = Hub();
		s.Run("press photo-slider-comic.png", "press btn-download-16.png", "wait 1");
		FightSceneController c = (FightSceneController)UI.sceneController;
		// Before the comic target is seen, the mask is on, the model uses the truck position and
		// the building is hidden.
		Assert.True(c.mask.active);
		Assert.Equal(c.truckScenePositionAndScale.transform.localPosition, c.fightSceneModel.localPosition);
		Assert.False(c.buildingModel.gameObject.active);

		// The truck target does not take the fight, which stays unparented and still.
		s.Run("show truck", "wait 1");
		Assert.Null(c.transform.parent);
		Assert.False(c.fightSceneModel.animation.isPlaying);
		// The comic target takes it, scales it to the comic setting, drops the mask, shows the
		// building and plays the fight.
		s.Run("hide truck", "show comic", "frames 2");
		Assert.Equal("ComicScene_Start", c.transform.parent.name);
		Assert.Equal(c.comicScenePositionAndScale.transform.localScale, c.fightSceneModel.localScale);
		Assert.False(c.mask.active);
		Assert.True(c.buildingModel.gameObject.active);
		Assert.True(c.fightSceneModel.animation.IsPlaying("fight"));
		s.Run("wait 9");
		// Nine seconds give one fight sound, and the camera button stays hidden in this scene.
		Assert.Equal(1, s.Count("[audio] fight-sound"));
		Assert.True(Hidden("cameraButton"));
	}

	[Fact]
	public void CallToActionAndRefreshShowOnlyWhenTheSceneAllowsAndNoMenuIsUp()
	{
		using Session s = Hub();
		UIButton cta = PhotoField<UIButton>("btnCallToAction");
		// The call to action stays at its hide position at 7 s and is at its show position by 9 s.
		// A lowered menu sends it back.
		s.Run("press photo-slider-flyer.png", "press btn-download-10.png", "wait 1", "show flyer", "wait 7");
		Assert.Equal(PhotoField<Vector3>("callToActionHide"), cta.position);
		s.Run("wait 2");
		Assert.Equal(PhotoField<Vector3>("callToActionShow"), cta.position);
		s.Run("press photo-banner-tab-down.png", "wait 1");
		Assert.Equal(PhotoField<Vector3>("callToActionHide"), cta.position);
		Assert.True(Hidden("refreshButton"));

		// Refresh stays hidden at 4 s and shows by 9 s, but not while the menu is down.
		s.Run("press photo-slider-comic.png", "press btn-download-16.png", "wait 1", "show comic", "wait 4");
		Assert.True(Hidden("refreshButton"));
		s.Run("wait 5");
		Assert.False(Hidden("refreshButton"));
		s.Run("press photo-banner-tab-down.png", "wait 1");
		Assert.True(Hidden("refreshButton"));
		// Refresh replays the fight, so fight-sound is logged twice, and hides itself again.
		s.Run("press photo-banner-tab-down.png", "wait 1", "press button-refresh.png", "frames 2");
		Assert.Equal(2, s.Count("[audio] fight-sound"));
		Assert.True(Hidden("refreshButton"));
		s.Run("press icon-home.png", "frames 1");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		Assert.Equal("endtimed PhotoExperience3", FlurryAndroid.Events.FindLast(e => e.Contains("PhotoExperience3")));
	}

	// PhotoUI never streams the in-store scene nor sets IN_STORE, so loaded in (as here) it only
	// registers its controller, which allows photos; its targets are not followed.
	static Session InStore()
	{
		Session s = Hub();
		// Loads the in-store scene additively next to the hub, then raises the menu.
		Application.LoadLevelAdditive("MeetSpidey_InStore");
		return s.Run("frames 2", "press photo-banner-tab-down.png", "wait 1");
	}

	[Fact]
	public void CameraTakesThePhotoAndSaveAndMailHandItOn()
	{
		using Session s = InStore();
		InStoreSceneController c = (InStoreSceneController)UI.sceneController;
		// The web model hangs under ARCamera, and showing a target leaves the hanging model still.
		Assert.Equal("ARCamera", c.webModel.parent.name);
		s.Run("show InStore_upside", "wait 3");
		Assert.False(c.hangingSpideyModel.animation.isPlaying);

		s.Run("press button-camera.png", "frames 1");
		Assert.True(s.Logged("[audio] camera-shutter"));
		Rect r = UI.cm.previewRect;
		// The preview background is 5% wider and 4% taller than the preview rect; a 400x300 rect
		// gives 420x312.
		Assert.Equal(new Vector2(r.width * 1.05f, r.height * 1.04f), new Vector2(PhotoField<UISprite>("previewBG").width, PhotoField<UISprite>("previewBG").height));
		Assert.True(UI.shareMenuIsUp && UI.cm.preview.enabled);
		string photo = UI.cm.ScreenshotPath;
		Assert.True(File.Exists(photo));
		Assert.True(Hidden("cameraButton"));

		// Saving copies photo.png into the gallery and closes the share menu and preview.
		s.Run("press button-save.png", "frames 2");
		Assert.True(File.Exists(Path.Combine(s.Data, "gallery", "photo.png")));
		Assert.False(UI.shareMenuIsUp || UI.cm.preview.enabled);
		s.Run("press button-camera.png", "frames 1", "press button-mail.png", "frames 2");
		// The mail line carries the photo's path and its byte size read from the file.
		Assert.True(s.Logged("[email] to , subject My Web-slinger photo, attachment " + photo + " (" + new FileInfo(photo).Length + " bytes)"));
		Assert.False(UI.shareMenuIsUp);
		// Each shot logs PhotoTaken, followed by the event of the share that used it.
		Assert.Equal(new[] { "event PhotoTaken", "event PhotoSaved", "event PhotoTaken", "event PhotoEmailed" }, FlurryAndroid.Events.FindAll(e => e.StartsWith("event Photo")));
	}

	[Fact]
	public void FacebookWithoutASessionAsksForLoginAndKeepsTheShareMenuOpen()
	{
		using Session s = InStore();
		// The first Facebook press with no session only asks for login and keeps the menu open;
		// the second posts and closes it.
		s.Run("press button-camera.png", "frames 1", "press button-fb.png", "frames 2");
		Assert.True(s.Logged("[facebook] login requested"));
		Assert.False(s.Logged("[facebook] posted"));
		Assert.True(UI.shareMenuIsUp && UI.cm.preview.enabled);
		s.Run("press button-fb.png", "frames 2");
		Assert.True(s.Logged("[facebook] posted image"));
		Assert.False(UI.shareMenuIsUp || UI.cm.preview.enabled);
	}
}
