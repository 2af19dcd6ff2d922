// Stand-in for the AR SDK's trackable event handler interface: scripts implement it to hear when a
// target is found or lost.

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}
