using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Two variants: tracker names 0 and 1 give the hanging scene, and 2 and 3 give the flagpole scene.
/// Only one variant's parent is left active.
/// </summary>
public class InStoreSceneController : MeetSpideySceneController {
    public enum InStoreScene {
        HangingSpidey,
        FlagpoleSpidey,
        None
    };

    //store the scene in question
    private InStoreScene scene = InStoreScene.None;

	public string entranceAnimationName;
	public string idleAnimationName;

	public string spideyShootAnimationName;
    // set web anim names per scene
    public string flagpoleWebAnimationName;
    public string flagpoleShiftAnimation;

    public string hangingWebAnimationName;

    public string exitAnimationName;
	
    public float timeBeforeSpideySpeaksAnnoyingThings = 10.0f;
    public float timeBeforeCallToAction = 6.0f;

	private bool hasEntered = false;
	private bool touchedSpidey = false;
	private bool spideyIsShooting = false;
	
	protected float webModelPosFromCam = 40.0f;
    public Transform hangingSpideyModel;
    public Transform flagpoleSpideyModel;
	private Transform spideyModel;

    public Transform hangingSpideyRotate;
    public Transform flagpoleSpideyRotate;
    private Transform spideyModelRotate;

	public Transform webModel;

	public Collider spideyHangingCollider;
    public Collider spideyFlagpoleCollider;
    private Collider spideyCollider;

	private List<AudioSource> idleAudioSources;
    private AudioSource currentAudio;
    
	public AudioClip[] idleAudioClips;
    protected AudioSource actionAudio;

    public AudioClip hangingEnterAudioClip;
    public AudioClip hangingExitAudioClip;
    public AudioClip flagpoleEnterAudioClip;
    public AudioClip flagpoleExitAudioClip;

	private float timePassedSinceSpideySpoke;
    private float timePassedSinceUserTouched;

    // set flagpole and hanging parent game objects for better inter-target performance
    private GameObject flagpoleParent;
    private GameObject hangingParent;

    // Re-initialize, so we can restart scene multiple times
    protected override void Reset(bool forceFoundTracking) {
        // get PhotoUI, set sceneController to self
        var photoUI = (PhotoUI) FindObjectOfType(typeof(PhotoUI));
        // A PhotoUI must exist in the scene. Its sceneController and sceneParent are repointed at
        // the current variant.
        photoUI.sceneController = this;

        currentScene = photoUI.CurrentMeetSpideyScene;

		Debug.Log("Tracker name: " + currTrackerName);

        // With no tracker name nothing is set up and spideyModel may stay null. UpdateScene exits
        // early in that case.
        if(currTrackerName.Equals(string.Empty)) {
            return;
        }

        // activate tracked scene's parent, is deactivated scene is ever set
        GameObject parentGO;

        // GameObject.Find does not return inactive objects. Each parent is therefore cached before
        // it can be deactivated, so a later Reset can reactivate it.
        if((currTrackerName.Equals(trackerNames[0]) || currTrackerName.Equals(trackerNames[1]))) {
			Debug.Log("Setting up hanging scene...");

            parentGO = 
                (hangingParent == null) 
                    ? GameObject.Find("HangingSceneParent") 
                    : hangingParent;
            
            // set new parent scene to active first
            parentGO.SetActiveRecursively(true);
            
            // use avoid expensive find in future uses
            hangingParent = parentGO;

            //get sceneParent, so can reset its transform
            photoUI.sceneParent = parentGO.transform.parent.gameObject;

            // set spidey and animation vars
            spideyModel = hangingSpideyModel;
            spideyCollider = spideyHangingCollider;
            spideyModelRotate = hangingSpideyRotate;
            
            scene = InStoreScene.HangingSpidey;
            spideyShootAnimationName = hangingWebAnimationName;

            // deactivate other scene, if not done so already
            if(flagpoleParent == null) {
                // This Find has to happen while the flagpole parent is still active, so it is done
                // before the deactivation below.
                flagpoleParent = GameObject.Find("FlagpoleSceneParent");
            }
            
            flagpoleParent.SetActiveRecursively(false);
            // Clearing hasEntered makes the entrance animation replay for the newly selected
            // variant.
            hasEntered = false;
        }
		else if((currTrackerName.Equals(trackerNames[2]) || currTrackerName.Equals(trackerNames[3]))) {
			Debug.Log("Setting up flagpole scene...");

            parentGO = 
                (flagpoleParent == null)
                    ? GameObject.Find("FlagpoleSceneParent")
                    : flagpoleParent;

            // set new parent scene to active first
            parentGO.SetActiveRecursively(true);
        
            // use avoid expensive find in future uses
            flagpoleParent = parentGO;

            //get sceneParent, so can reset its transform
            photoUI.sceneParent = parentGO.transform.parent.gameObject;

            // set spidey and animation vars
            spideyModel = flagpoleSpideyModel;
            spideyCollider = spideyFlagpoleCollider;
            spideyModelRotate = flagpoleSpideyRotate;

            scene = InStoreScene.FlagpoleSpidey;
            spideyShootAnimationName = flagpoleWebAnimationName;
                  
            // deactivate other scene, if not done so already  
            if(hangingParent == null) {
                hangingParent = 
                    GameObject.Find("HangingSceneParent");
            }
            
            hangingParent.SetActiveRecursively(false);   
			hasEntered = false;
		}

        // reset new scene's position to correct start position
        GameObject startPosition = GetStartPosition();
        Debug.Log("Got start position: " + startPosition.name);

        // set new scene to scene parent
        photoUI.sceneParent.transform.parent = startPosition.transform;
        photoUI.sceneParent.transform.localPosition = Vector3.zero;

        // reset AR Camera
        GameObject ARCam = GameObject.Find("ARCamera");
        ARCam.transform.position = Vector3.zero;
        
        // get trackable event handler and call its OnTrackableStateChanged()
        if(forceFoundTracking) {
            // The start marker's parent must carry a TrackableEventHandler. A NOT_FOUND to
            // DETECTED change is reported so the scene can be shown without waiting for tracking.
            TrackableEventHandler teh = startPosition.transform.parent.GetComponent<TrackableEventHandler>();
            teh.OnTrackableStateChanged(TrackableBehaviour.Status.NOT_FOUND, TrackableBehaviour.Status.DETECTED);
        }
	}
    
    // establish new position, depending on which tracking target we are using
    public override GameObject GetStartPosition() {
        GameObject startPosition;
        switch(currTrackerName) {
        case "InStore_upside":
            startPosition = GameObject.Find("SpideyHanging_Start");
            break;
        case "InStore_upside_alt":
            startPosition = GameObject.Find("SpideyHanging_Start_alt");
            break;
        case "InStore_pole":
            startPosition = GameObject.Find("SpideyFlagpole_Start");
            break;
        case "InStore_pole_alt":
            startPosition = GameObject.Find("SpideyFlagpole_Start_alt");
            break;
        default:
            startPosition = null;
            break;
        }

        return startPosition;
    }

    /// <summary>
    /// webModel is reparented to the camera in Start, so it does not go away with this object's
    /// hierarchy and must be destroyed here.
    /// </summary>
    void OnDestroy() {
        // fix bug in InStore 1 fire fly web appearing off screen by destroying fireflyweb asset between scene resets
        if(webModel) {
            Destroy(webModel.gameObject);
        }
    }

	void Awake() {
		idleAudioSources = new List<AudioSource>();
		foreach(AudioClip clip in idleAudioClips) {
			AudioSource src = gameObject.AddComponent<AudioSource>();
			src.clip = clip;
			src.playOnAwake = false;
			idleAudioSources.Add(src);
		}

		actionAudio = gameObject.AddComponent<AudioSource>();
        
        // scene is still None when Awake runs, so the flagpole clip is set here. EnterScene and
        // RefreshScene assign the clip again before each play.
        if(scene == InStoreScene.HangingSpidey) {
            actionAudio.clip = hangingEnterAudioClip;
        }
        else {
            actionAudio.clip = flagpoleEnterAudioClip;
        }

		actionAudio.playOnAwake = false;
	}
	
	// Use this for initialization
	public virtual void Start () {
		//it should not have entered initially
		hasEntered = false;
		//the scene has also not been touched yet
		touchedSpidey = false;
		spideyIsShooting = false;
		
		//initialize and make sure the web model is attached to the camera!! 
		//This way the web will move with the ARCamera as it moves to keep it in the same place
		webModel.parent = Camera.mainCamera.transform;
		webModel.gameObject.SetActiveRecursively(false);
	}

    public override bool CanTakePhotos() {
        return true;
    }

    public override void Update() {
        base.Update();

        // trackableFound is static and is read here as "any target found". The web is hidden as
        // soon as it is false.
        if(!TrackableEventHandler.trackableFound && webModel.gameObject.active) {
            webModel.gameObject.SetActiveRecursively (false);
        }
    }

	protected override IEnumerator UpdateScene() {
        // spideyModel stays null until Reset has matched a tracker name.
        if (spideyModel == null) {
			yield break;
		}

		//activate scene if not activated already
		if(!spideyModel.gameObject.active) {
            Debug.Log("Activating spidey...");
			spideyModel.gameObject.SetActiveRecursively(true);
		}
		
		//if we have already entered we can play the idle animation when relaxed and the wait one otherwise 
		if(hasEntered) {
			timePassedSinceSpideySpoke += Time.deltaTime;
            timePassedSinceUserTouched += Time.deltaTime;

            // is web shooting animation playing?
            if(!touchedSpidey && !spideyIsShooting) {
                // No new taps are read while a touch is pending or a shot is in progress.
                CheckForTouch();
            }
			
			//if user touched and the shoot animation is not playing..
			//note the web only shoots when the animation plays due to it being attached to it. 
			//	Dont want it to shoot to often if spidey isnt done doing his thing
			//wait for spidey to finish shooting animation before we play the idle. if we repeat this he will be shooting always
			//when he shoots, we must also update the flyer scene to tap all his pamphlets down
			if(touchedSpidey && !spideyModel.animation.IsPlaying(spideyShootAnimationName)) {
                timePassedSinceSpideySpoke = 0;
                timePassedSinceUserTouched = 0;

                touchedSpidey = false;
				//indicate that Spidey is shooting, we can reset this in the Fire Web function
                spideyIsShooting = true;

                //quick animation here to render the hanging spidey towards the camera
                yield return StartCoroutine(RotateHangingSpideyTowardsCamera(0.5f));   
                
                //Call fire web function here. Responsible for setting up and rendering web
                FireWebAtScreen();

                //Done Shooting
                spideyIsShooting = false;
            }
			else if (!spideyModel.animation.isPlaying) { //The animation is done, turn off web, animate into idle
                //deactivate shooting web here, just in case
                webModel.gameObject.SetActiveRecursively(false);

                //animate into idle pose
                spideyModel.animation.CrossFade(idleAnimationName);
			    
				// Unlike the flyer scene, this timer counts all time since entry, not just idle
				// time. With the default of 10, an idle line plays at most once every 10 seconds.
				if(timePassedSinceSpideySpoke > timeBeforeSpideySpeaksAnnoyingThings)
				{
                    currentAudio = idleAudioSources[Random.Range(0, idleAudioSources.Count)];
                    currentAudio.Play();

					timePassedSinceSpideySpoke = 0.0f;
				}
            }				
		}
        else if (!spideyModel.animation.isPlaying) //otherwise enter scene
        {
            StartCoroutine(EnterScene());
        }
		
		yield return null;
	}
	
	//activate webmodel, shoot web towards screen
	protected virtual void FireWebAtScreen() {
        //write in Z position by float
        webModel.localPosition = new Vector3(0, 0, webModelPosFromCam);
        webModel.localRotation = Quaternion.Euler(0, 180, 0);
       
		//Play shoot web animation with fade. Note web is instantiated so it moves with camera
		spideyModel.animation.CrossFade(spideyShootAnimationName);
	}

    public override bool ShouldShowCallToAction() {
        return timePassedSinceUserTouched > timeBeforeCallToAction;
    }

	public override IEnumerator RefreshScene() {
		Debug.Log("Exit Spidey...");
		
		//have to manually kill the current speaking here before we change the animation
		if(currentAudio) {
			currentAudio.Stop();
		}

        //kill webs...
        webModel.gameObject.SetActiveRecursively(false);
       
        // The model turns to the camera over 0.25 s before the exit animation begins.
        yield return StartCoroutine(RotateHangingSpideyTowardsCamera(0.25f));

		//play on animation
		spideyModel.animation.CrossFade(exitAnimationName);

        if (scene == InStoreScene.HangingSpidey) {           
            actionAudio.clip = hangingExitAudioClip;
        } 
        else if (scene == InStoreScene.FlagpoleSpidey) {
            actionAudio.clip = flagpoleExitAudioClip;
		}
		
		//play departure audio
		actionAudio.Play();
		
		//wait for the frame to finish exit animation
		yield return new WaitForEndOfFrame();
		
		//we are out
		hasEntered = false;
	}
	
	public override IEnumerator EnterScene()
	{
		Debug.Log("Enter Spidey...");
        hasEntered = true;
		
		spideyModel.animation.Play(entranceAnimationName);
		
		//dependent on current animation
		if (scene == InStoreScene.FlagpoleSpidey) {          
            actionAudio.clip = flagpoleEnterAudioClip;
        } 
        else if (scene == InStoreScene.HangingSpidey) {
            actionAudio.clip = hangingEnterAudioClip;
        }
		
		//play entrance audio
		actionAudio.Play();
		
		//pass over is not needed. But entering may be good to tell the user to click spidey
		yield return null;
	}

	public override bool CanRefreshScene() {
        Debug.Log("CanRefreshScene: " + hasEntered);
		return hasEntered;
	}

    /// <summary>
    /// Turns the model toward the camera over timeToRotate seconds, eased by Hermit. After each
    /// step the X and Z angles are zeroed so only the yaw is kept.
    /// </summary>
    public virtual IEnumerator RotateHangingSpideyTowardsCamera(float timeToRotate) {
        float elapsedTime = 0;

        Quaternion initialRotation = spideyModelRotate.rotation;
        Quaternion targetRotation = 
            Quaternion.LookRotation(Camera.mainCamera.transform.position - spideyModelRotate.position);

        // shift flagpole spidey so he is facing camera to lean forward
        if(scene == InStoreScene.FlagpoleSpidey) {
            // The flagpole variant also cross-fades to its lean animation while turning.
            flagpoleSpideyModel.animation.CrossFade(flagpoleShiftAnimation);
        }

        while(elapsedTime < timeToRotate) {
            // set global rotation for camera
            spideyModelRotate.rotation = Quaternion.Slerp(initialRotation, targetRotation, Hermit(elapsedTime / timeToRotate));

            // add extra logic to negate rotation about surface normal (z-axis)
            Vector3 temp = spideyModelRotate.localEulerAngles;
            spideyModelRotate.localEulerAngles = new Vector3(0, temp.y, 0);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    
        yield return null;
    }

    //returns 0 at t == 0; 1 at t == 1; 
    private float Hermit(float t) {
        //t**2 * (3 - 2t) 
        return (3 * t * t) - (2 * t * t * t);
    }
	
	private void CheckForTouch()
	{
        if (Input.GetMouseButtonUp(0))  
		{		
			Debug.Log("Mouse button clicked!");

            // Any release resets the call-to-action timer, hit or miss.
            timePassedSinceUserTouched = 0;

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast (ray, out hit, float.PositiveInfinity)) {
				if(hit.collider == spideyCollider) {
					Debug.Log("Collider Hit: " + hit.collider);
					touchedSpidey = true;
				}
			}
		}
	}
}
