/*
 * Connects one image target to the unlock screen: it registers for tracking state changes, and on
 * a detected or tracked status shows its child renderers and asks DVD_Unlock to check an unlock.
 * Any other status hides the renderers.
 */
using UnityEngine;

public class UnlockTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    
	private TrackableBehaviour mTrackableBehaviour;
	
	public bool isTracking;
	public string tracker_name;
	
	[SerializeField] DVD_Unlock unlockManager;
	
	void Start()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
		
		// Hides the attached content until the first detection.
		OnTrackingLost();
	}

    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Both statuses count as found, so a change between them calls OnTrackingFound again; the
        // unlock manager's popup flag and saved keys limit what such repeats do.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
			OnTrackingFound();
        }
        else
        {
			OnTrackingLost();
        }
    }    


    private void OnTrackingFound()
    {
		tracker_name = mTrackableBehaviour.TrackableName;
		
		// Passing true includes inactive children as well.
		foreach (Renderer component in GetComponentsInChildren<Renderer>(true)) {
			component.enabled = true;
		}
		isTracking=true;
		
		// On First Find checkUnlock
		unlockManager.CheckIfTracker_CanUnlock( tracker_name );
		
		FlurryMetricsController metrics = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		metrics.flurryEvent("Comic page trackable: " + tracker_name, false, false);
    }


    private void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();

        // Disable rendering:
        foreach (Renderer component in rendererComponents) {   	
            component.enabled = false;
        }
		
		isTracking=false;
		
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }
}
