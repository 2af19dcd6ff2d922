// Stand-in for the AR SDK's AR camera component: while it is enabled the device camera is in use.

using UnityEngine;

public class QCARBehaviour : MonoBehaviour
{
	bool cameraOn;

	void OnEnable()
	{
		if (cameraOn)
			return;
		cameraOn = true;
		EngineHost.DeviceCameraUsers++;
	}

	void OnDisable()
	{
		if (!cameraOn)
			return;
		cameraOn = false;
		EngineHost.DeviceCameraUsers--;
	}
}
