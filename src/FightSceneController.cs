using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one fight animation per entry. The tracker at index 0 is the comic target and any other
/// tracker is the truck target; the two differ in placement, mask and photo rules.
/// </summary>
public class FightSceneController : MeetSpideySceneController {
    public string fightSceneAnimationName;

    public Transform fightSceneModel;
    public Transform buildingModel;

    public GameObject truckScenePositionAndScale;
    public GameObject comicScenePositionAndScale;

    public AudioSource fightAudio;

    public GameObject mask;

    private bool fightSceneIsPlaying;
    private bool fightSceneHasStarted;

    // Use this for initialization
    void Start() {
        // Hide the Truck that will appear during the Trailer building scene
        buildingModel.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Tracker 0 gets the comic placement with the mask hidden. Every other tracker gets the truck
    /// placement with the mask shown.
    /// </summary>
    protected override void Reset(bool forceFoundTracking) {
        base.Reset(forceFoundTracking);

        // reset fight scene position and scale from start to origin, depending on which state we're in
        if(currTrackerName.Equals(trackerNames[0])) {
            fightSceneModel.localPosition = comicScenePositionAndScale.transform.localPosition;
            fightSceneModel.localScale = comicScenePositionAndScale.transform.localScale;

            mask.SetActiveRecursively(false);
        }
        else {
            fightSceneModel.localPosition = truckScenePositionAndScale.transform.localPosition;
            fightSceneModel.localScale = truckScenePositionAndScale.transform.localScale;

            mask.SetActiveRecursively(true);
        }
    }

    protected override IEnumerator UpdateScene() {
        // is this the fight scene?
        if (currTrackerName.Equals(trackerNames[fightSceneIndex])) {
            // show fight scene since it is the target being targeted
            if (!buildingModel.gameObject.active && fightSceneIndex == 0) { // famous buildings scene is the most current one
                // The building is shown only while fightSceneIndex is 0 and hidden only while it
                // is 1. Any other index leaves it as it is.
                buildingModel.gameObject.SetActiveRecursively(true);
            }
            else if (buildingModel.gameObject.active && fightSceneIndex == 1) { // toy truck scene is the most current one
                buildingModel.gameObject.SetActiveRecursively(false);
            }

            // play the fight scene animation found on the fight scene model
            if (!fightSceneIsPlaying) {
                // The flag is set before the isPlaying check. If the animation is already running
                // on entry, it is not restarted and fightSceneHasStarted is left unchanged.
                fightSceneIsPlaying = true;
                if (!fightSceneModel.animation.isPlaying) {
                    fightSceneModel.animation.Play(fightSceneAnimationName);

                    fightAudio.Play();

                    fightSceneHasStarted = true;
                }
            }
        }
        yield return null;
    }

    public override GameObject GetStartPosition() {
        // based on comic or truck scene
        GameObject startPosition;
        if(currTrackerName.Equals(trackerNames[0])) { // comic scene
            startPosition = GameObject.Find("ComicScene_Start");
        }
        else {
            startPosition = GameObject.Find("TruckScene_Start");
        }

        return startPosition;
    }

    public override bool CanTakePhotos() {
        // we want the user to be able to take a photo of this scene
        return currTrackerName.Equals(trackerNames[1]); // only truck scene takes photos
    }

    public override bool ShouldShowCallToAction() {
        return false;
    }

    public override bool CanRefreshScene() {
        // Refresh is offered only after the animation has been started at least once and has then
        // finished.
        return fightSceneHasStarted && !fightSceneModel.animation.isPlaying;
    }

    public override IEnumerator EnterScene() {
        // Clearing the flag lets the next UpdateScene start the animation and audio again.
        fightSceneIsPlaying = false;
        yield return null;
    }

    public override IEnumerator RefreshScene() {
        fightSceneIsPlaying = false;
        yield return null;
    }
}
