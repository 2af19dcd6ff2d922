/*
 * Runs an augmented-reality fight between two animated characters. PlayEntrance stages the
 * entrance, then a chain of coroutines plays rounds until one side reaches five points and reports
 * the result to ui. Each round opens a short window in which Update turns a tap on the
 * spidey-sense object into a win; without that tap the round is lost. Round outcomes, recovery and
 * score checks hand control on by starting the next coroutine. Update mutes the fight audio
 * whenever neither tracker flag is set.
 */
using UnityEngine;
using System.Collections;

public class BSTLFightController : MonoBehaviour {

	public Animation spideyAnimation;
	public Animation lizardAnimation;
	public Animation woodBlockadeAnimation;
	public Animation spideySenseAnimation;
	public Transform spideyParent;
	public Transform lizardParent;
	public BSTLUI ui;

	//Audio files that will be played during a fight
	public AudioClip lizardEnterAudio;
	public AudioClip lungeSpideyWin;
	public AudioClip lungeSpideyLose;
	public AudioClip scratchSpideyWin;
	public AudioClip scratchSpideyLose;
	public AudioClip spideyWins;
	public AudioClip lizardWins;

	//Controllers
	public SpideyController spideyController;
	public LizardController lizardController;

	//Names and properties of several objects in the animations
	public string lizardExitLizardEnvAnimationName ;
	public string lizardEnterSpideyEnvAnimationName;
	public string blockadeAnimationName;

	[HideInInspector] 
	public bool hasStarted = false;
	/// <summary>
	/// True only while the sense clip plays during a round; Update accepts taps only then.
	/// </summary>
	bool userCanPressSpideySense = false;
	/// <summary>
	/// Set by a tap inside the window and read after the window closes; only the win branches clear
	/// it.
	/// </summary>
	bool spideySensePressedInTime = false;
	/// <summary>
	/// Set by losing outcomes so that check_score plays the recovery clip before the next round.
	/// </summary>
	bool spideyShouldRecover = false;
	
	/// <summary>
	/// Score counters; check_score ends the fight when either one reaches five.
	/// </summary>
	int number_of_wins = 0;
	int number_of_losses = 0;
	
	AudioSource fightAudioSource;
	public Transform spideySenseParent;

	#region LIFE-CYCLE

	DeviceOrientation currentOrientation = 0;
	void Start () {

	
		fightAudioSource  = 			GetComponent<AudioSource>();
		currentOrientation = DeviceOrientation.Portrait;
	}
	
	void Update () {

		// The clip keeps playing while the tracked target is lost; only its volume follows the
		// tracker flags.
		if (PizzaTrackableEventHandler.trackableFound || DVDTrackableEventHandler.trackableFound) {
			fightAudioSource.volume = 1;
		}
		else {
			fightAudioSource.volume = 0;
		}

		if (userCanPressSpideySense && Input.GetButtonDown("Fire1")) {
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The mask 1<<14 limits the ray to colliders on layer 14.
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, (1<<14))){
				Debug.Log(hit.transform.tag) ;
				string tag = hit.transform.tag;
				switch (tag){
				case "spidey_sense":
					spideySensePressedInTime = true;
					break;
				default:
					break;
				}

			}
		}
	}

	/// <summary>
	/// Steps the z rotation by 10 degrees per frame, starting from 0 and moving toward zValue. For
	/// 90 it sets 0, 10, ..., 90 and stops once the value reaches 100. A zValue of 0 instead turns
	/// back from the current angle.
	/// </summary>
	private IEnumerator RotateSpideySenseTo(float zValue){
		float currZValue = 0;
		
		float rotationDelta = 10;
		if (zValue > 0){
			while (currZValue <= zValue){
				spideySenseParent.localRotation = Quaternion.Euler(0,0,currZValue);
				currZValue += rotationDelta;
				yield return new WaitForEndOfFrame();
			}
		}else if (zValue < 0){
			while (currZValue >= zValue){
				spideySenseParent.localRotation = Quaternion.Euler(0,0,currZValue);
				currZValue -= rotationDelta;
				yield return new WaitForEndOfFrame();
			}
		}else {
			currZValue = spideySenseParent.localRotation.eulerAngles.z;
			Debug.Log("Current value: " + currZValue);
			// eulerAngles reports angles in 0 to 360, so a -90 turn reads back as about 270. That
			// case keeps rising to 360 and snaps to 0, taking the short way round. Any other angle
			// counts down, for example 90, 80, ..., 0.
			if (currZValue > 269 && currZValue < 271){
				while (currZValue <= 360){
					spideySenseParent.localRotation = Quaternion.Euler(0,0,currZValue);
					currZValue += rotationDelta;
					yield return new WaitForEndOfFrame();
				}
				spideySenseParent.localRotation = Quaternion.Euler(0,0,0);
			}else {
				while (currZValue >= 0){
					spideySenseParent.localRotation = Quaternion.Euler(0,0,currZValue);
					currZValue -= rotationDelta;
					yield return new WaitForEndOfFrame();
				}
			}
		}

	}
	#endregion

	#region ENTRANCE
	public IEnumerator PlayEntrance(){
		if (Application.isEditor) spideyController.hasStarted = false;
		hasStarted = true;
		spideyController.PlayEntranceWrapper();

		//"Lizard Exit Lizard Env"
		lizardAnimation.Play(lizardExitLizardEnvAnimationName);

		while (lizardAnimation.isPlaying){
			yield return new WaitForEndOfFrame();
		}

		// The lizard is hidden while it moves under spidey's parent. It is shown again only after
		// spidey's entrance clip has finished.
		foreach (Renderer r in lizardAnimation.GetComponentsInChildren<Renderer>(true)){
			r.enabled = false;
		}

		// Local position and scale are reset after reparenting so the lizard sits at the origin of
		// its new parent.
		lizardAnimation.transform.parent = spideyParent;
		lizardAnimation.transform.localPosition = Vector3.zero;
		lizardAnimation.transform.localScale = Vector3.one;

		while (spideyAnimation.isPlaying){
			yield return new WaitForEndOfFrame();
		}

		foreach (Renderer r in lizardAnimation.GetComponentsInChildren<Renderer>(true)){
			r.enabled = true;
		}

		//"Lizard Enter Spidey Env"
		lizardAnimation.Play(lizardEnterSpideyEnvAnimationName);
		woodBlockadeAnimation.Play(blockadeAnimationName);

		fightAudioSource.clip = lizardEnterAudio;
		fightAudioSource.Play();


		while (lizardAnimation.isPlaying){
			yield return new WaitForEndOfFrame();
		}

		// The sense object becomes active only once the lizard's entrance clip ends; StopAll
		// deactivates it again.
		spideySenseAnimation.gameObject.SetActiveRecursively(true);
		spideySenseAnimation.Play("idle");

		StartCoroutine(PlayRandomFightAnimation());

		yield return null;
	}
	#endregion

	#region FIGHT
	IEnumerator PlayRandomFightAnimation(){
	
		// Random pause before the sense window opens.
		yield return new WaitForSeconds(Random.Range(0.3f, 0.7f));

		userCanPressSpideySense = true;
		spideySenseAnimation.Play("sense");
		yield return new WaitForSeconds(spideySenseAnimation["sense"].length);
		userCanPressSpideySense = false;

		// The integer overload excludes its upper bound, so this yields only 1 or 2, meaning lunge
		// or scratch.
		switch (Random.Range(1,3)) {
		case 1:
			Debug.Log ("1");
			if (spideySensePressedInTime){
				StartCoroutine(lunge_spidey_win_animations());
				// Clearing the flag readies the next round; on a loss it is already false.
				spideySensePressedInTime = false;
			}else {
				StartCoroutine(lunge_spidey_loose_animations());
			}
			break;
		case 2:
			Debug.Log ("2");
			if (spideySensePressedInTime){
				StartCoroutine(scratch_spidey_win_animations());
				spideySensePressedInTime = false;
			}else {
				StartCoroutine(scratch_spidey_loose_animations());
			}
			break;
		}
		yield return null;
	}

	IEnumerator lunge_spidey_win_animations() {
		number_of_wins++;
		spideyAnimation.Play ("Lunge ASP win");
		lizardAnimation.Play ("Lunge Lizard Loose");
		if (fightAudioSource.enabled) {
			fightAudioSource.clip = lungeSpideyWin;
			fightAudioSource.Play ();
		}
		// Waits on the lizard's clip here, while the scratch loss waits on spidey's clip instead.
		yield return new WaitForSeconds(lizardAnimation["Lunge Lizard Loose"].length);
		spideyAnimation.animation.Play ("ASP Idle");
		lizardAnimation.animation.Play ("Lizard Idle");
		StartCoroutine(check_score());
	}
	
	IEnumerator lunge_spidey_loose_animations() {
		number_of_losses++;
		spideyAnimation.Play ("Lunge ASP Loose");
		lizardAnimation.Play ("Lunge Lizard Win");

		//Play audio of lizard spit and spidey's defeat
		if (fightAudioSource.enabled) {
			fightAudioSource.clip = lungeSpideyLose;
			fightAudioSource.Play ();
		}
		
		yield return new WaitForSeconds(lizardAnimation["Lunge Lizard Win"].length);

		// The recovery itself runs in check_score, and only if the fight continues.
		spideyShouldRecover = true;


		StartCoroutine(check_score());
	}
	
	IEnumerator scratch_spidey_win_animations() {
		number_of_wins++;
		spideyAnimation.Play ("Scratch ASP win");
		lizardAnimation.Play ("Scratch Lizard loose");

		if (fightAudioSource.enabled) {
			fightAudioSource.clip = scratchSpideyWin;
			fightAudioSource.Play ();
		}
		
		yield return new WaitForSeconds(lizardAnimation["Scratch Lizard loose"].length);
		spideyAnimation.Play ("ASP Idle");
		lizardAnimation.Play ("Lizard Idle");

		StartCoroutine(check_score());
	}
	
	IEnumerator scratch_spidey_loose_animations() {
		number_of_losses++;
		spideyAnimation.Play ("Scratch ASP loose");
		lizardAnimation.Play ("Scratch Lizard win");

		if (fightAudioSource.enabled) {
			fightAudioSource.clip = scratchSpideyLose;
			fightAudioSource.Play ();
		}
		yield return new WaitForSeconds(spideyAnimation["Scratch ASP loose"].length);

		spideyShouldRecover = true;
		
		StartCoroutine(check_score());
	}

	IEnumerator check_score(){
		// The first side to reach five ends the fight; below that, the next round starts from
		// here.
		int totalWinsOrLosses = 5;
		if (number_of_wins < totalWinsOrLosses && number_of_losses < totalWinsOrLosses){

			if (spideyShouldRecover){
				spideyShouldRecover = false;
				spideyAnimation.Play("ASP recovery");
				yield return new WaitForSeconds(spideyAnimation["ASP recovery"].length);
			}

			spideyAnimation.Play ("ASP Idle");
			lizardAnimation.Play ("Lizard Idle");
			
			StartCoroutine(PlayRandomFightAnimation());
		} else if (number_of_wins == totalWinsOrLosses) {
			spideyAnimation.Play ("Exit ASP Win");
			lizardAnimation.Play ("Exit Lizard loose");
			if (fightAudioSource.enabled) {
				fightAudioSource.clip = spideyWins;
				fightAudioSource.Play ();
			}

			spideyController.spideyCanIdle = false;
			lizardController.lizardCanIdle = false;

			yield return new WaitForSeconds(lizardAnimation["Exit Lizard loose"].length);

			ui.FightEnded(true);

		} else if (number_of_losses == totalWinsOrLosses) {

			spideyController.spideyCanIdle = false;
			lizardController.lizardCanIdle = false;

			spideyAnimation.Play("ASP Floor KO");
			yield return new WaitForSeconds(spideyAnimation["ASP Floor KO"].length);

			ui.FightEnded(false);
		}

		yield return null;
	}
	#endregion

	/// <summary>
	/// Resets the score and the lizard's placement. With playAnimations true it replays the
	/// entrance, which starts a new round chain.
	/// </summary>
	public void RestartScene(bool playAnimations){

		//Reset scores
		number_of_wins = 0;
		number_of_losses = 0;
		
		hasStarted = false;

		//Lizard goes back to its own parent
		lizardAnimation.transform.parent = lizardParent;
		lizardAnimation.transform.localPosition = Vector3.zero;
		lizardAnimation.transform.localScale = Vector3.one;

		if (playAnimations) StartCoroutine(PlayEntrance());
	}

	/// <summary>
	/// Stops the sound, all three animations and every coroutine on this component. Because each
	/// round stage is started here, this halts the chain at whatever stage it has reached.
	/// </summary>
	public void StopAll(){
		Debug.Log("STOP ALL");

		//Stop all audio
		fightAudioSource.Stop();

		//Stop all animations
		spideyAnimation.Stop();
		lizardAnimation.Stop();
		spideySenseAnimation.Stop();
		spideySenseAnimation.gameObject.SetActiveRecursively(false);

		//Stop the fight rounds
		StopAllCoroutines();
	}
	
	
}
