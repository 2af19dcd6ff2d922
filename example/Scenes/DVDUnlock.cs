// The unlock scene: the AR camera, the unlock manager with its two toolkits and the face material,
// and the comic-page targets, each passing its name on to the manager.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void DVD_Unlock()
	{
		Camera cam = Cam("ARCamera");
		DVD_Unlock unlock = Add<DVD_Unlock>(Obj("UnlockManager"), "faceMaterial", new Material(),
			"ARCamera", cam.gameObject.AddComponent<QCARBehaviour>(), "topBar", Toolkit("topBar"), "popUps", Toolkit("popUps"));
		for (int i = 1; i <= 3; i++)
			Add<UnlockTrackableEventHandler>(Target("ComicPage" + i), "unlockManager", unlock);
	}
}
