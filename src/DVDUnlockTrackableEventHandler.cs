/*
 * Watches an unlock target. On found, it unlocks the spider experience if not yet unlocked and
 * enables every DVD image target with its handler. On lost, it clears its static flag one frame
 * later when the object is active, so a quick lost-then-found keeps the flag true.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class DVDUnlockTrackableEventHandler : MonoBehaviour,
                                              ITrackableEventHandler
{
	/// <summary>
	/// This flag is separate from DVDTrackableEventHandler.trackableFound.
	/// </summary>
	public static bool trackableFound = false;
	
	public SpideyController spideyController;
	
	public GameObject[] dvdImageTargets;
 
    #region PRIVATE_MEMBER_VARIABLES
 
    private TrackableBehaviour mTrackableBehaviour;
	
	public static string trackableName = string.Empty;
 
    #endregion // PRIVATE_MEMBER_VARIABLES    
 
 
 
    #region UNTIY_MONOBEHAVIOUR_METHODS
    
    protected void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
		
		switch (mTrackableBehaviour.CurrentStatus) {
		case TrackableBehaviour.Status.TRACKED:
			OnTrackingFound();
			break;
		default:
			// A non-TRACKED status at start clears the flag immediately, without the one-frame
			// delay.
			FinishLosingTracking();
			break;
		}
    }    
    
    #endregion // UNTIY_MONOBEHAVIOUR_METHODS
    
    
    
    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        bool previousTrackableFound =
            (previousStatus == TrackableBehaviour.Status.DETECTED ||
            previousStatus == TrackableBehaviour.Status.TRACKED);

        bool currentTrackableFound =
            (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED);

		if (!previousTrackableFound && currentTrackableFound) {
			OnTrackingFound();
		} else if (previousTrackableFound && !currentTrackableFound) {
			OnTrackingLost();
		}
    }
    
    #endregion // PUBLIC_METHODS
	
	#region PROTECTED_METHODS

    protected virtual void OnTrackingFound()
    {
		// Cancels a pending LosingTracking started by name, so a find within its one-frame window
		// keeps the flag true.
		StopCoroutine("LosingTracking");
		trackableFound = true;
        
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		
		trackableName = mTrackableBehaviour.TrackableName;
		
		if (!spideyController.isUnlocked) {
			spideyController.UnlockExperience();
			Debug.Log("DVD UNLOCKED!");
		}
		
		foreach (GameObject t in dvdImageTargets) {
			t.GetComponent<ImageTargetBehaviour>().enabled = true;
			t.GetComponent<DVDTrackableEventHandler>().enabled = true;
		}
    }    
    
    
    protected virtual void OnTrackingLost()
    {
		// A coroutine cannot run on an inactive object, so the flag is then cleared at once.
		if (gameObject.active) {
			StartCoroutine("LosingTracking");
		} else {
			FinishLosingTracking();
		}
    }
	
	/// <summary>
	/// Waits exactly one frame before clearing the flag.
	/// </summary>
	protected virtual IEnumerator LosingTracking () {
//		Sometimes triggers before Pizza, give a short time window before assuming the card is lost.
		yield return null;
		FinishLosingTracking();
	}
	
	protected virtual void FinishLosingTracking () {
		trackableFound = false;
        
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }
	
	protected virtual void OnDestroy()
    {
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }
    }
    
    #endregion // PROTECTED_METHODS
}
