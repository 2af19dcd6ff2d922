/*
 * Builds the scene's screen UI on two UIToolkit layers. The top bar holds back, refresh and logo.
 * The popup holds a three-page product carousel (0 DVD, 1 pizza, 2 both), a scan window,
 * call-to-action sprites and a fight-result overlay. Arrows, swipes and a timed auto-rotation move
 * the shared current_pop_up index. Launch hides the carousel, sets selection_made and enables the
 * image targets for the chosen page. From then on, Update hides the call-to-action and scan window
 * once the static trackableFound flag of DVDTrackableEventHandler or PizzaTrackableEventHandler
 * turns true.
 */
using UnityEngine;
using System.Collections;

public class BSTLUI : MonoBehaviour {
	
	[SerializeField]
	private UIToolkit topbar;
	[SerializeField]
	private UIToolkit pop_up;
	
	private UISprite topbar_sprite;
	private UISprite logo;
	private UISprite pop_up_bg;
	private UISprite dvd;
	private UISprite pizza_box;
	private UISprite pizza_and_dvd;
	
	private UIButton launch;
	private UIButton left_arrow;
	private UIButton right_arrow;
	private UIButton backButton;
	
	private UISprite hashmarks;
	
	private UISprite lizzard_popup;
	private UISprite DVDUnlocked;
	private UISprite PizzaDVDUnlocked;
	
	private UISprite background_popUp;
	private UISprite liz_wins;
	private UISprite spidey_wins;
	private UIButton escape_Scene;
	private UIButton refreshButton;
	
	/// <summary>
	/// Index of the visible carousel page: 0 DVD, 1 pizza, 2 both. It defaults to 0, which matches
	/// Start leaving only the DVD page opaque. LaunchButtonPressed and DVDWasJustUnlocked branch on
	/// it.
	/// </summary>
	private int current_pop_up;
	/// <summary>
	/// Set by the launch button and never cleared in this class. Once true, Update stops
	/// auto-rotating and only hides call-to-action sprites.
	/// </summary>
	private bool selection_made = false;
	
	private FlurryMetricsController metrics;
	
	public SpideyController spideyController;
	public LizardController lizardController;
	public BSTLFightController fightController;
	public GameObject[] dvdImageTargets;
	public GameObject[] pizzaImageTargets;
	
	/// <summary>
	/// Auto-rotation advances the carousel after each 3 seconds without a selection, stops after
	/// three steps, and restarts 10 seconds later.
	/// </summary>
	float timeBeforeRotatingUI = 3.0f;
	
	float rotateUICurrTime = 0.0f;
	int timesRotated = 0;
	
	void Start() {
		metrics =
			GameObject.Find("MetricsController").GetComponentInChildren<FlurryMetricsController>();
		// Begins the dwell-time event. OnDisable sends the same event name with its third argument
		// true, so the two calls bracket the time this component is active.
		metrics.flurryEvent("BSTL dwell time", true, false);
		// Do topbar
		topbar_sprite = topbar.addSprite("blank-bar-horizontal-slice.png", 0, 0);
		// The bar spans the full screen width, and its height is the sprite height scaled by
		// GUIScaleFactor.
		topbar_sprite.setSize(Screen.width, topbar_sprite.height * SceneLoader.GUIScaleFactor);
 	  	topbar_sprite.positionFromTop(0f, 0f);
		
		// Add back button to topbar
		backButton = UIButton.create(topbar, "icon-back.png", "icon-back.png", 0, 0);
		// Fits the button to 70% of the bar height while keeping its aspect ratio. For example, a
		// 50x40 button on a 100-high bar becomes 87.5x70, still 1.25:1.
		backButton.setSize(backButton.width * (topbar_sprite.height / backButton.height) * 0.7f,
			topbar_sprite.height * 0.7f);
		backButton.parentUIObject = topbar_sprite;
		backButton.positionFromLeft(0.03f);
		backButton.normalTouchOffsets = new UIEdgeOffsets(30);
		backButton.onTouchDown += delegate(UIButton sender) {
			SceneLoader.loadScene("Menu");
		};
		
		// Add refresh button to topbar
		refreshButton = UIButton.create(topbar, "button-iconretake.png", "button-iconretake.png", 0, 0);
		refreshButton.setSize(refreshButton.width * (topbar_sprite.height / refreshButton.height) * 0.7f,
			topbar_sprite.height * 0.7f);
		refreshButton.parentUIObject = topbar_sprite;
		refreshButton.positionFromRight(0.03f);
		refreshButton.normalTouchOffsets = new UIEdgeOffsets(30);
		refreshButton.onTouchDown += delegate(UIButton sender) {
			// Refresh does nothing during the fight scene or when no target is found. If both
			// flags are set, the DVD character is restarted rather than the lizard.
			if (!spideyController.isFightScene) {
				if (DVDTrackableEventHandler.trackableFound) {
					spideyController.RestartScene(true);
				} else if (PizzaTrackableEventHandler.trackableFound) {
					lizardController.RestartScene(true);
				}
			}
		};
		
		logo = topbar.addSprite("appicon-webslinger.png", 0, 0);
		logo.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		logo.parentUIObject = topbar_sprite;
		logo.positionFromCenter(0f, 0f);
		
		// Do popup
		// Background first
		pop_up_bg = pop_up.addSprite("popup-product-bg.png", 0, 0);
		pop_up_bg.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor,
			SceneLoader.GUIScaleFactor);
		pop_up_bg.positionFromCenter(0f, 0f);
		
		dvd = pop_up.addSprite("popup-product-dvd.png", 0, 0);
		dvd.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor,
			SceneLoader.GUIScaleFactor);
		dvd.parentUIObject = pop_up_bg;
		dvd.positionFromCenter(0f, 0f);
		
		pizza_box = pop_up.addSprite("popup-product-pizza.png", 0, 0);
		pizza_box.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor,
			SceneLoader.GUIScaleFactor);
		pizza_box.parentUIObject = pop_up_bg;
		pizza_box.positionFromCenter(0f, 0f);
		// A 0.001-second fade to alpha 0 hides the pizza page at once, so only the DVD page is
		// visible, matching current_pop_up 0.
		pizza_box.alphaTo(0.001f, 0.0f, Easing
                                  .Linear.easeOut);
		
		pizza_and_dvd = pop_up.addSprite("popup-product-both.png", 0, 0);
		pizza_and_dvd.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor,
			SceneLoader.GUIScaleFactor);
		pizza_and_dvd.parentUIObject = pop_up_bg;
		pizza_and_dvd.positionFromCenter(0f, 0f);
		pizza_and_dvd.alphaTo(0.001f, 0.0f, Easing
                                  .Linear.easeOut);
		
		left_arrow = UIButton.create(pop_up, "button-arrow-left.png", "button-arrow-left-onclick.png",
			0, 0);
		left_arrow.scale = new Vector3(SceneLoader.GUIScaleFactor * 1.5f, SceneLoader.GUIScaleFactor * 1.5f,
			SceneLoader.GUIScaleFactor * 1.5f);
		left_arrow.parentUIObject = pop_up_bg;
		left_arrow.positionFromLeft(0f, 0.02f);
		
		right_arrow = UIButton.create(pop_up, "button-arrow-right.png", "button-arrow-right-onclick.png",
			0, 0);
		right_arrow.scale = new Vector3(SceneLoader.GUIScaleFactor * 1.5f, SceneLoader.GUIScaleFactor * 1.5f,
			SceneLoader.GUIScaleFactor * 1.5f);
		right_arrow.parentUIObject = pop_up_bg;
		right_arrow.positionFromRight(0f, 0.02f);
		// The right arrow moves +1 and the left arrow −1, the same directions OnSwipe uses.
		right_arrow.onTouchDown += (UIButton obj) => CyclePopup(1);
		left_arrow.onTouchDown += (UIButton obj) => CyclePopup(-1);
		
		launch = UIButton.create(pop_up, "button-launch.png", "button-launch-onclick.png", 0, 0);
		launch.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		launch.parentUIObject = pop_up_bg;
		launch.positionFromBottom(0.02f, 0f);
		// Launch fires on touch-up inside, unlike the other buttons, which fire on touch-down.
		launch.onTouchUpInside += (UIButton obj) => StartCoroutine(LaunchButtonPressed());
		
		hashmarks = pop_up.addSprite("product-scanwindow.png", 0, 0);
		hashmarks.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		hashmarks.positionFromTop(0.3f, 0f);
		// The scan window stays hidden until a scene is started or the DVD is unlocked.
		hashmarks.hidden = true;
		
		lizzard_popup = pop_up.addSprite("popup-cta-pizza.png", 0, 0);
		lizzard_popup.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		lizzard_popup.positionFromBottom(0.10f, 0f);
		// Each call-to-action sprite is set to alpha 0.75 immediately and then hidden. Later code
		// only toggles hidden.
		lizzard_popup.alphaTo(0.001f, 0.75f, Easing.Linear.easeIn);
		lizzard_popup.hidden = true;
		
		DVDUnlocked = pop_up.addSprite("popup-cta-dvd.png", 0, 0);
		DVDUnlocked.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		DVDUnlocked.positionFromBottom(0.10f, 0f);
		DVDUnlocked.alphaTo(0.001f, 0.75f, Easing.Linear.easeIn);
		
		DVDUnlocked.hidden = true;
		
		PizzaDVDUnlocked = pop_up.addSprite("pop-cta-both.png", 0, 0);
		PizzaDVDUnlocked.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		PizzaDVDUnlocked.positionFromBottom(0.10f, 0f);
		PizzaDVDUnlocked.alphaTo(0.001f, 0.75f, Easing.Linear.easeIn);
		PizzaDVDUnlocked.hidden = true;
		
		background_popUp = pop_up.addSprite("popup-comic.png", 0, 0);
		background_popUp.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		background_popUp.positionCenter();
		background_popUp.hidden = true;
		
		// The result sprites and the play-again button are parented to the comic background and
		// stay hidden until FightEnded.
		liz_wins = pop_up.addSprite("popup-product-lizardwins.png", 0, 0, -1);
		liz_wins.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		liz_wins.parentUIObject = background_popUp;
		liz_wins.positionFromTop(0f);
		liz_wins.hidden = true;
		
		spidey_wins = pop_up.addSprite("popup-product-spideywins.png", 0, 0, -1);
		spidey_wins.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		spidey_wins.parentUIObject = background_popUp;
		spidey_wins.positionFromTop(0f);
		spidey_wins.hidden = true;
		
		escape_Scene = UIButton.create(pop_up, "button-playagain.png",
			"button-playagain-onclick.png", 0, 0, -1);
		escape_Scene.scale = Vector3.one * SceneLoader.GUIScaleFactor;
		escape_Scene.parentUIObject = background_popUp;
		escape_Scene.pixelsFromBottom(10);
		escape_Scene.hidden = true;
		// Disabled as well as hidden, so the invisible button cannot receive touches before a
		// fight ends.
		escape_Scene.disabled = true;
		// Clears the result overlay first, then restarts the fight. It passes true only while a
		// DVD target is currently found.
		escape_Scene.onTouchDown += delegate(UIButton sender) {
			HideGameEndUI();
			if (DVDTrackableEventHandler.trackableFound)
			{
				fightController.RestartScene(true);
			}
			else
			{
				fightController.RestartScene(false);
			}
		};
	}
	
	void OnEnable() {;
		// Subscribes to swipes while enabled; OnDisable removes the handler.
		FingerGestures.OnSwipe += OnSwipe;
	}
	
	void OnDisable() {
		FingerGestures.OnSwipe -= OnSwipe;
		
		metrics.flurryEvent("BSTL dwell time", true, true);
		
		// Resets the shared flag, so the next fight entrance again requires the pizza target to be
		// found.
		DVDTrackableEventHandler.fightSceneHasPlayedOnce = false;
	}
	
	void OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity) {
		switch (direction) {
		case FingerGestures.SwipeDirection.Left:
			// A left swipe maps to −1 like the left arrow, and a right swipe to +1.
			CyclePopup(-1);
			break;
		
		case FingerGestures.SwipeDirection.Right:
			CyclePopup(1);
			break;
		}
	}
	
	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			// Any tap or click sets the count to the limit of 3, which pauses auto-rotation until
			// the restart coroutine resets it.
			timesRotated = 3;
		}
		
		if (!selection_made) {
			rotateUICurrTime += Time.deltaTime;
			// Rotation happens only while fewer than three rotations have run and more than 3
			// seconds have passed. Example: steps at about 3, 6 and 9 seconds reach the count of
			// 3. A restart coroutine then resets the count and timer 10 seconds later, and the
			// cycle begins again.
			if (timesRotated < 3 && rotateUICurrTime > timeBeforeRotatingUI) {
				rotateUICurrTime = 0.0f;
				RotatePopupUI();
			} else if (timesRotated >= 3) {
				StartCoroutine(RestartPopupUIRotation());
			}
		} else {
			// After launch, finding a DVD target hides the DVD and combined call-to-action sprites
			// and the scan window. The pizza branch below does the same for the pizza and combined
			// sprites.
			if (DVDTrackableEventHandler.trackableFound) {
				if (!DVDUnlocked.hidden || !PizzaDVDUnlocked.hidden) {
					DVDUnlocked.hidden = true;
					PizzaDVDUnlocked.hidden = true;
					hashmarks.hidden = true;
				}
			}
			
			if (PizzaTrackableEventHandler.trackableFound) {
				if (!lizzard_popup.hidden || !PizzaDVDUnlocked.hidden) {
					lizzard_popup.hidden = true;
					PizzaDVDUnlocked.hidden = true;
					hashmarks.hidden = true;
				}
			}
		}
	}
	
	/// <summary>
	/// One auto-rotation step always moves forward, from DVD to pizza to both.
	/// </summary>
	void RotatePopupUI() {
		CyclePopup(1);
		timesRotated++;
	}
	
	IEnumerator RestartPopupUIRotation() {
		// Both the count and the timer are reset only after the 10-second wait.
		yield return new WaitForSeconds(10.0f); 
		timesRotated = 0;
		rotateUICurrTime = 0.0f;
	}
	
	/// <summary>
	/// Shows the call-to-action for the current page: the DVD sprite on page 0, the combined sprite
	/// on page 2, and none on page 1. It always shows the scan window and enables the DVD targets,
	/// and enables the pizza targets only on page 2.
	/// </summary>
	public void DVDWasJustUnlocked() {
		metrics.flurryEvent("DVD Sticker Unlock Activation", false, false);
		
		if (current_pop_up == 0) {
			DVDUnlocked.hidden = false;
		} else if (current_pop_up == 2) {
			PizzaDVDUnlocked.hidden = false;
		}
		
		hashmarks.hidden = false;
		
		EnableDVDImageTargets(true);
		
		if (current_pop_up == 2) {
			EnablePizzaImageTargets(true);
		}
	}
	
	/// <summary>
	/// Moves around a three-page ring with a 0.5-second cross-fade. A negative movement goes
	/// 0→2→1→0 and a positive one goes 0→1→2→0. Zero changes nothing but still logs.
	/// </summary>
	void CyclePopup(int movement) {
		float fade_time = 0.5f;
		if (movement < 0) { // Swipe left
			switch (current_pop_up) {
			case 0: // Cycle from DVD to both
				current_pop_up = 2;
				pizza_and_dvd.alphaTo(fade_time, 1.0f, Easing.Linear.easeIn);
				dvd.alphaTo(fade_time, 0.0f, Easing.Linear.easeOut);
				break;
			case 1: // Cycle from Pizza to DVD
				current_pop_up = 0;
				dvd.alphaTo(fade_time, 1.0f, Easing.Linear.easeIn);
				pizza_box.alphaTo(fade_time, 0.0f, Easing.Linear.easeOut);
				break;
			case 2: // Cycle from both to Pizza
				current_pop_up = 1;
				pizza_and_dvd.alphaTo(fade_time, 0.0f, Easing.Linear.easeOut);
				pizza_box.alphaTo(fade_time, 1.0f, Easing.Linear.easeIn);
				break;
			}
		} else if (movement > 0) { // Swipe right
			switch (current_pop_up) {
			case 0: // Cycle from DVD to Pizza
				current_pop_up = 1;
				pizza_box.alphaTo(fade_time, 1.0f, Easing.Linear.easeIn);
				dvd.alphaTo(fade_time, 0.0f, Easing.Linear.easeOut);
				break;
			case 1: // Cycle from Pizza to both
				current_pop_up = 2;
				pizza_and_dvd.alphaTo(fade_time, 1.0f, Easing.Linear.easeIn);
				pizza_box.alphaTo(fade_time, 0.0f, Easing.Linear.easeOut);
				break;
			case 2: // Cycle from both to DVD
				current_pop_up = 0;
				pizza_and_dvd.alphaTo(fade_time, 0.0f, Easing.Linear.easeOut);
				dvd.alphaTo(fade_time, 1.0f, Easing.Linear.easeIn);
				break;
			}
		}
		
		Debug.Log("Current popup: " + current_pop_up);
	}
	
	IEnumerator LaunchButtonPressed() {
		// ShowPopupUI(false) leaves current_pop_up unchanged, so the switch below still sees the
		// page that was showing when launch was pressed.
		ShowPopupUI(false);
		selection_made = true;
		
		switch (current_pop_up) {
		case 0:
			refreshButton.hidden = false;
			StartDVDScene();
			break;
		case 1:
			refreshButton.hidden = false;
			StartPizzaScene();
			break;
		case 2:
			// Refresh is hidden for the combined fight scene; its handler also ignores fight
			// scenes.
			refreshButton.hidden = true;
			StartPizzaDVDScene();
			break;
		}
		
		// Stops both characters' animations after the chosen scene has been restarted.
		spideyController.StopAllAnimations();
		lizardController.StopAllAnimations();
		
		// All work happens before this single yield, so the coroutine finishes within one frame
		// step.
		yield return null;
	}
	
	void StartDVDScene() {
		// The DVD scene restarts only the spider character and enables DVD targets while turning
		// the pizza targets off.
		spideyController.RestartScene(false);
//		DVD Scene
		DVDUnlocked.hidden = false;
		hashmarks.hidden = false;
		EnableDVDImageTargets(true);
		EnablePizzaImageTargets(false);
	}
	
	void StartPizzaScene() {
		lizardController.RestartScene(false);
//		Pizza Scene
		EnablePizzaImageTargets(true);
		EnableDVDImageTargets(false);
		lizzard_popup.hidden = false;
		hashmarks.hidden = false;
	}
	
	void StartPizzaDVDScene() {
		PizzaDVDUnlocked.hidden = false;
		hashmarks.hidden = false;
		fightController.RestartScene(false);
		EnableDVDImageTargets(true);
		EnablePizzaImageTargets(true);
		// Setting isFightScene on both controllers sends the DVD handler's found path to the fight
		// entrance and makes refresh ignore presses.
		spideyController.isFightScene = true;
		lizardController.isFightScene = true;
	}
	
	/// <summary>
	/// Each object in the array needs both an ImageTargetBehaviour and a DVDTrackableEventHandler;
	/// the pizza version needs a PizzaTrackableEventHandler instead.
	/// </summary>
	void EnableDVDImageTargets(bool enable) {
		foreach (GameObject t in dvdImageTargets) {
			t.GetComponent<ImageTargetBehaviour>().enabled = enable;
			t.GetComponent<DVDTrackableEventHandler>().enabled = enable;
		}
	}
	
	void EnablePizzaImageTargets(bool enable) {
		foreach (GameObject t in pizzaImageTargets) {
			t.GetComponent<ImageTargetBehaviour>().enabled = enable;
			t.GetComponent<PizzaTrackableEventHandler>().enabled = enable;
		}
	}
	
	/// <summary>
	/// First forces all three pages to alpha 0 instantly, then sets their visibility. When showing,
	/// it fades only the DVD page back in and resets current_pop_up to 0, so the index matches the
	/// visible page.
	/// </summary>
	void ShowPopupUI(bool show) {
		launch.hidden = !show;
		launch.disabled = !show;
		left_arrow.hidden = !show;
		right_arrow.hidden = !show;
		left_arrow.disabled = !show;
		right_arrow.disabled = !show;
		dvd.alphaTo(0.001f, 0.0f, Easing.Linear.easeOut);
		pizza_and_dvd.alphaTo(0.001f, 0.0f, Easing
                             .Linear.easeOut);
		pizza_box.alphaTo(0.001f, 0.0f, Easing.Linear.easeOut);
		dvd.hidden = !show;
		pizza_box.hidden = !show;
		pizza_and_dvd.hidden = !show;
		if (show) {
			dvd.alphaTo(0.001f, 1.0f, Easing.Linear.easeIn);
			current_pop_up = 0;
		}
		pop_up_bg.hidden = !show;
	}
	
	/// <summary>
	/// Shows the comic background with exactly one winner sprite, then enables the play-again
	/// button.
	/// </summary>
	public void FightEnded(bool spideyWon) {
		background_popUp.hidden = false;
		escape_Scene.hidden = false;
		
		if (spideyWon) {
			spidey_wins.hidden = false;
		} else {
			liz_wins.hidden = false;
		}
		
		escape_Scene.disabled = false;
	}
	
	/// <summary>
	/// Hides both winner sprites whichever one was shown, and disables play-again again.
	/// </summary>
	public void HideGameEndUI() {
		spidey_wins.hidden = true;
		liz_wins.hidden = true;
		escape_Scene.hidden = true;
		escape_Scene.disabled = true;
		background_popUp.hidden = true;
	}
}
