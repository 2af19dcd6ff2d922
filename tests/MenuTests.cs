/*
 * Drives the main menu through a fresh Session per test, sending driver commands such as taps,
 * button presses, key events and waits, then checking the loaded level, popup visibility and
 * logged side effects. The Menu and Hidden helpers look up the Menu component on "Main Camera"
 * each time they are called and read its private fields by reflection, so they still work after a
 * scene reload.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static Menu Menu { get { return Session.Find<Menu>("Main Camera"); } }
	/// <summary>
	/// True when the named UIElement field of the menu is hidden; Session.Field finds the field by
	/// name in the class or any base class.
	/// </summary>
	static bool Hidden(string field) { return Session.Field<UIElement>(Menu, field).hidden; }

	[Fact]
	public void LaunchStartsTheSessionAndMusicAndLoadsTheMenu()
	{
		using Session s = new Session();
		// Booting alone, before any input, must record the analytics start and then the launch
		// event, in this order.
		Assert.Equal(new[] { "start YOUR_FLURRY_API_KEY", "event App Launched" }, FlurryAndroid.Events);
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		Assert.True(SceneLoader.Instance.bgMusic.isPlaying);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.False(SceneLoader.Instance.drawLoading);
	}

	[Theory]
	[InlineData("BUtton_SpideyToLife_Off_G", "Bring_spidey_to_life")]
	[InlineData("Button_ID_Tag_off", "DVD_PhotoShoot")]
	[InlineData("Button_StarInComic_Game_Off_G", "DVD_PhotoShoot")]
	public void ThreeDButtonsLoadTheirScenes(string button, string scene)
	{
		using Session s = new Session();
		s.Run("tap " + button);
		Assert.Equal(scene, EngineHost.LoadedLevel);
	}

	[Fact]
	public void PopupsOpenCloseAndActAndHighlightsGoOff()
	{
		using Session s = new Session();
		s.Run("tap MoreAppsCollider");
		Assert.False(Hidden("apps"));
		Assert.False(Session.Field<MeshRenderer>(Menu, "more_apps_button").enabled);
		s.Run("press popup-moreapps-gameloft.png", "press button-2x.png");
		Assert.True(s.Logged("[url] https://play.google.com/store/apps/developer?id=Gameloft"));
		Assert.True(Hidden("apps"));

		s.Run("press icon-gear.png");
		Assert.False(Hidden("frame"));
		// A 3D button tapped while the settings frame is open must not load its scene, so the
		// level stays on the menu.
		s.Run("tap BUtton_SpideyToLife_Off_G", "press popup-settings-fb.png", "press popup-settings-support.png");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		Assert.True(FacebookAndroid.isSessionValid());
		s.Run("press settings-twitter.png");
		Assert.True(s.Logged("[twitter] login requested"));
		// The settings login button must request a login exactly once.
		Assert.Equal(1, s.Count("[facebook] login requested"));
		Assert.True(s.Logged("[email] to support@webslinger.example, subject Web-slinger Support"));
		s.Run("press button-2x.png");
		Assert.True(Hidden("frame"));

		s.Run("press banner-ad-app.png");
		Assert.True(s.Logged("[url] http://www.arcomic.example/ar"));
		s.Run("key escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ComicAndSubmenuOpenOnlyWithAFace()
	{
		using Session s = new Session();
		s.Run("tap Button_ReadComic_off_G");
		Assert.Equal("Menu", EngineHost.LoadedLevel);

		// Without the texture-ready pref the comic button does nothing; with it set but no face
		// file yet, the button sends the player to the photo shoot.
		PlayerPrefs.SetInt("isTextureReady", 1);
		s.Run("tap Button_ReadComic_off_G");
		Assert.Equal("DVD_PhotoShoot", EngineHost.LoadedLevel);

		SceneLoader.loadScene("Menu");
		// A saved face image, picked up within the two frames run next, makes the star-in-comic
		// button open the 3D submenu instead of loading a scene.
		File.WriteAllBytes(Application.persistentDataPath + "/face.png", new Texture2D(4, 4).EncodeToPNG());
		s.Run("frames 2", "tap Button_StarInComic_Game_Off_G");
		Assert.True(Menu.menu3d.animation.IsPlaying("idle0"));
		Assert.False(Hidden("backButton"));
		s.Run("press icon-back.png");
		Assert.True(Hidden("backButton"));
		// Leaving the submenu through back must clear the static submenu flag as well as hiding
		// the button.
		Assert.False(global::Menu.isFromSubMenu);

		// With both the pref and the face file present, the comic button now loads the comic
		// itself.
		s.Run("wait 1", "tap Button_ReadComic_off_G");
		Assert.Equal("Comic", EngineHost.LoadedLevel);
	}
}
