/*
 * Responds to one DVD image target gaining or losing tracking. A static flag shared by every
 * instance lets only the first found target take the spider AR object. On found, it disables the
 * other DVD targets and moves the object onto this target. It then either plays the solo entrance
 * with a metrics event chosen by target name, or starts the fight entrance in fight mode. On lost,
 * it hides the object's renderers, detaches it and re-enables the other targets.
 */
using UnityEngine;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class DVDTrackableEventHandler : MonoBehaviour,
                                         ITrackableEventHandler
{
	/// <summary>
	/// Shared by every instance and read by BSTLUI; it is true while some DVD target holds the
	/// character.
	/// </summary>
	public static bool trackableFound = false;
	
	/// <summary>
	/// Set when the fight entrance first plays and cleared by BSTLUI.OnDisable. Before that, the
	/// fight also needs the pizza target found.
	/// </summary>
	public static bool fightSceneHasPlayedOnce = false;
	
	public GameObject spideyAR;
	public SpideyController spideyController;
	
	public BSTLFightController fightController;
	
	public GameObject[] imageTargets;
	
    #region PRIVATE_MEMBER_VARIABLES
 
    private TrackableBehaviour mTrackableBehaviour;
	
	private FlurryMetricsController metrics;
	
	/// <summary>
	/// Holds the name of the last target found; it selects which activation metric is sent.
	/// </summary>
	public static string trackableName = string.Empty;
 
    #endregion // PRIVATE_MEMBER_VARIABLES    
 
 
 
    #region UNTIY_MONOBEHAVIOUR_METHODS
    
    protected void Start()
    {
		metrics =
			GameObject.Find("MetricsController").GetComponentInChildren<FlurryMetricsController>();
		
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
		
		// Applies the current status once at start. Only TRACKED counts as found here, while
		// DETECTED at start takes the lost path, unlike OnTrackableStateChanged.
		switch (mTrackableBehaviour.CurrentStatus) {
		case TrackableBehaviour.Status.TRACKED:
			OnTrackingFound();
			break;
		default:
			OnTrackingLost();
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

		// Only a change between found and not-found acts. For example, DETECTED to TRACKED calls
		// nothing.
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
		// If another DVD target already holds the character, this one does nothing.
		if (trackableFound) {
			return;
		}
		
		trackableFound = true;
		
		foreach (GameObject t in imageTargets) {
			if (t != gameObject) {
				t.GetComponent<ImageTargetBehaviour>().enabled = false;
				t.GetComponent<DVDTrackableEventHandler>().enabled = false;
			}
		}
		
		spideyAR.transform.parent = gameObject.transform;
		
		spideyAR.transform.localPosition = Vector3.zero;
		
		// Places the character at the target's origin, turned 180 degrees about Y.
		spideyAR.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
		
        // Enable rendering:
        Renderer[] rendererComponents =
            spideyAR.GetComponentsInChildren<Renderer>(true);
		
		Debug.Log("Enabling renderers: " + rendererComponents.Length);
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }
        
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
		
		trackableName = mTrackableBehaviour.TrackableName;
		
		// Solo mode plays the entrance once per start. In fight mode the fight entrance plays on
		// the first DVD find only when the pizza target is also found, and on any later find once
		// it has played. Example: DVD found without pizza does nothing; found again with pizza
		// present, it plays.
		if (!spideyController.hasStarted && !spideyController.isFightScene) {
			spideyController.PlayEntranceWrapper();
			if (trackableName.Equals("BluRay2")) {
				metrics.flurryEvent("BluRay activation", false, false);
			} else if (trackableName.Equals("BluRayDVD")) {
				metrics.flurryEvent("BluRay/DVD activation", false, false);
			} else {
				metrics.flurryEvent("DVD activation", false, false);
			}
		} else if (spideyController.isFightScene && !fightController.hasStarted) {
			if ((!fightSceneHasPlayedOnce && PizzaTrackableEventHandler.trackableFound &&
                 !fightController.hasStarted) || (fightSceneHasPlayedOnce && !fightController.hasStarted)) {
				StartCoroutine(fightController.PlayEntrance());
				fightSceneHasPlayedOnce = true;
				metrics.flurryEvent("Fight scene activation", false, false);
			}
		}
    }    
    
    
    protected virtual void OnTrackingLost()
    {
		// Returns early when the character object is missing or destroyed, or another target holds
		// it, leaving the flag unchanged.
		if (!spideyAR || (trackableFound && spideyAR.transform.parent != transform)) {
			return;
		}
		
		trackableFound = false;
		
        // Disable rendering:
        Renderer[] rendererComponents =
            spideyAR.GetComponentsInChildren<Renderer>(true);
		
		Debug.Log("Disabling renderers: (" + rendererComponents.Length + ")");
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }
        
		Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
		
		// Detaching lets the next target to be found take the character.
		spideyAR.transform.parent = null;
		
		if (spideyAR) {
			foreach (GameObject t in imageTargets) {
				// Skips null entries and itself while re-enabling the other DVD targets.
				if (t != null && t != gameObject) {
					t.GetComponent<ImageTargetBehaviour>().enabled = true;
					t.GetComponent<DVDTrackableEventHandler>().enabled = true;
				}
			}
		}
    }
	
	protected virtual void OnDestroy()
    {
        if (mTrackableBehaviour)
        {
            // Unregisters the handler that Start registered.
            mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }
    }
    
    #endregion // PROTECTED_METHODS
}
