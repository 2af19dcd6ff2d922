// Webshooter practice: the camera aims two arms at a wall; each arm's shot clip shows its web strand,
// then hides it where the shot lands (HideWeb places the web prefab there).
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void Practice()
	{
		GameObject cam = Cam("Main Camera").gameObject;
		Box("Wall", null, 0, 0, 2000, 1000);
		GameObject web = Obj("Web");
		web.AddComponent<MeshRenderer>();
		EngineHost.Prefab(web);
		GameObject[] parents = new GameObject[2], arms = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			parents[i] = Obj("ArmParent" + i, null, i == 0 ? -200 : 200, -300, 300);
			arms[i] = Obj("Arm" + i, parents[i]);
			Anim(arms[i], Clip("idle", 2f, true), Clip("practice-projectile", 1f).Event(0.1f, "ShowWeb").Event(0.5f, "HideWeb"));
			Add<AnimationEvents>(arms[i], "meshList", new[] { Mesh("WebStrand" + i, arms[i], false).gameObject }, "webPrefab", web);
		}
		Add<Practice>(cam, "parent", parents, "arm", arms);
		Add<PracticeUI>(Obj("PracticeUI"), "game_toolkit", Toolkit("game_toolkit"), "bg", Toolkit("bg"));
	}
}
