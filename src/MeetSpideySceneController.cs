using UnityEngine;
using System.Collections;

/// <summary>
/// Abstract class to let people hook their scenes up to this logic.
/// </summary>
public abstract class MeetSpideySceneController : MonoBehaviour
{
    protected string currTrackerName = string.Empty;
    protected int fightSceneIndex = -1;
    protected PhotoUI.MeetSpideyScene currentScene = PhotoUI.MeetSpideyScene.NONE;

	public string[] trackerNames;

    /// <summary>
    /// Gets the GameObject that has the start position.
    /// </summary>
    /// <returns>The start position.</returns>
    public abstract GameObject GetStartPosition();

    /// <summary>
    /// Determines whether this instance should show call to action.
    /// </summary>
    /// <returns><c>true</c> if this instance should show call to action; otherwise, <c>false</c>.</returns>
    public abstract bool ShouldShowCallToAction();

    /// <summary>
    /// Callback for updating the scene after detecting it.
    /// </summary>
    /// <returns>The scene.</returns>
    protected abstract IEnumerator UpdateScene();

    /// <summary>
    /// Determines whether this instance can take photos.
    /// </summary>
    /// <returns><c>true</c> if this instance can take photos; otherwise, <c>false</c>.</returns>
    public abstract bool CanTakePhotos();

    /// <summary>
    /// Determines whether this instance can refresh.
    /// </summary>
    /// <returns><c>true</c> if this instance can refresh; otherwise, <c>false</c>.</returns>
    public abstract bool CanRefreshScene();

    /// <summary>
    /// Transition in to the scene.
    /// </summary>
    /// <returns>The in transition.</returns>
    public abstract IEnumerator EnterScene();

    /// <summary>
    /// Refresh this scene.
    /// </summary>
    /// <returns>The scene.</returns>
    public abstract IEnumerator RefreshScene();

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        this.Reset(false);
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    /// <param name="forceFoundTracking">Force the scene to acknowledge tracking</param>
    protected virtual void Reset(bool forceFoundTracking)
    {
        // Registers this controller with the PhotoUI and reads the current scene from it. A
        // PhotoUI must exist in the scene.
        PhotoUI photoUI = (PhotoUI) FindObjectOfType(typeof(PhotoUI));
        photoUI.sceneController = this;
        this.currentScene = photoUI.CurrentMeetSpideyScene;

        // OnEnable calls this before any tracker has matched. Until Update picks a tracker, only
        // registration happens and the scene is not re-anchored.
        if (this.currTrackerName.Equals(string.Empty))
        {
            return;
        }

        photoUI.sceneParent = GameObject.Find("SceneParent");

        // COMIC uses fight scene 0 and TRUCK_TOUR uses fight scene 1. Every other scene gets -1.
        if (this.currentScene == PhotoUI.MeetSpideyScene.COMIC) {
            this.fightSceneIndex = 0;
        } else if (this.currentScene == PhotoUI.MeetSpideyScene.TRUCK_TOUR) {
            this.fightSceneIndex = 1;
        } else {
            this.fightSceneIndex = -1;
        }

        GameObject startPosition = this.GetStartPosition();
		// Parenting under the start position and zeroing the local offset places the scene at the
		// recognised image.
		photoUI.sceneParent.transform.parent = startPosition.transform;
		photoUI.sceneParent.transform.localPosition = Vector3.zero;

        // Reset the camera position so that the objects aren't positioned incorrectly w.r.t. the camera
        GameObject mainCamera = GameObject.Find("ARCamera");
		mainCamera.transform.position = Vector3.zero;

        if (forceFoundTracking) {
            // The start position's parent must carry a TrackableEventHandler. Replaying a
            // NOT_FOUND to DETECTED change makes it treat the target as newly found.
            TrackableEventHandler trackableEventHandler = startPosition.transform.parent.GetComponent<TrackableEventHandler>();
            trackableEventHandler.OnTrackableStateChanged(TrackableBehaviour.Status.NOT_FOUND, TrackableBehaviour.Status.DETECTED);
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update()
    {
        if (!TrackableEventHandler.trackableFound)
        {
            return;
        }

        if (this.currentScene == PhotoUI.MeetSpideyScene.NONE)
        {
            return;
        }

        // Any of the trackers
        if (this.currentScene == default(PhotoUI.MeetSpideyScene))
        {
            foreach (var trackerName in this.trackerNames) {
                if (TrackableEventHandler.trackableName.Equals(trackerName))
                {
                    // A tracker different from the last one resets and re-anchors the scene. The
                    // same tracker starts UpdateScene again on every frame it stays found.
                    if (!this.currTrackerName.Equals(trackerName))
                    {
                        Debug.Log("Current tracker: " + this.currTrackerName + ". Resetting to: " + trackerName);
                        this.currTrackerName = trackerName;
                        this.Reset(true);
                    }
                    else
                    {
                        this.StartCoroutine(this.UpdateScene());
                    }
                    break;
                }
            }
        }        
        // 1 image
        else if (this.currentScene == PhotoUI.MeetSpideyScene.COMIC || this.currentScene == PhotoUI.MeetSpideyScene.FLYER)
        {
            // Needs at least one entry in trackerNames. Only the first entry is accepted here.
            string comicPage = this.trackerNames[0];
            if (TrackableEventHandler.trackableName.Equals(comicPage))
            {
                if (!this.currTrackerName.Equals(comicPage))
                {
                    Debug.Log("Current tracker: " + this.currTrackerName + ". Resetting to: " + comicPage);
                    this.currTrackerName = comicPage;
                    this.Reset(true);
                }
                else
                {
                    this.StartCoroutine(this.UpdateScene());
                }
            }
        }
        // Second tracker
        else
        {            
            // Needs at least two entries in trackerNames. Only the second entry is accepted here.
            string charCard = this.trackerNames[1];
            if (TrackableEventHandler.trackableName.Equals(charCard))
            {
                if (!this.currTrackerName.Equals(charCard))
                {
                    Debug.Log("Current tracker: " + this.currTrackerName + ". Resetting to: " + charCard);
                    this.currTrackerName = charCard;
                    this.Reset(true);
                }
                else
                {
                    this.StartCoroutine(this.UpdateScene());
                }
            }
        }
    }
}
