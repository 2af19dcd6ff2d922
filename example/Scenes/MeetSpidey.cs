// The photo-with-Spidey hub and the three scenes it streams in: each scene's content sits under a
// "SceneParent" that the controller anchors at the start marker of the target found.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void MeetSpidey()
	{
		GameObject cam = Cam("ARCamera").gameObject;
		cam.AddComponent<QCARBehaviour>();
		GameObject ui = Obj("PhotoUI");
		Add<PhotoUI>(ui, "shutter", Audio(ui, "camera-shutter", 0.5f),
			"uiPhoto", Toolkit("uiPhoto"), "uiBackground", Toolkit("uiBackground"), "uiPhotoBottomMenu", Toolkit("uiPhotoBottomMenu"),
			"uiPhotoBottomMenuArrows", Toolkit("uiPhotoBottomMenuArrows"), "uiPhotoIntroPopup", Toolkit("uiPhotoIntroPopup"),
			"uiPhotoFlyerPopup", Toolkit("uiPhotoFlyerPopup"), "uiPhotoComicPopup", Toolkit("uiPhotoComicPopup"), "topBanner", Toolkit("topBanner"),
			"cm", Add<CameraManager>(ui, "preview", Mesh("PhotoPreview", cam, false)), "photoBooth", ui.AddComponent<PhotoBooth>());
	}

	/// <summary>A target with its handler and its start marker; the scene's root, whose renderers stay off until a target shows them.</summary>
	static GameObject SceneRoot(params string[] targetsAndStarts)
	{
		for (int i = 0; i < targetsAndStarts.Length; i += 2)
			Obj(targetsAndStarts[i + 1], Target(targetsAndStarts[i])).transform.parent.gameObject.AddComponent<TrackableEventHandler>();
		GameObject root = Obj("SceneParent");
		root.AddComponent<DisableRenderersOnEnable>();
		return root;
	}

	static void MeetSpidey_Flyer()
	{
		GameObject root = SceneRoot("flyer", "FlyerScene_Start"), model = Obj("FlyerSpidey", root);
		// The wall fades in during the second interactive clip; the tracker's show-all turns it on, the controller off.
		Anim(model, Clip("enter", 2), Clip("idle", 2), Clip("interact1", 1.5f), Clip("interact2", 3).Event(0.2f, "ShowWall").Event(2.5f, "HideWall"), Clip("interact3", 1.5f));
		MeshRenderer wall = Mesh("Wall", root, false), shadow = Mesh("WallShadow", root, false);
		Add<WallShowHideEvents>(model, "wallRenderer", wall, "wallShadowRenderer", shadow);
		Add<FlyerSceneController>(root, "trackerNames", new[] { "flyer" }, "entranceAnimationName", "enter", "idleAnimationName", "idle",
			"interactiveAnimations", new[] { "interact1", "interact2", "interact3" }, "flyerModel", model.transform,
			"touchCollider", Box("FlyerTouch", model, 0, 0, 0, 2).GetComponent<BoxCollider>(), "toHide", new Renderer[] { Mesh("FlyerPamphlets", root) },
			"wallRenderer", wall, "wallShadowRenderer", shadow, "entranceAudioClip", Sound("flyer-enter", 2),
			"interactiveAudioClips", new[] { Sound("flyer-line1"), Sound("flyer-line2"), Sound("flyer-line3") },
			"idleAudioClips", new[] { Sound("flyer-idle1"), Sound("flyer-idle2") });
	}

	static void MeetSpidey_TruckAndComic()
	{
		GameObject root = SceneRoot("comic", "ComicScene_Start", "truck", "TruckScene_Start"), fight = Obj("FightSpidey", root);
		Anim(fight, Clip("fight", 8));
		GameObject comicPlace = Obj("ComicPlacement", root, 0, -1, 0), truckPlace = Obj("TruckPlacement", root, 0, 0, 2);
		comicPlace.transform.localScale = Vector3.one * 2;
		truckPlace.transform.localScale = Vector3.one * 0.5f;
		Add<FightSceneController>(root, "trackerNames", new[] { "comic", "truck" }, "fightSceneAnimationName", "fight", "fightSceneModel", fight.transform,
			"buildingModel", Mesh("Building", root).transform, "truckScenePositionAndScale", truckPlace, "comicScenePositionAndScale", comicPlace,
			"fightAudio", Audio(root, "fight-sound", 8), "mask", Mesh("Mask", root).gameObject);
	}

	static void MeetSpidey_InStore()
	{
		GameObject root = SceneRoot("InStore_upside", "SpideyHanging_Start", "InStore_upside_alt", "SpideyHanging_Start_alt",
			"InStore_pole", "SpideyFlagpole_Start", "InStore_pole_alt", "SpideyFlagpole_Start_alt");
		// The web the shot plays: the controller puts it in front of the camera, the shot's events fire and fade it.
		GameObject web = Obj("FireflyWeb", root);
		Anim(web, Clip("web", 1));
		MeshRenderer webRenderer = web.AddComponent<MeshRenderer>();
		string[] kind = { "Hanging", "Flagpole" };
		Transform[] model = new Transform[2], rotate = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			rotate[i] = Obj(kind[i] + "Rotate", Obj(kind[i] + "SceneParent", root)).transform;
			model[i] = Box("Spidey" + kind[i], rotate[i].gameObject, 0, 0, 0, 2).transform;
			Anim(model[i].gameObject, Clip("enter", 2), Clip("idle", 2), Clip("lean", 0.5f), Clip("exit", 2),
				Clip(kind[i] + "Shoot", 1.5f).Event(0.3f, "FireWeb").Event(0.3f, "PlayWebAudio").Event(0.8f, "FadeOutWeb"));
			Add<SpideyShootingAnimationEvents>(model[i].gameObject, "webAnimation", web.transform, "webAudio", Sound("web-shot"), "webRenderer", webRenderer, "rigs", new GameObject[0]);
		}
		Add<InStoreSceneController>(root, "trackerNames", new[] { "InStore_upside", "InStore_upside_alt", "InStore_pole", "InStore_pole_alt" },
			"hangingSpideyModel", model[0], "flagpoleSpideyModel", model[1], "hangingSpideyRotate", rotate[0], "flagpoleSpideyRotate", rotate[1],
			"spideyHangingCollider", model[0].collider, "spideyFlagpoleCollider", model[1].collider, "webModel", web.transform,
			"entranceAnimationName", "enter", "idleAnimationName", "idle", "hangingWebAnimationName", "HangingShoot", "flagpoleWebAnimationName", "FlagpoleShoot",
			"flagpoleShiftAnimation", "lean", "exitAnimationName", "exit", "idleAudioClips", new[] { Sound("instore-idle1"), Sound("instore-idle2") },
			"hangingEnterAudioClip", Sound("hanging-enter"), "hangingExitAudioClip", Sound("hanging-exit"),
			"flagpoleEnterAudioClip", Sound("flagpole-enter"), "flagpoleExitAudioClip", Sound("flagpole-exit"));
	}
}
