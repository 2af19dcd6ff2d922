using UnityEngine;

/// <summary>
/// A helper class that allows users to focus the camera when tapping. Useful for QCAR camera handling!
/// </summary>
public class TapToFocus : MonoBehaviour
{
	public SpideyController spideyController;
	public BSTLFightController fightController;

    #region UNITY_MONOBEHAVIOUR_METHODS

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
		// A tap is taken as character input whenever a target is tracked, so focusing runs only
		// when nothing is tracked, or in the fight scene before the fight has started.
		if (spideyController.isFightScene && fightController.hasStarted && DVDTrackableEventHandler.trackableFound) {
			return;
		}

		if (!spideyController.isFightScene && DVDTrackableEventHandler.trackableFound)
			return;
		
		if (!spideyController.isFightScene && PizzaTrackableEventHandler.trackableFound)
			return;
		
        {
            // If there is a tap, try to focus the camera
			if(Input.GetMouseButtonUp(0))
			{
				// Tries focus modes from most to least preferred; result stops later attempts once
				// one mode is accepted.
				bool result = false;

				// First, try TRIGGERAUTO (single auto focus operation)
				if (CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO))
				{
					result = true;

					Debug.Log("(TapToFocus) Camera Mode: TRIGGERAUTO");
				} 
				else 
				{
					Debug.Log("(TapToFocus) Device doesn't support TRIGGERAUTO");
				}


				// If TRIGGERAUTO is not supported, try CONTINUOUSAUTO (continuous auto focus)
				// If both CONTINUOUSAUTO and TRIGGERAUTO are available, only TRIGGERAUTO is
				// activated, the mode is not set a second time
				if (!result && CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
				{
					result = true;

					Debug.Log("(TapToFocus) CONTINUOUSAUTO MODE");
				} 
				else 
				{
					Debug.Log("(TapToFocus) Device doesn't support CONTINUOUSAUTO");
				}

				// If CONTINUOUSAUTO is not supported, try MACRO
				if (!result && CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_MACRO))
				{
					result = true;

					Debug.Log("(TapToFocus) MACRO MODE");
				} 
				else 
				{
					// This message is also logged when an earlier mode already succeeded, because
					// the else branch runs whenever result was already true.
					Debug.Log("(TapToFocus) Device doesn't support MACRO");
				}

				// If neither TRIGGERAUTO, CONTINUOUSAUTO nor MACRO are supported, set NORMAL
				if (!result && CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL))
				{
					result = true;

					Debug.Log("(TapToFocus) NORMAL MODE");
				} 
				else 
				{
					Debug.Log("(TapToFocus) Device doesn't support NORMAL");
				}
			}
        }
    }
    #endregion // UNITY_MONOBEHAVIOUR_METHODS
}
