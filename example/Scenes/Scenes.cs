// The scenes the engine would load, by name: each builder makes just the objects, colliders, clips and
// field values its scripts use. Art and models are missing: renderers and clips stand in for them.
using System.IO;
using System.Reflection;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>Registers each scene by name; a scene's builder is the method of the same name.</summary>
	public static void Register()
	{
		foreach (string name in new[] { "Boot", "Menu", "Practice", "Bring_spidey_to_life", "DVD_PhotoShoot", "Comic", "DVD_Unlock",
			"WhatsNext", "MeetSpidey", "MeetSpidey_Flyer", "MeetSpidey_TruckAndComic", "MeetSpidey_InStore" })
		{
			MethodInfo build = typeof(Scenes).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic);
			EngineHost.RegisterScene(name, build == null ? () => { } : () => build.Invoke(null, null));
		}
	}

	/// <summary>The first scene: initialisation, analytics and the scene loader with the menu music.</summary>
	static void Boot()
	{
		GameObject init = Obj("Initialization");
		init.AddComponent<Initialization>();
		Obj("MetricsController", init).AddComponent<FlurryMetricsController>();
		GameObject loader = Obj("SceneLoader", init);
		AudioSource music = Audio(loader, "menu-music", 180);
		music.loop = true;
		Add<SceneLoader>(loader, "bgMusic", music,
			"contentURL", new System.Uri(Path.Combine(System.AppContext.BaseDirectory, "content") + "/").AbsoluteUri,
			"portraitSplash", new Texture2D(1, 1), "landscapeSplash", new Texture2D(1, 1), "downloadSplash", new Texture2D(1, 1));
	}

	static void Menu()
	{
		GameObject cam = Cam("Main Camera").gameObject;
		GameObject menu3d = Obj("menu3d");
		Anim(menu3d, Clip("idle0", 1f));
		// The 3D buttons: each off mesh has the collider the menu raycasts against.
		string[] buttons = { "Button_MoreApps_Off_G", "MoreAppsCollider", "BUtton_SpideyToLife_Off_G", "Button_WebShooter_Off_G",
			"Button_ID_Tag_off", "Button_ReadComic_off_G", "Button_RevealMorePages_off_G", "Button_StarInComic_Game_Off_G" };
		GameObject[] off = new GameObject[buttons.Length];
		for (int i = 0; i < buttons.Length; i++)
			off[i] = Box(buttons[i], menu3d, i % 2 == 0 ? -2 : 2, 4 - 2.5f * (i / 2), 10, 1.5f);
		Add<Menu>(cam,
			"swooshIn", Audio(cam, "swoosh-in"), "swooshOut", Audio(cam, "swoosh-out"),
			"topbar", Toolkit("topbar"), "blankPopups", Toolkit("blankPopups"), "moreApps", Toolkit("moreApps"), "moreAppsBG", Toolkit("moreAppsBG"),
			"menu3d", menu3d.transform,
			"more_apps_button", Mesh("Button_MoreApps_On", menu3d, false),
			"web_shooter_button", Mesh("Button_WebShooter_On", menu3d, false),
			"bring_spidey_to_life_button", Mesh("Button_SpideyToLife_On", menu3d, false),
			"read_comic_button", Mesh("Button_ReadComic_On", menu3d, false),
			"reveal_more_pages_button", Mesh("Button_RevealMorePages_On", menu3d, false),
			"reveal_more_pages_button_off", off[6].GetComponent<MeshRenderer>(),
			"comicButtonOn", Mesh("Button_StarInComic_On", menu3d, false),
			"comicFaceCapture", Mesh("Button_ID_Tag_On", menu3d, false),
			"moreAppsCollider", off[1].GetComponent<BoxCollider>(),
			"faceMaterial", new Material());
	}
}
