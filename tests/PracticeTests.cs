/*
 * Drives the web-shooter practice scene, where taps on the Wall make the two arms fire in turn.
 * The tests follow three Practice statics: lastLook holds the aim points, lastShotPositionQ the
 * queued hit points, and cur whose turn it is. They also watch the arm animations and the spawned
 * "Web(Clone)" objects over simulated time. Off measures aim error as the distance between the arm
 * parent's forward vector and the unit direction to the point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PracticeTests
{
	static Practice P { get { return Session.Find<Practice>("Main Camera"); } }
	static List<GameObject> Webs() { return EngineHost.Objects().Where(o => o.name == "Web(Clone)").ToList(); }
	static bool Shooting(int i) { return P.arm[i].animation.IsPlaying("practice-projectile"); }
	// How far the arm's parent is from aiming at the point (0 = straight at it).
	static float Off(int i, Vector3 at) { Transform t = P.parent[i].transform; return Vector3.Distance(t.forward, (at - t.position).normalized); }

	[Fact]
	public void TwoTapsShootBothArmsInTurnAndEachWebFadesAwayThenBackLoadsTheMenu()
	{
		using Session s = new Session("Practice");
		Assert.False(SceneLoader.Instance.bgMusic.isPlaying);
		// The wall tap hits (0,0,1500) and the screen touch hits a second wall point, so both arms
		// fire before either shot ends and the turn comes back to arm 0.
		s.Run("tap Wall", "touch 300 600");
		Vector3 first = new Vector3(0, 0, 1500), second = Practice.lastLook[1];
		Assert.True(first == Practice.lastLook[0]);
		Assert.Equal(1500, second.z, 2);
		Assert.True(Shooting(0) && Shooting(1));
		Assert.True(Off(0, first) < 1e-3f && Off(1, second) < 1e-3f);
		Assert.Equal(new[] { first, second }, Practice.lastShotPositionQ.ToArray());
		Assert.Equal(0, Practice.cur);
		Assert.True(GameObject.Find("WebStrand0").renderer.enabled);

		// After 0.6 s a web is spawned at each queued point, which empties the queue and hides
		// both strands.
		s.Run("wait 0.6");
		List<GameObject> webs = Webs();
		Assert.Equal(2, webs.Count);
		Assert.True(webs[0].transform.position == first && webs[1].transform.position == second);
		Assert.Empty(Practice.lastShotPositionQ);
		Assert.False(GameObject.Find("WebStrand0").renderer.enabled || GameObject.Find("WebStrand1").renderer.enabled);
		s.Run("wait 1.5");
		Assert.True(webs[0].renderer.material.color.a < 0.5f);
		// After the further two-second wait both webs are destroyed.
		s.Run("wait 2");
		Assert.Empty(Webs());

		s.Run("press icon-back.png", "wait 0.3");
		// The first two analytics events come from booting, so they are skipped.
		Assert.Equal(new[] { "event Webshooter scene activated", "timed WebshooterPractice", "endtimed WebshooterPractice" }, FlurryAndroid.Events.Skip(2));
		Assert.Equal("Menu", EngineHost.LoadedLevel);
	}

	[Fact]
	public void TapsThatMissOrComeWhileTheArmShootsAreIgnoredAndEscapeLeaves()
	{
		using Session s = new Session("Practice");
		// A touch near the corner hits nothing, so no arm fires and the turn stays with arm 0.
		s.Run("touch 10 10");
		Assert.Equal(0, Practice.cur);
		Assert.Empty(Practice.lastShotPositionQ);
		Assert.False(Shooting(0) || Shooting(1));

		// Arm 0 is still shooting at the third tap: nothing fires and it stays arm 0's turn.
		s.Run("tap Wall", "tap Wall", "tap Wall");
		Assert.Equal(2, s.Count("Calling Practice-projectile"));
		Assert.Equal(2, Practice.lastShotPositionQ.Count);
		Assert.Equal(0, Practice.cur);
		s.Run("wait 4");
		Assert.Empty(Webs());
		// After four seconds arm 0 is idle again, so the next tap fires it and passes the turn to
		// arm 1.
		Assert.True(P.arm[0].animation.IsPlaying("idle"));
		s.Run("tap Wall");
		Assert.Equal(1, Practice.cur);

		s.Run("key escape", "wait 0.3");
		Assert.Equal("endtimed WebshooterPractice", FlurryAndroid.Events.Last());
		Assert.Equal("Menu", EngineHost.LoadedLevel);
	}

	[Fact]
	public void IdleArmsHoldStillUntilTheFirstTapThenEaseTowardTheDefaultAim()
	{
		using Session s = new Session("Practice");
		// start is arm 1's first aim point, and aim is the default aim it eases toward after the
		// first tap.
		Vector3 start = new Vector3(0, 200, 1500), aim = new Vector3(0, 300, 1500);
		s.Run("frames 10");
		Assert.True(Practice.lastLook[1] == start);
		Assert.True(P.parent[1].transform.forward == Vector3.forward);

		s.Run("tap Wall", "frames 5");
		// Five frames after the first tap arm 1's aim is between the two heights, and its parent
		// points straight at that midway point.
		Assert.InRange(Practice.lastLook[1].y, 201, 299);
		Assert.True(Off(1, Practice.lastLook[1]) < 1e-3f);
		Assert.True(Practice.lastLook[0] == new Vector3(0, 0, 1500));

		// Arm 0 is idle again once its shot has played: it eases back from the hit point too.
		s.Run("wait 4");
		// After four seconds arm 0's aim is within ten units of the default height.
		Assert.InRange(Practice.lastLook[0].y, 290, 300);
		Assert.True(Off(0, Practice.lastLook[0]) < 1e-3f);
	}
}
