// Stand-in for the AR SDK's trackable component: a named target with a tracking status and the
// handlers that are told when the status changes. There is no camera image here; the host shows or
// hides a target by name through HostSetTracked.

using System.Collections.Generic;
using UnityEngine;

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status
	{
		UNKNOWN,
		UNDEFINED,
		NOT_FOUND,
		DETECTED,
		TRACKED
	}

	// Set by the scene builder.
	public string trackableName = string.Empty;

	// Every trackable that has woken up and is not destroyed.
	static List<TrackableBehaviour> live;

	Status currentStatus = Status.NOT_FOUND;
	List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

	public Status CurrentStatus
	{
		get { return currentStatus; }
	}

	public string TrackableName
	{
		get { return trackableName; }
	}

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		if (handler != null && !handlers.Contains(handler))
			handlers.Add(handler);
	}

	public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		return handlers.Remove(handler);
	}

	// Protected, not private, so the engine finds them on subclasses such as ImageTargetBehaviour.
	protected void Awake()
	{
		if (live == null)
			live = new List<TrackableBehaviour>();
		if (!live.Contains(this))
			live.Add(this);
	}

	protected void OnDestroy()
	{
		if (live != null)
			live.Remove(this);
	}

	// A copy made by Instantiate gets its own handler list and starts unseen.
	internal override void Cloned()
	{
		base.Cloned();
		handlers = new List<ITrackableEventHandler>();
		currentStatus = Status.NOT_FOUND;
	}

	// Host hook: the target named trackableName comes into the camera's view (inView) or leaves it.
	// Each live trackable of that name that is enabled on an active object takes the new status and
	// tells its handlers; a disabled one keeps its status. Returns whether any status changed.
	public static bool HostSetTracked(string trackableName, bool inView)
	{
		Status newStatus = inView ? Status.TRACKED : Status.NOT_FOUND;
		bool found = false;
		bool on = false;
		List<TrackableBehaviour> changed = new List<TrackableBehaviour>();

		if (live == null)
			live = new List<TrackableBehaviour>();
		foreach (TrackableBehaviour trackable in new List<TrackableBehaviour>(live))
		{
			if (trackable == null || trackable.trackableName != trackableName)
				continue;
			found = true;
			if (!trackable.enabled || !trackable.gameObject.active)
				continue;
			on = true;
			if (trackable.currentStatus != newStatus)
				changed.Add(trackable);
		}

		if (changed.Count > 0)
			EngineHost.Log("[ar] target " + trackableName + (inView ? " shown" : " hidden"));
		else if (!found)
			EngineHost.Log("[ar] no target " + trackableName);
		else if (!on)
			EngineHost.Log("[ar] target " + trackableName + " is off");
		else
			EngineHost.Log("[ar] target " + trackableName + (inView ? " already shown" : " already hidden"));

		foreach (TrackableBehaviour trackable in changed)
		{
			Status previousStatus = trackable.currentStatus;
			trackable.currentStatus = newStatus;
			foreach (ITrackableEventHandler handler in new List<ITrackableEventHandler>(trackable.handlers))
			{
				// Skips handlers whose component was destroyed.
				UnityEngine.Object handlerObject = handler as UnityEngine.Object;
				if (handler is UnityEngine.Object && handlerObject == null)
					continue;
				handler.OnTrackableStateChanged(previousStatus, newStatus);
			}
		}
		return changed.Count > 0;
	}
}
