// Stand-in for the AR SDK's camera device: the one device camera, whose focus mode can be set when
// the device supports it. The host sets which modes the device supports (all by default).

using System.Collections.Generic;
using UnityEngine;

public class CameraDevice
{
	public enum FocusMode
	{
		FOCUS_MODE_NORMAL,
		FOCUS_MODE_TRIGGERAUTO,
		FOCUS_MODE_CONTINUOUSAUTO,
		FOCUS_MODE_INFINITY,
		FOCUS_MODE_MACRO
	}

	static HashSet<FocusMode> supportedFocusModes;

	// Host-set: the focus modes this device supports (all of them until the host changes the set).
	public static HashSet<FocusMode> SupportedFocusModes
	{
		get
		{
			if (supportedFocusModes == null)
				supportedFocusModes = new HashSet<FocusMode>((FocusMode[])System.Enum.GetValues(typeof(FocusMode)));
			return supportedFocusModes;
		}
		set { supportedFocusModes = value; }
	}

	static CameraDevice instance;

	public static CameraDevice Instance
	{
		get
		{
			if (instance == null)
				instance = new CameraDevice();
			return instance;
		}
	}

	public bool SetFocusMode(FocusMode mode)
	{
		if (!SupportedFocusModes.Contains(mode))
			return false;
		EngineHost.Log("[camera] focus mode " + mode);
		return true;
	}
}
