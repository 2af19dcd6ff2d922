/*
 * Drives the character on the pizza box target. Each frame, Update reads the static tracking flag
 * in PizzaTrackableEventHandler to set the audio volume and to fall back to the idle clip. Outside
 * the fight scene, a click is raycast against layer 14, and the tag of the hit object starts one
 * of two action coroutines. The entrance coroutine is started by name through PlayEntranceWrapper
 * or RestartScene; it hides the taps while it plays and shows them again afterwards. RestartScene
 * moves the animated object back under lizardParent and resets the logic flags.
 */
using UnityEngine;
using System.Collections;

public class LizardController : MonoBehaviour {
	
	public Animation 		lizardAnimation = null;
	public Animation 		scratchAnimation = null;
	
	public Transform 		lizardParent = null;

	public string			entranceAnimationName = null;
	public string			idleAnimationName = null;

	public string 			throwCanistersAnimationName = null;
	public string 			scratchFloorAnimationName = null;

	private AudioSource 	lizardAudioSource = null;
	public AudioClip 		enterAudio = null;
	public AudioClip 		throwCanistersAudio = null;
	public AudioClip 		scratchFloorAudio = null;
	
	/// <summary>
	/// The enabled state of this collider also works as the "taps are shown" flag that Update
	/// checks in the fight scene.
	/// </summary>
	[SerializeField]
	private Collider 		tap1 = null;
	[SerializeField]
	private Collider 		tap2 = null;
	
	/// <summary>
	/// Stays on until the target is tracked in the fight scene, and RestartScene turns it back on.
	/// </summary>
	public MeshRenderer		mask = null;
	
	// Logic stuff
	[HideInInspector]
	public bool				hasStarted = false;
	[HideInInspector]
	public bool				lizardCanIdle = true;
	[HideInInspector]
	public bool				isFightScene = false;
	
	// Use this for initialization
	void Start () {
		lizardAudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		// The volume is muted rather than the clip stopped, so a sound keeps its place and is
		// heard again when tracking returns.
		if (!PizzaTrackableEventHandler.trackableFound) {
			lizardAudioSource.volume = 0f;
		} else {
			lizardAudioSource.volume = 1f;
		}
		
		// Idle only cross-fades in once no clip is playing, so an action clip always runs to its
		// end before idle resumes.
		if (lizardCanIdle && PizzaTrackableEventHandler.trackableFound && !lizardAnimation.isPlaying)
			lizardAnimation.CrossFade(idleAnimationName);

		// Handle touch input
		if (isFightScene) {

			// fight scene: get rid of mask
			if (PizzaTrackableEventHandler.trackableFound && mask.enabled) {
				mask.enabled = false;
			}

			// ... and do not respond to clicks
			if (tap1.enabled)
				ShowTaps(false);

		} else if (!isFightScene && Input.GetButtonDown("Fire1")) {

			RaycastHit 	rayHit = new RaycastHit();
			Ray 		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			// Only colliders on layer 14 are hit. Disabled colliders are skipped by the raycast,
			// so taps hidden by ShowTaps cannot be clicked.
			if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, 1 << 14)) {
				switch (rayHit.transform.tag) {
				case "Tap1":
					Debug.Log("Tap1");
					StartCoroutine(PlayThrowCanistersSequence());
					break;
				case "Tap2":
					Debug.Log("Tap2");
					StartCoroutine(PlayScratchFloorSequence());
					break;

				default: break;
				}
			}
		}
	}
	
	IEnumerator PlayEntrance () {

		hasStarted = true;
		ShowTaps(false);
		
		// just in case
		if (isFightScene)
			mask.enabled = false;

		lizardAudioSource.clip = enterAudio;
		lizardAudioSource.Play();

		lizardAnimation.Play(entranceAnimationName);
		
		// Polls once per frame until the entrance clip stops. Only then may the taps appear.
		while (lizardAnimation.IsPlaying(entranceAnimationName))
			yield return new WaitForEndOfFrame();
		
		// Tracking is checked again here because the target may have been lost while the entrance
		// played.
		if (!isFightScene && PizzaTrackableEventHandler.trackableFound)
			ShowTaps(true);
		
		yield return null;
	}
	
	/// <summary>
	/// Toggles the renderers and the colliders, so hidden taps cannot be hit by the raycast.
	/// </summary>
	void ShowTaps (bool show) {
		tap1.enabled = show;
		tap2.enabled = show;
		// Passing true includes inactive children, so their renderers are switched too.
		foreach (Renderer rend in tap1.GetComponentsInChildren<Renderer>(true))
			rend.enabled = show;
		foreach (Renderer rend in tap2.GetComponentsInChildren<Renderer>(true))
			rend.enabled = show;
	}
	
	public IEnumerator PlayThrowCanistersSequence () {

		// A second tap while this clip plays returns at once, so neither the clip nor its sound
		// restarts.
		if (lizardAnimation.IsPlaying(throwCanistersAnimationName)) {
			yield break;
		}

		lizardAnimation.CrossFade(throwCanistersAnimationName);
		
		lizardAudioSource.clip = throwCanistersAudio;
		lizardAudioSource.Play();
		
		yield return null;
	}
	
	public IEnumerator PlayScratchFloorSequence () {

		if (lizardAnimation.IsPlaying(scratchFloorAnimationName)) {
			yield break;
		}

		lizardAnimation.CrossFade(scratchFloorAnimationName);
		
		// Plays on a separate Animation, at the same time as the lizard's cross-fade.
		scratchAnimation.Play("scratch");
		
		lizardAudioSource.clip = scratchFloorAudio;
		lizardAudioSource.Play();
		
		yield return null;
	}
	
	public void StopAllAnimations () {
		lizardAnimation.Stop();
		if (lizardAudioSource)
			lizardAudioSource.Stop();
	}
	
	public void RestartScene (bool refreshOnly) {
		// return box to parent transform
		lizardAnimation.transform.parent = lizardParent;
		lizardAnimation.transform.localPosition = Vector3.zero;
		lizardAnimation.transform.localScale = Vector3.one;

		// turn mask back on
		mask.enabled = true;

		lizardCanIdle = true;
		hasStarted = false;
		isFightScene = false;
		
		// When refreshOnly is false, only the flags are reset. Because hasStarted is now false,
		// the next tracking-found event starts the entrance through PlayEntranceWrapper.
		if (refreshOnly) {
			StopAllAnimations();
			// Stopping by name only affects coroutines started by name, which is why the entrance
			// is always started with the string overload.
			StopCoroutine("PlayEntrance");
			StartCoroutine("PlayEntrance");
		}
	}
	
	public void PlayEntranceWrapper () {
		StartCoroutine("PlayEntrance");
	}
}
