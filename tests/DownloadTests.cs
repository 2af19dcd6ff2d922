/*
 * Covers the web shooter download prompt on the menu. One helper answers the two alerts, and the
 * tests then check the SceneCache and prompt keys in PlayerPrefs and which level ends up loaded.
 * Caching every listed scene lets later taps skip the prompt.
 */
using UnityEngine;
using Xunit;

public class DownloadTests
{
	/// <summary>
	/// The scenes All Now must cache; each key is 'SceneCache_' plus the name plus '_1.0'.
	/// </summary>
	static readonly string[] Downloadable = { "Practice", "MeetSpidey_InStore", "MeetSpidey_Flyer", "MeetSpidey_TruckAndComic" };

	/// <summary>
	/// Taps the web shooter, takes Download Now in the Web-slinger alert, then gives the answer to
	/// the follow-up alert. menuAgain reloads Menu first, and the caller owns the returned Session.
	/// </summary>
	static Session AskForWebshooter(string answer, bool menuAgain = false)
	{
		Session s = new Session();
		if (menuAgain) SceneLoader.loadScene("Menu");
		s.Run("frames 2", "tap Button_WebShooter_Off_G", "alert Download Now");
		Assert.Equal("Web-slinger", EtceteraAndroid.ShownAlertTitle);
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		s.Run("alert " + answer, "wait 1");
		return s;
	}

	[Fact]
	public void AllNowCachesEveryListedSceneThenLoadsPractice()
	{
		using Session s = AskForWebshooter("All Now");
		foreach (string scene in Downloadable) Assert.Equal(1, PlayerPrefs.GetInt("SceneCache_" + scene + "_1.0"));
		Assert.Equal(1, PlayerPrefs.GetInt("PromptDownloadFromLaunch_1.0"));
		Assert.Equal(1, PlayerPrefs.GetInt("PromptDownloadFromMenu_1.0"));
		Assert.Equal("Practice", EngineHost.LoadedLevel);
		Assert.False(SceneLoader.Instance.bgMusic.isPlaying);

		SceneLoader.loadScene("Menu");
		int from = s.Log.Count;
		// With everything cached, a second tap goes straight to Practice and raises no alert.
		s.Run("frames 2", "tap Button_WebShooter_Off_G");
		Assert.Equal("Practice", EngineHost.LoadedLevel);
		Assert.Equal(0, s.Count("[alert]", from));
	}

	[Fact]
	public void AsIGoCachesOnlyTheAskedScene()
	{
		using Session s = AskForWebshooter("As I Go", true);
		Assert.Equal("Practice", EngineHost.LoadedLevel);
		Assert.Equal(1, s.Count("[scene] Practice loaded"));
		Assert.Equal(1, PlayerPrefs.GetInt("SceneCache_Practice_1.0"));
		Assert.Equal(0, PlayerPrefs.GetInt("SceneCache_MeetSpidey_Flyer_1.0"));
		Assert.False(PlayerPrefs.HasKey("PromptDownloadFromLaunch_1.0"));
	}

	[Fact]
	public void LaterOrNoInternetLoadsNothing()
	{
		using (Session s = new Session())
		{
			// Later loads nothing and sets no menu prompt key.
			s.Run("tap Button_WebShooter_Off_G", "alert Later", "wait 1");
			Assert.Equal("Menu", EngineHost.LoadedLevel);
			Assert.False(PlayerPrefs.HasKey("PromptDownloadFromMenu_1.0"));
		}
		using (Session s = new Session())
		{
			// With the network off before All Now, an 'Oops!' alert shows and Practice stays
			// uncached.
			s.Run("tap Button_WebShooter_Off_G", "alert Download Now", "net off", "alert All Now", "wait 1");
			Assert.Equal("Oops!", EtceteraAndroid.ShownAlertTitle);
			Assert.Equal("Menu", EngineHost.LoadedLevel);
			Assert.Equal(0, PlayerPrefs.GetInt("SceneCache_Practice_1.0"));
		}
	}
}
