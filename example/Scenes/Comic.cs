// The comic reader: the comic camera under its rig (the panel zoom clips), the comic (page turns, one
// collider per panel on a page 6 wide and 7 high in front of the camera), the UI object holding both
// toolkits, and the instant replay's orthographic camera with its render plane (off until used).
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void Comic()
	{
		GameObject rig = Obj("CameraRig");
		Camera cam = Cam("Comic Camera");
		cam.transform.parent = rig.transform;
		List<string> zooms = new List<string>();
		foreach ((int page, int panels) in new[] { (2, 4), (3, 4), (4, 6) })
			for (int p = 1; p <= panels; p++)
			{
				zooms.Add("p" + page + "p" + p + "z");
				if (p < panels) zooms.Add("p" + page + "p" + p + "n");
			}
		Anim(rig, 1f, zooms.ToArray());

		GameObject comic = Obj("Comic", null, 0, 0, 10);
		Anim(comic, 1f, "Page-1-page-turn", "Page-2-page-turn", "Page-3-page-turn", "All-flip-back", "All-flip-back-locked");
		GameObject[] Panels(int page, int n)
		{
			GameObject[] list = new GameObject[n];
			for (int i = 0; i < n; i++)
				list[i] = Box("Page-" + page + "-Panel-" + (i + 1), comic, n == 1 ? 0 : i % 2 * 3 - 1.5f,
					n == 1 ? 0 : (n / 2 - 1 - i / 2 * 2) * 7f / n, 0, n == 1 ? 6 : 2);
			return list;
		}
		SkinnedMeshRenderer Page(int i) { return Obj("Page" + i, comic).AddComponent<SkinnedMeshRenderer>(); }

		GameObject ui = Obj("UIObject");
		Add<CameraController>(cam.gameObject, "camera_game_object", rig, "comic_game_object", comic,
			"page_1_collider", Panels(1, 1)[0], "page_2_colliders", Panels(2, 4), "page_3_colliders", Panels(3, 4), "page_4_colliders", Panels(4, 6),
			"page_forward", Sound("page-forward"), "page_back", Sound("page-back"), "zoom_in", Sound("zoom-in"), "panel_advance", Sound("panel-advance"),
			"source", Audio(cam.gameObject),
			"topbar", Mesh("topbar", ui).gameObject.AddComponent<UIToolkit>(), "social", Mesh("social", ui).gameObject.AddComponent<UIToolkit>(),
			"UIObject", ui, "page1", Page(1), "page2", Page(2), "page3", Page(3), "page4", Page(4));

		Camera ortho = Cam("ReplayCamera", 0, 0, 0, "Untagged");
		ortho.orthographic = true;
		Add<InstantReplay>(Obj("InstantReplay"), "m_ARCamera", cam, "m_OrthoCamera", ortho, "m_RenderPlane", Mesh("RenderPlane", ortho.gameObject).gameObject);
		ortho.gameObject.SetActiveRecursively(false);
	}
}
