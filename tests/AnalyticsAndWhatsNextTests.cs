/*
 * Exercises the What's Next screen and the analytics session lifecycle. Each test drives scripted
 * input through a Session, then checks the logged URL lines, the recorded Flurry events and the
 * loaded level.
 */
using UnityEngine;
using Xunit;

public class AnalyticsAndWhatsNextTests
{
	[Fact]
	public void WhatsNextLinksOpenWithTheirEventsAndHomeGoesToTheMenu()
	{
		using Session s = new Session("WhatsNext");
		s.Run("press whatsnext-prepurchase.png", "press menu-next-13-32-extra-link.png");
		Assert.True(s.Logged("[url] http://www.retailer.example/cp/The-Amazing-Spiderman/1097327"));
		Assert.True(s.Logged("[url] http://retailer.example/Spider-Man"));
		Assert.Contains("event PreorderClickThru", FlurryAndroid.Events);
		Assert.Contains("event JalvaviaClickThru", FlurryAndroid.Events);
		s.Run("press icon-home.png");
		Assert.Equal("Menu", EngineHost.LoadedLevel);

		// Loading WhatsNext directly and pressing escape checks the key path to Menu, apart from
		// the home icon.
		SceneLoader.loadScene("WhatsNext");
		s.Run("frames 2", "key escape");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
	}

	[Fact]
	public void SessionEndsOnPauseAndQuitAndStartsAgainOnResume()
	{
		using Session s = new Session();
		s.Run("pause", "resume", "quit");
		// The whole list is compared in order: pause and quit each log end, resume logs a new
		// start, and App Launched follows only the first start.
		Assert.Equal(new[] { "start YOUR_FLURRY_API_KEY", "event App Launched", "end", "start YOUR_FLURRY_API_KEY", "end" }, FlurryAndroid.Events);
	}
}
