/*
 * Runs a tap-to-interact character on a flyer target: Awake builds the audio sources, and
 * UpdateScene, called repeatedly through the base controller, first starts the entrance through
 * EnterScene, then idles, answers taps on touchCollider with the next interactive animation and
 * clip, and plays a random idle line after enough idle time. The hasEntered and touchedScene flags
 * carry that state between calls, and RefreshScene clears hasEntered so the next update plays the
 * entrance again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlyerSceneController : MeetSpideySceneController {
	public string entranceAnimationName;
	public string idleAnimationName;
	public string[] interactiveAnimations;

    public float timeBeforeCallToAction = 6.0f;
    public float timeBeforeSpideySpeaksAnnoyingThings = 6.0f;
	
	private int currAnimationIndex = 0;
	
	private bool hasEntered = false;
	private bool touchedScene = false;
	
	public Transform flyerModel;

	public Collider touchCollider;

	public Renderer[] toHide;

	public Renderer wallRenderer;
	public Renderer wallShadowRenderer;

	private AudioSource audioSource;
	private List<AudioSource> idleAudioSources;
	private AudioSource currentSpeakingAudio;

	public AudioClip entranceAudioClip;

	public AudioClip[] interactiveAudioClips;
	public AudioClip[] idleAudioClips;

	private float timePassedSinceUserTouched;
    private float timePassedSinceSpideySpoke;

    public override GameObject GetStartPosition() {
        return GameObject.Find("FlyerScene_Start");
        
    }

	void Awake()
	{
		// One source for the entrance and interactive clips, plus one per idle clip, so an idle
		// line can be stopped on its own when a tap interrupts it.
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = entranceAudioClip;
		audioSource.playOnAwake = false;

		idleAudioSources = new List<AudioSource>();
		foreach(AudioClip clip in idleAudioClips)
		{
			AudioSource src = gameObject.AddComponent<AudioSource>();
			src.clip = clip;
			src.playOnAwake = false;
			idleAudioSources.Add(src);
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
        hasEntered = false;
        touchedScene = false;
	}

    public override bool CanTakePhotos() {
        return false;
    }


	protected override IEnumerator UpdateScene() {
       
		if(!flyerModel.gameObject.active)
			flyerModel.gameObject.SetActiveRecursively(true);

		// While the wall renderer is on, the toHide renderers are switched off; the wall and its
		// shadow go off as soon as interactiveAnimations[1] is not playing, which is already true
		// on the first update unless that animation has started.
		if(wallRenderer.enabled)
		{
			foreach(Renderer r in toHide)
			{
				r.enabled = false;
			}

			if(!flyerModel.animation.IsPlaying(interactiveAnimations[1]))
			{
				wallRenderer.enabled = false;
				wallShadowRenderer.enabled = false;
			}
		}

		//if we are currently playing an animation don't check for touch
		if (hasEntered) {
			// Both timers only advance during the idle animation, so time spent in the entrance or
			// interactive animations does not count toward speech or the call to action.
			if (flyerModel.animation.IsPlaying(idleAnimationName))
			{
				timePassedSinceSpideySpoke += Time.deltaTime;
				timePassedSinceUserTouched += Time.deltaTime;
			}

            if (!touchedScene) {
                CheckForTouch();
            }		
			
			//if we need to interact with Spidey then swap out the animations
			if (touchedScene && flyerModel.animation.IsPlaying(idleAnimationName)) {
                timePassedSinceSpideySpoke = 0;
                timePassedSinceUserTouched = 0;
                touchedScene = false;

				if(currentSpeakingAudio) {
					currentSpeakingAudio.Stop();
				}

				audioSource.clip = interactiveAudioClips[currAnimationIndex];
				audioSource.Play();

				flyerModel.animation.Play(interactiveAnimations[currAnimationIndex]);
				
				// Cycles through three entries, 0, 1, 2, then back to 0, so interactiveAnimations
				// and interactiveAudioClips each need at least three.
				currAnimationIndex = (currAnimationIndex + 1) % 3;
            }
			else if (!flyerModel.animation.isPlaying) { //if we're not playing an animation then we are in idle state
				flyerModel.animation.CrossFade(idleAnimationName);

				if(timePassedSinceSpideySpoke > timeBeforeSpideySpeaksAnnoyingThings)
            	{
					currentSpeakingAudio = idleAudioSources[Random.Range(0, idleAudioSources.Count)];
					currentSpeakingAudio.Play();

					timePassedSinceSpideySpoke = 0.0f;
				}
			} 
			else 
			{
				// A tap that lands while a non-idle animation is still playing is dropped rather
				// than queued.
				touchedScene = false;
			}
		}
        else if (!flyerModel.animation.isPlaying) //otherwise enter
        {
            StartCoroutine(EnterScene());
        }
		
		yield return null;
	}

    public override bool ShouldShowCallToAction() {
        return timePassedSinceUserTouched > timeBeforeCallToAction;
    }

	public override IEnumerator RefreshScene() {
		Debug.Log("Exit Spidey...");
		hasEntered = false;
		yield return null;
	}
	
	public override IEnumerator EnterScene() {
		Debug.Log("Enter Spidey...");
        hasEntered = true;
        flyerModel.animation.Play (entranceAnimationName);

		audioSource.clip = entranceAudioClip;
		audioSource.Play();
		
		yield return null;
	}

	public override bool CanRefreshScene() {
        return false;
	}
	
	private void CheckForTouch() {
        if (Input.GetMouseButtonUp(0)) {
            Debug.Log("Mouse button clicked!");

            timePassedSinceUserTouched = 0;

            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The tap only counts when the nearest collider hit is touchCollider itself; the touch
            // timer is reset on any release of the button, even one that hits nothing.
            if (Physics.Raycast (ray, out hit, float.PositiveInfinity)) {
				if (hit.collider == touchCollider) {
					Debug.Log("Collider Hit: " + hit.collider);
					touchedScene = true;
				}
			}
        }
	}
}
