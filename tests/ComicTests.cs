/*
 * Covers the comic reader: paging, panel zoom, the trigger locks on pages, the reveal-more popup,
 * sharing and saving screenshots, and the instant replay capture. Session.WithTriggers starts the
 * scene with three unlock flags that decide which pages can be reached. Tests read the reader
 * camera's non-public page, panel and field-of-view state after each command, and check the files
 * written under the cache and data paths.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ComicTests
{
	static CameraController Reader { get { return Session.Find<CameraController>("Comic Camera"); } }
	static int Page { get { return Session.Field<int>(Reader, "current_page"); } }
	static int Panel { get { return Session.Field<int>(Reader, "current_panel"); } }
	static float Fov { get { return Reader.camera.fieldOfView; } }
	static InstantReplay Replay { get { return Session.Find<InstantReplay>("InstantReplay"); } }
	/// <summary>
	/// The shared screenshot file every share in these tests reads or sends.
	/// </summary>
	static string Shot { get { return Application.temporaryCachePath + "/screenshot.png"; } }

	// Only the colliders of the page showing are active.
	static void OnlyPanelsOf(int page)
	{
		// Looks up panel 1 of pages 1 to 4 and expects exactly the one on the given page to be
		// found.
		for (int p = 1; p <= 4; p++)
			Assert.Equal(p == page, GameObject.Find("Page-" + p + "-Panel-1") != null);
	}

	[Fact]
	public void ReaderTurnsPagesZoomsPanelsAndGoesBackToTheMenu()
	{
		using Session s = new Session("Comic");
		Assert.Equal(1, Page);
		Assert.Equal(65, Fov);
		// A left swipe turns to page 2. Tapping panel 1 zooms to FOV 27, a left swipe steps to
		// panel 2 at 18, and a touch at 10,500 zooms back out to 65.
		s.Run("swipe left", "wait 1", "tap Page-2-Panel-1", "wait 1.1");
		Assert.True(Reader.is_zoomed);
		Assert.Equal(27, Fov);
		s.Run("swipe left", "wait 1.1");
		Assert.Equal(2, Panel);
		Assert.Equal(18, Fov);
		s.Run("touch 10 500", "wait 1.1");
		Assert.False(Reader.is_zoomed);
		Assert.Equal(65, Fov);
		// The right arrow turns from page 2 to 3 and swaps the active colliders to page 3.
		s.Run("press comic-arrowright.png");
		Assert.Equal(3, Page);
		OnlyPanelsOf(3);
		s.Run("press icon-back.png", "frames 1");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		Assert.Contains("endtimed Comic dwell time", FlurryAndroid.Events);
	}

	/// <summary>
	/// Row one traced: with all three flags set, left swipes from page 1 visit 2, 3, 4, 1 and right
	/// swipes then go 4, 3, 2, 1. With no flags set, the only page reached either way is 2.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 1, "2341", "4321")]
	[InlineData(1, 1, 0, "342", "432")]
	[InlineData(1, 0, 0, "32", "32")]
	[InlineData(0, 0, 0, "2", "2")]
	public void PagesTurnInOrderWithTheLocksApplied(int first, int second, int third, string forward, string back)
	{
		using Session s = Session.WithTriggers("Comic", first, second, third);
		// A clear third flag leaves the reveal-more popup open, and it blocks paging, so it is
		// closed first.
		if (third == 0) s.Run("press button-close.png");
		foreach (var (swipe, pages) in new[] { ("left", forward), ("right", back) })
			foreach (char page in pages)
			{
				s.Run("swipe " + swipe, "wait 1");
				// page - '0' turns the digit character into its page number.
				Assert.Equal(page - '0', Page);
				OnlyPanelsOf(Page);
			}
	}

	[Fact]
	public void ZoomedSwipesStepPanelsAndTurnThePagePastEitherEnd()
	{
		using Session s = Session.WithTriggers("Comic", 1, 1, 1);
		// A right swipe on the first panel of page 2 leaves zoom and turns back to page 1.
		s.Run("swipe left", "wait 1", "tap Page-2-Panel-1", "wait 1.1", "swipe right", "wait 1.1");
		Assert.Equal(1, Page);
		Assert.False(Reader.is_zoomed);
		Assert.Equal(65, Fov);

		// Panel 4 is the last on page 2, so a left swipe from it turns to page 3 unzoomed.
		s.Run("swipe left", "wait 1", "tap Page-2-Panel-4", "wait 1.1");
		Assert.Equal(25, Fov);
		s.Run("swipe left", "wait 1.1");
		Assert.Equal(3, Page);
		Assert.False(Reader.is_zoomed);
		Assert.Equal(65, Fov);

		// Each panel has its FOV, whether zoomed onto or stepped onto from either side.
		s.Run("tap Page-3-Panel-3", "wait 1.1");
		Assert.Equal(24, Fov);
		s.Run("press comic-arrowleft.png", "wait 1.1");
		Assert.Equal(2, Panel);
		Assert.Equal(22, Fov);
		s.Run("swipe left", "wait 1.1", "swipe left", "wait 1.1");
		Assert.Equal(4, Panel);
		Assert.Equal(23, Fov);
		s.Run("touch 10 500", "wait 1.1");
		// Zooming out sets current_panel to -1.
		Assert.Equal(-1, Panel);
		Assert.Equal(65, Fov);

		// Panel 6 is the last on page 4; stepping past it wraps round to page 1.
		s.Run("swipe left", "wait 1", "tap Page-4-Panel-6", "wait 1.1");
		Assert.Equal(22, Fov);
		s.Run("swipe left", "wait 1.1");
		Assert.Equal(1, Page);
		OnlyPanelsOf(1);
	}

	[Fact]
	public void RevealMorePopupBlocksPagingUntilClosedAndItsBodyOpensTheUnlock()
	{
		using Session s = Session.WithTriggers("Comic", 1, 1, 0);
		// While the popup is up, paging stays on page 2 and a panel tap does not zoom. Once it is
		// closed, a left swipe reaches page 3.
		s.Run("swipe left", "press comic-arrowright.png", "tap Page-2-Panel-1");
		Assert.Equal(2, Page);
		Assert.False(Reader.is_zoomed);
		s.Run("press button-close.png", "swipe left");
		Assert.Equal(3, Page);

		// Reloading Comic brings the popup back. Its body opens DVD_Unlock and ends the Comic
		// dwell timer.
		SceneLoader.loadScene("Comic");
		s.Run("frames 2", "press popup-comic-revealmore.png", "frames 1");
		Assert.Equal("DVD_Unlock", EngineHost.LoadedLevel);
		Assert.Contains("endtimed Comic dwell time", FlurryAndroid.Events);
	}

	[Fact]
	public void SharesWriteTheScreenshotAndHandItOn()
	{
		using Session s = new Session("Comic");
		UISprite bar = Session.Field<UISprite>(Reader, "SpriteBar");
		// The next button slides SpriteBar to slidedPosition within 0.3 s, and a second press
		// returns it to originalPosition.
		s.Run("press button-next.png", "wait 0.3");
		Assert.Equal(Session.Field<Vector3>(Reader, "slidedPosition"), bar.position);

		// Each Twitter press is followed by two frames: the first asks for login and the second
		// posts. The byte count is read from the written file, so the post and the file must
		// match.
		s.Run("press icon-twitter.png", "frames 2", "press icon-twitter.png", "frames 2");
		Assert.True(s.Logged("[twitter] login requested"));
		Assert.True(s.Logged("[twitter] posted \"Web-slinger\" with image (" + new FileInfo(Shot).Length + " bytes)"));
		Texture2D shot = new Texture2D(1, 1);
		shot.LoadImage(File.ReadAllBytes(Shot));
		// The screenshot is exactly the screen's size.
		Assert.Equal(new[] { Screen.width, Screen.height }, new[] { shot.width, shot.height });

		s.Run("press icon-fb.png", "frames 2", "press icon-fb.png", "frames 2");
		// Two Facebook presses give a single post.
		Assert.Equal(1, s.Count("[facebook] posted image"));
		s.Run("press icon-mail.png", "frames 2");
		Assert.True(s.Logged("[email] to , subject Web-slinger, attachment " + Shot));
		// Saving the current page copies screenshot.png into the gallery under the session data
		// path and hides the save popup.
		s.Run("press icon-save.png", "press button-currentpage.png", "frames 2");
		Assert.True(File.Exists(Path.Combine(s.Data, "gallery", "screenshot.png")));
		Assert.True(Session.Field<UISprite>(Reader, "savePopup").hidden);

		s.Run("press button-next.png", "wait 0.3");
		Assert.Equal(Session.Field<Vector3>(Reader, "originalPosition"), bar.position);
	}

	[Fact]
	public void AShareChosenWhileAnotherIsPendingKeepsTheFirstChoice()
	{
		using Session s = new Session("Comic");
		s.Run("press button-next.png", "wait 0.3");
		// Both touches are queued for the same frame, mail first, so only the email goes out and
		// Facebook is dropped.
		UIToolkit.FindTouchPoint("icon-mail.png", out Vector2 mail);
		UIToolkit.FindTouchPoint("icon-fb.png", out Vector2 fb);
		Input.QueueTouch(mail, mail, 0);
		Input.QueueTouch(fb, fb, 0);
		s.Run("frames 8");
		Assert.Equal(1, s.Count("[email]"));
		Assert.False(s.Logged("[facebook]"));
	}

	[Theory]
	[InlineData(1, 1, 1, 4)]
	[InlineData(1, 0, 0, 2)]
	[InlineData(0, 0, 0, 1)]
	public void AllPagesStitchTheUnlockedPagesSideBySide(int first, int second, int third, int pages)
	{
		using Session s = Session.WithTriggers("Comic", first, second, third);
		if (third == 0) s.Run("press button-close.png");
		s.Run("swipe left", "wait 1", "press button-next.png", "wait 0.3", "press icon-save.png", "press button-allpages.png", "wait 6");
		// One screenshot per reachable page: 4, 2 or 1 for the three rows.
		Assert.Equal(pages, s.Count("Getting screenshot of page"));
		string[] gallery = Directory.GetFiles(Path.Combine(s.Data, "gallery"));
		Assert.Single(gallery);
		Texture2D strip = new Texture2D(1, 1);
		strip.LoadImage(File.ReadAllBytes(gallery[0]));
		// The pages sit side by side, so the strip is pages times Screen.width wide; 4 pages on a
		// 768-wide screen give 3072.
		Assert.Equal(new[] { pages * Screen.width, Screen.height }, new[] { strip.width, strip.height });
		Assert.False(Reader.is_zoomed);
		// Afterwards the reader is unzoomed on page 1 when the third flag is set, otherwise on
		// page 2.
		Assert.Equal(third == 1 ? 1 : 2, Page);
		OnlyPanelsOf(Page);
	}

	[Fact]
	public void CaptureRecordsTenFramesAndReplayShowsEachForATenthOfASecond()
	{
		using Session s = new Session("Comic");
		// gui Capture turns capture on and adds a ReplayCamera. gui Replay then stops capture,
		// clears the camera's target texture and removes ReplayCamera without playback.
		s.Run("gui Capture", "frames 7");
		Assert.True(InstantReplay.m_Capturing);
		Assert.True(GameObject.Find("ReplayCamera") != null);
		s.Run("gui Replay", "frames 2");
		Assert.False(Session.Field<bool>(Replay, "m_PlayingBack"));
		Assert.False(InstantReplay.m_Capturing);
		Assert.Null(Reader.camera.targetTexture);
		Assert.True(GameObject.Find("ReplayCamera") == null);

		RenderTexture[] frames = Session.Field<RenderTexture[]>(Replay, "m_RenderTextureArray");
		Material plane = Replay.m_RenderPlane.renderer.material;
		// Pixels on frames[9] show that all ten render textures were filled.
		Assert.NotNull(Session.Field<Color[]>(frames[9], "pixels"));
		s.Run("gui Replay", "gui Capture");
		Assert.False(InstantReplay.m_Capturing);
		// Three frames of 1/30 s each; frame 0 already showed twice during the two commands.
		string shown = "";
		for (int i = 0; i < 30; i++, s.Run("frames 1"))
			shown += System.Array.IndexOf(frames, plane.mainTexture);
		// One digit per frame: the index of the texture on the render plane.
		Assert.Equal("011122233344455566677788899999", shown);
		Assert.False(Session.Field<bool>(Replay, "m_PlayingBack"));
		Assert.True(GameObject.Find("ReplayCamera") == null);

		// A share raises the capture flag again: a new capture of ten frames.
		s.Run("press button-next.png", "wait 0.3", "press icon-mail.png", "frames 12");
		Assert.False(InstantReplay.m_Capturing);
	}
}
