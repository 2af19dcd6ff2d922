/*
 * Checks how SceneLoader.loadScene and streamScene handle downloadable scenes: a first request
 * shows a prompt, an answered prompt lets the scene stream, and a streamed scene is marked in a
 * per-version "SceneCache_" pref so later loads skip the network check. Boot registers an empty
 * builder for the streamed scene, so loading it runs no scene content.
 */
using UnityEngine;
using Xunit;

public class SceneLoaderTests
{
	/// <summary>
	/// Suffix of the pref keys set and read below; it must match the one the loader uses for these
	/// keys to line up.
	/// </summary>
	const string Version = "1.0";

	// The streamed scene's own content needs the MeetSpidey hub; these tests are about the loading.
	static Session Boot()
	{
		Session s = new Session();
		EngineHost.RegisterScene("MeetSpidey_Flyer", () => { });
		return s;
	}

	[Fact]
	public void DownloadableSceneGoesThroughThePromptUntilItIsAnswered()
	{
		using Session s = Boot();
		SceneLoader.loadScene("Practice");
		s.Run("frames 2");
		Assert.Equal("Web-slinger", EtceteraAndroid.ShownAlertTitle);
		Assert.Equal("Menu", EngineHost.LoadedLevel);

		// Once the prompt has been answered the scene is streamed directly.
		s.Run("alert As I Go");
		// Marks the prompt as answered, so the next load streams without an alert; from then
		// limits the alert count to lines logged after this point.
		PlayerPrefs.SetInt("PromptDownloadFromMenu_" + Version, 1);
		int from = s.Log.Count;
		SceneLoader.loadScene("MeetSpidey_Flyer");
		s.Run("frames 3");
		Assert.Equal(1, PlayerPrefs.GetInt("SceneCache_MeetSpidey_Flyer_" + Version));
		Assert.Equal("MeetSpidey_Flyer", EngineHost.LoadedLevel);
		Assert.Equal(0, s.Count("[alert]", from));
	}

	[Fact]
	public void CachedAndOrdinaryScenesLoadAtOnce()
	{
		using Session s = new Session();
		PlayerPrefs.SetInt("SceneCache_Practice_" + Version, 1);
		SceneLoader.loadScene("Practice");
		s.Run("frames 1");
		Assert.Equal("Practice", EngineHost.LoadedLevel);
		// A scene that is not downloadable, such as WhatsNext, loads at once without a prompt.
		SceneLoader.loadScene("WhatsNext");
		s.Run("frames 1");
		Assert.Equal("WhatsNext", EngineHost.LoadedLevel);
		Assert.False(s.Logged("[alert]"));
	}

	[Fact]
	public void StreamingNeedsTheInternetUnlessCachedAndLoadsAdditivelyWhenAsked()
	{
		using Session s = Boot();
		s.Run("net off");
		// With the network off and no cache entry, streaming fails with an alert and leaves the
		// menu loaded.
		SceneLoader.Instance.StartCoroutine(SceneLoader.Instance.streamScene("MeetSpidey_Flyer", true, true));
		s.Run("frames 3");
		Assert.Equal("Oops!", EtceteraAndroid.ShownAlertTitle);
		Assert.Equal(0, PlayerPrefs.GetInt("SceneCache_MeetSpidey_Flyer_" + Version));
		Assert.Equal("Menu", EngineHost.LoadedLevel);

		s.Run("net on");
		SceneLoader.Instance.StartCoroutine(SceneLoader.Instance.streamScene("MeetSpidey_Flyer", true, true));
		s.Run("frames 3");
		Assert.Equal(1, PlayerPrefs.GetInt("SceneCache_MeetSpidey_Flyer_" + Version));
		Assert.True(s.Logged("[scene] MeetSpidey_Flyer loaded (additive)"));
		// The additive load keeps the menu's Main Camera alongside the streamed scene.
		Assert.NotNull(GameObject.Find("Main Camera"));

		// Cached now: no internet needed.
		s.Run("net off");
		// With the last argument false the scene replaces the current one, so the menu's camera is
		// gone; the cache entry lets it load with the network off.
		SceneLoader.Instance.StartCoroutine(SceneLoader.Instance.streamScene("MeetSpidey_Flyer", true, false));
		s.Run("frames 2");
		Assert.Null(GameObject.Find("Main Camera"));
	}
}
