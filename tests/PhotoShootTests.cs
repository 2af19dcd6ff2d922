/*
 * Drives the photo-shoot scene: press the camera button, drag the numbered control-point spheres
 * that outline the face, crop, then read back the face PNG that the crop writes under the
 * persistent data path. Drag builds a screen-space drag command from a sphere's current screen
 * point plus an offset. Face loads the saved image so the tests can check its size, centring and
 * transparent corners. EngineHost.CameraImage is set so every camera pixel has a known colour.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PhotoShootTests
{
	static ControlPoint Points { get { return Session.Find<ControlPoint>("PhotoShoot"); } }
	static Transform Sphere(int i) { return GameObject.Find(i.ToString()).transform; }
	static bool Disabled(string button) { return Session.Field<UIButton>(Session.Find<PhotoShootController>("PhotoShoot"), button).disabled; }

	static string Drag(int sphere, float dx, float dy)
	{
		Vector2 p = Driver.ScreenPointOf(sphere.ToString());
		// Invariant formatting writes decimal points as dots whatever the current culture, so the
		// command text has the same form on every machine.
		return FormattableString.Invariant($"drag {p.x} {p.y} {p.x + dx} {p.y + dy}");
	}

	static Texture2D Face()
	{
		// The 1x1 size is only a starting size; Unity's LoadImage resizes the texture to match the
		// PNG.
		Texture2D face = new Texture2D(1, 1);
		face.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/face.png"));
		return face;
	}

	[Fact]
	public void ShutterAndCropWriteASquareFaceOfTheFrameAndOpenTheComic()
	{
		using Session s = new Session("DVD_PhotoShoot");
		Color frame = new Color(0.2f, 0.6f, 0.4f, 1f);
		EngineHost.CameraImage = (x, y, w, h) => frame;
		s.Run("press button-camera.png", "wait 1").Run(Drag(8, 0, -50));
		// Screen height of the outline from sphere 8 up to sphere 2, measured after the chin drag;
		// the saved square must be at least this many pixels tall.
		float outline = Driver.ScreenPointOf("2").y - Driver.ScreenPointOf("8").y;
		int events = FlurryAndroid.Events.Count;
		// A second tap before the crop starts does not crop twice.
		s.Run("press button-crop.png", "press button-crop.png", "frames 5");

		Texture2D face = Face();
		Assert.Equal(face.width, face.height);
		Assert.True(face.height >= outline, "the square holds the outline from the top point to the chin");
		Assert.Equal(frame, face.GetPixel(face.width / 2, face.height / 2));
		// All four corners must be fully transparent, so whatever lies outside the outline is
		// masked out.
		foreach (int x in new[] { 0, face.width - 1 })
			foreach (int y in new[] { 0, face.height - 1 })
				Assert.Equal(0f, face.GetPixel(x, y).a);
		Assert.Equal(1, s.Count("Saving picture at"));
		// Only the events logged after the crop are compared, and they must come in exactly this
		// order.
		Assert.Equal(new[] { "event Page : First Comic Page Reached", "event Comic Pic Taken", "timed Comic dwell time" }, FlurryAndroid.Events.Skip(events));
		Assert.Equal(1, PlayerPrefs.GetInt("isTextureReady"));
		Assert.Equal("Comic", EngineHost.LoadedLevel);
	}

	[Fact]
	public void AWideOutlineIsCentredInTheSquare()
	{
		using Session s = new Session("DVD_PhotoShoot");
		s.Run("press button-camera.png", "wait 1").Run(Drag(5, -60, 0), Drag(11, 60, 0), "press button-crop.png", "frames 5");
		Texture2D face = Face();
		// Rows with some of the face: as many blank rows above as below, nothing wrapped to an edge.
		int[] rows = Enumerable.Range(0, face.height).Where(y => Enumerable.Range(0, face.width).Any(x => face.GetPixel(x, y).a > 0)).ToArray();
		Assert.Equal(face.width, face.height);
		// Blank rows above the face minus blank rows below; for example, face rows 10..89 in a
		// 100-row image give 10 - (99 - 89) = 0, which is within the two-row tolerance.
		Assert.InRange(rows[0] - (face.height - 1 - rows[rows.Length - 1]), -2, 2);
		// The face rows must be contiguous: one blank row between them would make the count
		// smaller than the span.
		Assert.Equal(rows.Length, rows[rows.Length - 1] - rows[0] + 1);
	}

	[Fact]
	public void DragsPastTheirLimitsAreDroppedAndRetakeResetsThePoints()
	{
		using Session s = new Session("DVD_PhotoShoot");
		Vector3[] start = Enumerable.Range(0, 12).Select(i => Sphere(i).position).ToArray();
		s.Run("press button-camera.png", "wait 1");
		Assert.True(Disabled("takePicture") && !Disabled("savePicture") && !Disabled("cancelButton"));

		// max_limit and distance_ear are private ControlPoint fields read by reflection; they
		// bound where the dragged points may end up.
		float limit = Session.Field<float>(Points, "max_limit"), ear = Session.Field<float>(Points, "distance_ear");
		Vector2 chin = Driver.ScreenPointOf("8");
		s.Run(Drag(8, 0, -50), Drag(2, 0, 150), Drag(0, -60, 0));
		// The 50-pixel chin drag is applied exactly, and the stored point list follows the sphere.
		Assert.Equal(chin.y - 50, Driver.ScreenPointOf("8").y, 1);
		Assert.Equal(Sphere(8).position, Session.Field<Vector3[]>(Points, "listPoint")[8]);
		// The 150-pixel drag on sphere 2 overshoots, so the sphere ends between half of max_limit
		// and max_limit away from where it started.
		Assert.InRange(Vector3.Distance(start[2], Sphere(2).position), limit / 2, limit);
		// Sphere 0, dragged 60 pixels left, moves left but stays at least distance_ear to the
		// right of sphere 1.
		Assert.InRange(Sphere(0).position.x, Sphere(1).position.x + ear, start[0].x - 0.001f);

		// Retake must return every sphere and the stored point list to their start positions and
		// re-enable only the take-picture button.
		s.Run("press button-retake.png");
		Assert.Equal(start, Enumerable.Range(0, 12).Select(i => Sphere(i).position));
		Assert.Equal(start, Session.Field<Vector3[]>(Points, "listPoint"));
		Assert.True(!Disabled("takePicture") && Disabled("savePicture") && Disabled("cancelButton"));
		// After a retake, the same chin drag works again from the reset positions.
		s.Run("wait 1", "press button-camera.png", "wait 1").Run(Drag(8, 0, -50));
		Assert.Equal(chin.y - 50, Driver.ScreenPointOf("8").y, 1);
	}

	[Fact]
	public void BackGoesToTheMenuAsAFreshEntryWithoutAFace()
	{
		using Session s = new Session("DVD_PhotoShoot");
		// The submenu flag is set first so the test can show that back clears it.
		Menu.isFromSubMenu = true;
		s.Run("press icon-back.png");
		Assert.Equal("Menu", EngineHost.LoadedLevel);
		Assert.False(Menu.isFromSubMenu);
	}
}
