// Face capture: the main camera (destroyed by the controller) and the AR camera, which shows the device
// camera's picture, the video-feed and cropping planes, the UI toolkits under one UI object, the
// control-point sphere prefab on layer 14 and the red outline's line renderer (about 4 pixels wide).
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void DVD_PhotoShoot()
	{
		Camera main = Cam("Main Camera"), ar = Cam("ARCamera");
		ar.gameObject.AddComponent<QCARBehaviour>();
		Material shot = new Material();
		GameObject crop = Obj("CroppingPlane");
		crop.AddComponent<MeshRenderer>().sharedMaterial = shot;
		GameObject ui = Obj("UI");
		UIToolkit kit = Toolkit("uiToolkit"), topbar = Toolkit("topbar");
		foreach (UIToolkit k in new[] { kit, topbar })
		{
			k.transform.parent = ui.transform;
			k.gameObject.AddComponent<MeshRenderer>();
		}
		GameObject sphere = EngineHost.Prefab(Box("Sphere", null, 0, 0, 0, 0.2f, 14));
		LineRenderer line = Obj("Outline").AddComponent<LineRenderer>();
		line.sharedMaterial = new Material { color = Color.red };
		line.SetWidth(0.02f, 0.02f);
		GameObject go = Obj("PhotoShoot");
		Add<PhotoShootController>(go, "mainCamera", main, "arCamera", ar, "videoFeedPlane", Obj("VideoFeedPlane"), "cropingPlane", crop,
			"uiToolkit", kit, "topbar", topbar,
			"cameraHandler", Add<TakeFacePicture>(go, "videoFeedMaterial", new Material(), "screenShotTexture", shot, "UIObject", ui),
			"contrlPntHandler", Add<ControlPoint>(go, "controlPoint", sphere, "arCamera", ar, "faceMaterial", new Material(), "lineRenderer", line));
	}
}
