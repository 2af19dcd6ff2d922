using UnityEngine;

/// <summary>
/// Handler for the meet-Spidey image targets: shows the target's renderers while it is tracked and
/// records the last target found in the static fields the scene controllers read.
/// </summary>
public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	public static bool trackableFound = false;
	public static string trackableName = string.Empty;

	private TrackableBehaviour mTrackableBehaviour;

	void Start()
	{
		mTrackableBehaviour = GetComponent<TrackableBehaviour>();
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
		ShowRenderers(false);
	}

	/// <summary>DETECTED and TRACKED count as found; other statuses as lost.</summary>
	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		if (newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED)
		{
			trackableFound = true;
			trackableName = GetComponent<TrackableBehaviour>().TrackableName;
			ShowRenderers(true);
			Debug.Log("Trackable " + trackableName + " found");
		}
		else
		{
			trackableFound = false;
			ShowRenderers(false);
			Debug.Log("Trackable " + GetComponent<TrackableBehaviour>().TrackableName + " lost");
		}
	}

	private void ShowRenderers(bool show)
	{
		foreach (Renderer component in GetComponentsInChildren<Renderer>(true))
		{
			component.enabled = show;
		}
	}

	void OnDestroy()
	{
		if (mTrackableBehaviour)
		{
			mTrackableBehaviour.UnregisterTrackableEventHandler(this);
		}
	}
}
