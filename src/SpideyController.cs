/*
 * Drives the character on the DVD target, and does nothing until the experience is unlocked. The
 * unlock is kept as a PlayerPrefs integer read in Start and written by UnlockExperience. Update
 * mirrors the DVD tracking flag into the volume and the idle clip, and it raycasts clicks on layer
 * 14 against three tag-named taps. Each tap starts a coroutine. The blockade sequence chains the
 * pipe-in clip, the wood blockade break and the pipe-out clip, and it turns off idle for that
 * whole time. The entrance keeps the character hidden for one second, then plays its clip and
 * shows the taps. Start also stops SceneLoader's background music.
 */
using UnityEngine;
using System.Collections;

public class SpideyController : MonoBehaviour {
	
	/// <summary>
	/// UnlockExperience tells this UI that the unlock has just happened.
	/// </summary>
	public BSTLUI			ui;
	public Animation 		spideyAnimation = null;
	public Animation 		woodBlockadeAnimation = null;
	
	public string			entranceAnimationName = null;
	public string			idleAnimationName = null;
	
	public string			spideyTrampolineAnimationName = null;
	public string			spideyCornerAnimationName = null;
	public string			spideyPipeInAnimationName = null;
	public string			spideyPipeOutAnimationName = null;
	public string			hideSpideyAnimationName = null;
	
	public AudioClip 		enterAudio = null;
	public AudioClip 		pipeInAudio = null;
	public AudioClip 		pipeOutAudio = null;
	public AudioClip 		shadowAudio = null;
	public AudioClip 		trampolineAudio = null;
	
	private AudioSource 	spideyAudioSource = null;
	
	/// <summary>
	/// Smantap1's enabled state is read in Update as the "taps are shown" flag for all three taps.
	/// </summary>
	[SerializeField]
	private Collider 		Smantap1 = null;
	[SerializeField]
	private Collider 		Smantap2 = null;
	[SerializeField]
	private Collider 		Smantap3 = null;
	
	
	// Logic stuff
	[HideInInspector]
	public bool				isUnlocked = false;
	[HideInInspector]
	public bool				hasStarted = false;
	[HideInInspector]
	public bool				spideyCanIdle = true;
	[HideInInspector]
	public bool				isFightScene = false;
	
	// Use this for initialization
	void Start () {
		spideyAudioSource = GetComponent<AudioSource>();
		
		// stop bg music
		if (SceneLoader.Instance.bgMusic != null)
			SceneLoader.Instance.bgMusic.Stop();
		
			// Only a stored value of 1 unlocks. A missing key reads as 0, so a fresh install stays
			// locked.
			if (PlayerPrefs.GetInt("dvd-sticker-unlocked") == 1) {
				isUnlocked = true;
			}
	}
	
	// Update is called once per frame
	void Update () {
		
		// While locked, Update skips the volume, idle and tap handling entirely.
		if (!isUnlocked) {
			return;
		}
		
		if (!DVDTrackableEventHandler.trackableFound) {
			spideyAudioSource.volume = 0f;
		} else {
			spideyAudioSource.volume = 1f;
		}
		
		if (spideyCanIdle && DVDTrackableEventHandler.trackableFound && !spideyAnimation.isPlaying)
			spideyAnimation.CrossFade(idleAnimationName);
		
		// In the fight scene, once the taps are hidden, this else branch still raycasts clicks,
		// but the disabled tap colliders cannot be hit.
		if (isFightScene && Smantap1.enabled) {
			ShowTaps(false);
		} else if (Input.GetButtonDown("Fire1")) {

			RaycastHit 	rayHit = new RaycastHit();
			Ray 		ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, 1 << 14)) {
				switch (rayHit.transform.tag) {
				case "SmanTap1":
					StartCoroutine(PlaySpideyJumpToCornerSequence() );
					break;
				case "SmanTap2":
					StartCoroutine(PlaySpideyTrampolineSequence() );
					break;
				case "SmanTap3":
					StartCoroutine(PlayBlockadeSequence() );
					break;

				// This tag is matched and ignored, the same as any unknown tag.
				case "spidey_sense": break;
				default: break;
				}
			}
		}
	}
	
	/// <summary>
	/// Saved at once, so Start unlocks on later runs without calling this again.
	/// </summary>
	public void UnlockExperience () {
		isUnlocked = true;
		PlayerPrefs.SetInt("dvd-sticker-unlocked", 1);
		PlayerPrefs.Save();
		ui.DVDWasJustUnlocked();
	}
	
	IEnumerator PlayEntrance () {
		Debug.Log("enter spidey...");
		hasStarted = true;
		// The renderers stay hidden for the one-second wait, so the character only appears when
		// its entrance clip starts.
		foreach (Renderer rend in spideyAnimation.GetComponentsInChildren<Renderer>(true))
			rend.enabled = false;
		
		ShowTaps(false);
		// Resets the blockade to its idle pose before the character appears.
		woodBlockadeAnimation.Play("idle");
		yield return new WaitForSeconds(1);
		
		foreach (Renderer rend in spideyAnimation.GetComponentsInChildren<Renderer>(true))
			rend.enabled = true;
		
		spideyAudioSource.clip = enterAudio;
		spideyAudioSource.Play();
		
		spideyAnimation.Play(entranceAnimationName);
		
		while (spideyAnimation.IsPlaying(entranceAnimationName))
			yield return new WaitForEndOfFrame();
		
		// Tracking is checked again because the DVD target may have been lost during the entrance.
		if (!isFightScene && DVDTrackableEventHandler.trackableFound)
			ShowTaps(true);
	
		Debug.Log("... done.");
		yield return null;
	}
	
	/// <summary>
	/// Hides or shows the three tap markers together, colliders included.
	/// </summary>
	void ShowTaps (bool show) {
		Smantap1.enabled = show;
		Smantap2.enabled = show;
		Smantap3.enabled = show;
		foreach (Renderer rend in Smantap1.GetComponentsInChildren<Renderer>(true))
			rend.enabled = show;
		foreach (Renderer rend in Smantap2.GetComponentsInChildren<Renderer>(true))
			rend.enabled = show;
		foreach (Renderer rend in Smantap3.GetComponentsInChildren<Renderer>(true))
			rend.enabled = show;
	}
	
	public IEnumerator PlaySpideyTrampolineSequence () {

		if (spideyAnimation.IsPlaying(spideyTrampolineAnimationName)) {
			yield break;
		}

		spideyAnimation.CrossFade(spideyTrampolineAnimationName);
		
		spideyAudioSource.clip = trampolineAudio;
		spideyAudioSource.Play();
		
		yield return null;
	}
	
	public IEnumerator PlaySpideyJumpToCornerSequence () {

		if (spideyAnimation.IsPlaying(spideyCornerAnimationName)) {
			yield break;
		}

		spideyAnimation.CrossFade(spideyCornerAnimationName);
		
		spideyAudioSource.clip = shadowAudio;
		spideyAudioSource.Play();
	
		yield return null;
	}
	
	public IEnumerator PlayBlockadeSequence () {

		// Returns at once if the pipe-in clip is already playing.
		if (spideyAnimation.IsPlaying(spideyPipeInAnimationName)) {
			yield break;
		}

		// Without this, Update would cross-fade to idle as soon as the pipe-in clip ended, while
		// the blockade is still breaking.
		spideyCanIdle = false;
		spideyAnimation.CrossFade(spideyPipeInAnimationName);
		
		spideyAudioSource.clip = pipeInAudio;
		spideyAudioSource.Play();
		
		woodBlockadeAnimation.Play("spiderman break");
		// The wait follows the blockade clip, not the character's clip, so pipe-out begins only
		// after the break ends.
		while (woodBlockadeAnimation.IsPlaying("spiderman break"))
			yield return new WaitForEndOfFrame();

		spideyAudioSource.clip = pipeOutAudio;
		spideyAudioSource.Play();
		// Play switches clips at once, without a cross-fade.
		spideyAnimation.Play(spideyPipeOutAnimationName);
		while (spideyAnimation.IsPlaying(spideyPipeOutAnimationName))
			yield return new WaitForEndOfFrame();
	
		// Idle is turned back on only after pipe-out finishes, so Update may again fall back to
		// the idle clip.
		spideyCanIdle = true;
		
		yield return null;
	}
	
	public void StopAllAnimations () {
		spideyAnimation.Stop();
		if (spideyAudioSource)
			spideyAudioSource.Stop();
	}
	
	/// <summary>
	/// Unlike the lizard, nothing is reparented here and there is no mask to restore.
	/// </summary>
	public void RestartScene (bool refreshOnly) {
		isFightScene = false;
		spideyCanIdle = true;
		hasStarted = false;
		
		if (refreshOnly) {
			StopAllAnimations();
			// Stopped by name, which only works because the entrance is always started with the
			// string overload.
			StopCoroutine("PlayEntrance");
			StartCoroutine("PlayEntrance");
		}
	}
	
	public void PlayEntranceWrapper () {
		StartCoroutine("PlayEntrance");
	}
}
