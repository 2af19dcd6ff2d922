/*
 * Handles tracking events for one image target and decides which target holds the shared AR
 * character. trackableFound and trackableName are static, so all instances and both controllers
 * see one shared state. The first target found disables the other targets and their handlers. It
 * then takes lizardAR as a child, shows its renderers, and starts the lizard entrance or the fight
 * entrance. On loss, only the holding target hides and detaches the character and turns the other
 * targets back on. Start registers with the TrackableBehaviour and applies the current status at
 * once.
 */
using UnityEngine;

public class PizzaTrackableEventHandler : MonoBehaviour, ITrackableEventHandler {
    
	/// <summary>
	/// This flag is shared by every instance. It is read by LizardController, TapToFocus and this
	/// class's own found and lost guards.
	/// </summary>
	public static bool trackableFound = false;
	public static string trackableName	= string.Empty;
	public GameObject lizardAR;
	public LizardController lizardController;
	public BSTLFightController fightController;

	public GameObject[] imageTargets;
	
	private TrackableBehaviour trackableBehaviour;
	private FlurryMetricsController metrics;
	
	protected void Start () {
		metrics = GameObject.Find("MetricsController").GetComponentInChildren<FlurryMetricsController>();
		trackableBehaviour = GetComponent<TrackableBehaviour>();
		if (trackableBehaviour) {
			trackableBehaviour.RegisterTrackableEventHandler(this);
		}

		// Brings the initial state in line with the tracker. When the target is not tracked, the
		// lost path hides the character.
		if (trackableBehaviour.CurrentStatus == TrackableBehaviour.Status.TRACKED) {
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}
	
	public void OnTrackableStateChanged(
		TrackableBehaviour.Status previousStatus,
		TrackableBehaviour.Status newStatus) {
		// DETECTED and TRACKED both count as tracked, so a change between the two calls neither
		// handler.
		bool wasTracked = previousStatus == TrackableBehaviour.Status.DETECTED ||
			previousStatus == TrackableBehaviour.Status.TRACKED;
		bool isTracked = newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED;
		
		if (!wasTracked && isTracked) {
			OnTrackingFound();
		} else if (wasTracked && !isTracked) {
			OnTrackingLost();
		}
	}
	
	protected virtual void OnTrackingFound() {
		// fix for weirdness when Vuforia starts seeing more and more stuff, camera is open
		if (trackableFound) {
			return;
		}

		trackableFound = true;
		
		foreach (GameObject g in imageTargets) {
			// Skips empty slots and this object, so only competing targets are switched off.
			if (g != null && g != this.gameObject) {
				g.GetComponent<ImageTargetBehaviour>().enabled = false;
				g.GetComponent<PizzaTrackableEventHandler>().enabled = false;
			}
		}

		lizardAR.transform.parent = this.gameObject.transform;
		lizardAR.transform.localPosition = Vector3.zero;

		// These renderers now include the character's, because it was just parented here.
		Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in rendererComponents) {
			renderer.enabled = true;
		}
		
		Debug.Log("Trackable " + trackableBehaviour.TrackableName + " found");
		trackableName = trackableBehaviour.TrackableName;
		
		if (!lizardController.isFightScene && !lizardController.hasStarted) {
			lizardController.PlayEntranceWrapper();
			metrics.flurryEvent("Pizza box activation", false, false);
			
		} else if (lizardController.isFightScene && !fightController.hasStarted && DVDTrackableEventHandler.trackableFound && !fightController.hasStarted) {
			StartCoroutine(fightController.PlayEntrance());
			metrics.flurryEvent("Fight scene activation", false, false);
		}
		
	}
	
	protected virtual void OnTrackingLost() {

		// Another box target that holds the character keeps it.
		if (!lizardAR || (trackableFound && lizardAR.transform.parent != transform)) {
			return;
		}

		trackableFound = false;
		
		Renderer[] rendererComponents = lizardAR.GetComponentsInChildren<Renderer>(true);

		Debug.Log("Disabling renderers: (" + rendererComponents.Length + ")");

		foreach (Renderer renderer in rendererComponents)
			renderer.enabled = false;
		
		Debug.Log("Trackable " + trackableBehaviour.TrackableName + " lost");
		
		// Detached to the scene root, so a target found later can claim it.
		lizardAR.transform.parent = null;

		foreach (GameObject g in imageTargets) {
			if (g != null && g != this.gameObject) {
				g.GetComponent<ImageTargetBehaviour>().enabled = true;
				g.GetComponent<PizzaTrackableEventHandler>().enabled = true;
			}
		}
	}

	protected virtual void OnDestroy () {
		if (trackableBehaviour) {
			trackableBehaviour.UnregisterTrackableEventHandler(this);
		}
	}
}
