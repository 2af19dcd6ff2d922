/*
 * Runs the unlock screen: at start it reads three saved unlock flags, then builds a top bar, a
 * bottom strip of five target images that slide left and right, and a hidden popup with its
 * buttons. Each tracker detection reaches CheckIfTracker_CanUnlock, which marks the tracker name
 * in PlayerPrefs and then either advances the next unlock stage through UnlockNew or shows the
 * repeat popup. Stage changes are saved to PlayerPrefs and reported to the metrics controller. The
 * popup flag blocks further detections until the popup is closed. Arrow buttons and swipes both go
 * through moveSprite, which shares current_displayed with the initial layout.
 */
using UnityEngine;

public class DVD_Unlock : MonoBehaviour
{
	
	/// <summary>
	/// Unlock stages, reached in order first, second, third; read from PlayerPrefs at Start and set
	/// again in UnlockNew alongside the saved keys.
	/// </summary>
	bool First_Unlocked, Secnd_Unlocked, Third_Unlocked;
	/// <summary>
	/// True while a popup is shown; CheckIfTracker_CanUnlock returns early while it is set, and
	/// only ClosePopUp clears it.
	/// </summary>
	bool isPopUpDisplayed;
	/// <summary>
	/// Receives the face texture loaded from persistent data just before the comic scene is loaded.
	/// </summary>
	[SerializeField] Material faceMaterial;
	[SerializeField] QCARBehaviour ARCamera;
	
	[SerializeField] UIToolkit topBar;
	[SerializeField] UIToolkit popUps;
	
	/// <summary>
	/// The strip images; the one at index current_displayed is the one centred on screen.
	/// </summary>
	UISprite[] imagesTargets;
	UISprite popup_Background, unlock_Success, unlock_Failure, unlock_Done;
	UIButton left_Arrow, right_Arrow, unlock_more_picture, go_toReadComic;
	
	/// <summary>
	/// Index of the centred strip image; moveSprite keeps it between 1 and imagesTargets.Length -
	/// 1.
	/// </summary>
	int current_displayed;
	/// <summary>
	/// Vertical distance of the strip from the screen bottom; pixelsSpacing below is the horizontal
	/// gap between neighbouring images.
	/// </summary>
	int pixelsFromBottom;
	int pixelsSpacing;
	
	/// <summary>
	/// Seconds each slide animation takes.
	/// </summary>
	float ui_Duration = 0.3f;
	
	private FlurryMetricsController metrics;

	void Start()
	{
		CheckPlayerPrefsForUnlock();
		InitializeSwapingMenu();
	}
	
	void InitializeSwapingMenu()
	{
		// An object named MetricsController must exist in the scene; Find returns null otherwise
		// and the GetComponent call throws.
		metrics = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		metrics.flurryEvent("Comic Pic Taken", false, false);
		
		int howMany = 5;
		float popup_Scale = 1.4f;
		// Scaled from a 1024-pixel reference height, e.g. a 2048-pixel-high screen gives 70 * 2048
		// / 1024 = 140.
		pixelsFromBottom = (int)(70f * Screen.height / 1024f);
		current_displayed = 0;
		pixelsSpacing = 20;
		
		UISprite s = topBar.addSprite("blank-bar-horizontal-slice.png", 0, 0, -1);
		// Stretches the bar to full screen width; the back button below is sized from this bar's
		// height.
		s.setSize(Screen.width, s.height*SceneLoader.GUIScaleFactor);
		s.positionFromTopLeft(0f, 0f);
		
		UISprite logo = topBar.addSprite("appicon-webslinger.png", 0, 0, -1);
		logo.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		logo.positionFromTop(0.009f);
		
		UIButton back = UIButton.create(topBar, "icon-back.png", "icon-back.png", 0, 0, -2);
		// Keeps the icon's aspect ratio while making it 70% of the bar height, e.g. a 60x60 icon
		// on a 100-high bar becomes 70x70.
		back.setSize( (back.width * (s.height/back.height)) * 0.7f, s.height * 0.7f );
		back.parentUIObject = s;
		back.positionFromLeft(0f, 0.03f);
		back.normalTouchOffsets = new UIEdgeOffsets(30);
		
		
		UISprite popup_Box = popUps.addSprite("popup-comic-signs-box.png", 0, 0);
		// Scales the box to screen width, keeping its proportion relative to a 768-pixel-wide
		// layout.
		popup_Box.setSize(Screen.width, popup_Box.height * (Screen.width / 768.0f));
		popup_Box.positionFromBottom(0f);
		
		popup_Background = popUps.addSprite("popup-comic.png", 0, 0);
		popup_Background.scale = new Vector3(SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale);
		popup_Background.positionCenter();
		// Starts fully transparent; alphaTo over 0.01 seconds hides the popup parts until a
		// Display method fades them in.
		popup_Background.alphaTo(0.01f, 0f, Easing.Linear.easeOut);
		
		unlock_Success = popUps.addSprite("popup-comic-reveal.png", 0, 0);
		unlock_Success.scale = new Vector3(SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale);
		// Parented to the popup background so the message variants share its position; a Display
		// method fades in only the one it needs.
		unlock_Success.parentUIObject = popup_Background;
		unlock_Success.positionFromTop(0f);
		unlock_Success.alphaTo(0.01f, 0f, Easing.Linear.easeOut);
		
		unlock_Failure = popUps.addSprite("popup-comic-repeat.png", 0, 0);
		unlock_Failure.scale = new Vector3(SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale);
		unlock_Failure.parentUIObject = popup_Background;
		unlock_Failure.positionFromTop(0f);
		unlock_Failure.alphaTo(0.01f, 0f, Easing.Linear.easeOut);
		
		unlock_Done = popUps.addSprite("popup-comic-unlock.png", 0, 0);
		unlock_Done.scale = new Vector3(SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale);
		unlock_Done.parentUIObject = popup_Background;
		unlock_Done.positionFromTop(0f);
		unlock_Done.alphaTo(0.01f, 0f, Easing.Linear.easeOut);
		
		go_toReadComic = UIButton.create(popUps, "button-readcomic.png", "button-readcomic-onclick.png", 0, 0, -1);
		go_toReadComic.scale = new Vector3(SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale);
		go_toReadComic.parentUIObject = popup_Background;
		go_toReadComic.pixelsFromBottomRight(9,9);
		// Kept disabled while invisible; the Display methods enable it and ClosePopUp disables it
		// again.
		go_toReadComic.disabled = true;
		go_toReadComic.alphaTo(0.01f, 0f, Easing.Linear.easeOut);
		
		unlock_more_picture = UIButton.create(popUps, "button-revealmore.png", "button-revealmore-onclick.png", 0, 0, -1);
		unlock_more_picture.scale = new Vector3(SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale, SceneLoader.GUIScaleFactor*popup_Scale);
		unlock_more_picture.parentUIObject = popup_Background;
		unlock_more_picture.pixelsFromBottomLeft(9,9);
		unlock_more_picture.disabled = true;
		unlock_more_picture.alphaTo(0.01f, 0f, Easing.Linear.easeOut);
		
		
		
		left_Arrow = UIButton.create(popUps, "popup-comic-signs-arrow-left.png", "popup-comic-signs-arrow-left.png", 0, 0, -100);
		left_Arrow.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		left_Arrow.positionFromBottomLeft(0.1f, 0f); // to move button little bit on top
		
		// Right button positioning
		right_Arrow = UIButton.create(popUps, "popup-comic-signs-arrow-right.png", "popup-comic-signs-arrow-right.png", 0, 0, -100);
		right_Arrow.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		right_Arrow.positionFromBottomRight(0.1f, 0f); // to move button little bit on top
		
		// Sprite files are numbered from 1, so element 0 uses the first image file.
		imagesTargets = new UISprite[howMany];
		for(int i = 0; i < imagesTargets.Length; i++)
		{
			string spriteName = "popup-comic-signs" + (i + 1) + ".png";
			imagesTargets[i] = popUps.addSprite( spriteName, 0, 0, -1 );
			imagesTargets[i].scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		}
		
		// The strip starts with the second image centred, matching the lowest index moveSprite
		// allows.
		current_displayed = 1;
		rePositionSpriteAround(current_displayed);
		
		// Just to avoid checking this in Update() " Update is more important to be faster "
		right_Arrow.onTouchDown += delegate
		{
			moveSprite(false);
         };
		
		left_Arrow.onTouchDown += delegate
		{
			moveSprite(true);
		};
		
		back.onTouchDown += delegate
		{
			// Removes the swipe handler before the scene change.
			OnDisable();
			SceneLoader.loadScene("Menu");
		};
		
		unlock_more_picture.onTouchDown += delegate
		{
			// Closing the popup clears isPopUpDisplayed so the next detected target can show a
			// popup again.
			ClosePopUp();
		};
		
		go_toReadComic.onTouchDown += delegate
		{	
			//open comic
			Texture2D newTexture = new Texture2D(512,512);
			
			// load the face from persistent data; if it does not exist, go take a picture first
			if(System.IO.File.Exists(Application.persistentDataPath + "/face.png"))
			{
				byte[] bytes  = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/face.png");
				
				newTexture.LoadImage(bytes);
				newTexture.Apply();
				
				faceMaterial.mainTexture = newTexture;
				
				OnDisable();
				SceneLoader.loadScene("Comic");
			}
			else
			{
				OnDisable();
				SceneLoader.loadScene("DVD_PhotoShoot");
			}
			
		};
		
		
	}
	
	
	/// <summary>
	/// Moves the centred index one step and animates every image to its new x: the new centre goes
	/// to (Screen.width - width) / 2, images on its right are laid out from its right edge, and
	/// those on its left from its left edge, each gap being pixelsSpacing. Nothing moves when the
	/// step would leave the range 1 to Length - 1.
	/// </summary>
	void moveSprite(bool isLeft)
	{
		// I realized that after repositioning I dont want this to lose track
		if(isLeft)
		{
			// Index 0 is never centred; stepping left stops at 1.
			if(current_displayed-1 < 1) return;
			current_displayed -= 1;
		}
		else
		{
			// Stops at the last image, index 4 with five images.
			if(current_displayed+1 >= imagesTargets.Length) return;
			current_displayed += 1;
		}
		
		// E.g. screen 768 wide and image 300 wide: left edge at (768 - 300) / 2 = 234, which
		// centres it.
		float current_offset = (Screen.width - imagesTargets[current_displayed].width)/2f;
		Vector3 newPosition = new Vector3(current_offset, imagesTargets[current_displayed].localPosition.y, imagesTargets[current_displayed].localPosition.z);
		
		imagesTargets[current_displayed].positionFromTo( ui_Duration, imagesTargets[current_displayed].localPosition, newPosition, Easing.Linear.easeIn);
		
		// I realized that treating each side from current Image is better ^_^
		int current_offset_to_write = (int)((Screen.width + imagesTargets[current_displayed].width)/2f);
		for(int i = current_displayed + 1; i < imagesTargets.Length; i++)
		{
			current_offset_to_write += pixelsSpacing;
			newPosition = new Vector3(current_offset_to_write, imagesTargets[i].localPosition.y, imagesTargets[i].localPosition.z);
			
			imagesTargets[i].positionFromTo( ui_Duration, imagesTargets[i].localPosition, newPosition, Easing.Linear.easeIn);
			
			// Advances past this image so the following one starts after its right edge plus
			// spacing.
			current_offset_to_write += (int)(imagesTargets[i].width);
		}
		
		// Starting to write them from left side
		current_offset_to_write = (int)((Screen.width - imagesTargets[current_displayed].width)/2f);
		for(int i = current_displayed - 1; i >= 0; i--)
		{
			// Steps left by spacing plus this image's width, e.g. 234 - (20 + 200) = 14 for a
			// 200-wide neighbour of the centred image.
			current_offset_to_write -= (pixelsSpacing + (int)imagesTargets[i].width);
			
			newPosition = new Vector3(current_offset_to_write, imagesTargets[i].localPosition.y, imagesTargets[i].localPosition.z);
			
			imagesTargets[i].positionFromTo( ui_Duration, imagesTargets[i].localPosition, newPosition, Easing.Linear.easeIn);
		}
		
		
		
	}
	
	
	/// <summary>
	/// Places the first layout without animation: the centre image sits pixelsFromBottom above the
	/// bottom, and each other image gets an offset built from half widths plus spacing. E.g. centre
	/// 300 wide, neighbours 200 wide: first gets 150 + 20 + 100 = 270, the next 270 + 100 + 20 +
	/// 100 = 490.
	/// </summary>
	void rePositionSpriteAround(int centerElement)
	{
		imagesTargets[centerElement].pixelsFromBottom(pixelsFromBottom);
		
		int current_offset_to_write = (int)(imagesTargets[centerElement].width/2) + pixelsSpacing;
		for(int i = centerElement + 1; i < imagesTargets.Length; i++)
		{
			current_offset_to_write += (int)(imagesTargets[i].width/2);
			imagesTargets[i].pixelsFromBottom(pixelsFromBottom, current_offset_to_write);
			current_offset_to_write += (int)(imagesTargets[i].width/2) + pixelsSpacing;
		}
		
		// After I display the right side , Whole image is Hidden and start to write images, as a back
		current_offset_to_write = (int)(imagesTargets[centerElement].width/2) + pixelsSpacing;
		for(int i = centerElement - 1; i >= 0; i--)
		{
			current_offset_to_write += (int)(imagesTargets[i].width/2);
			// The left side uses the same running sum, negated.
			imagesTargets[i].pixelsFromBottom(pixelsFromBottom, -current_offset_to_write);
			current_offset_to_write += (int)(imagesTargets[i].width/2) + pixelsSpacing;
		}
		
	}
	
	
	// Start has been replaced with OnEnable or OnDisable " Register / UnRegister "
	void OnEnable() {
		 FingerGestures.OnSwipe += onSwipe;
	}

	/// <summary>
	/// Also called directly before each scene load in this class; removing a handler that is not
	/// subscribed leaves a C# event unchanged.
	/// </summary>
	void OnDisable() {
		 FingerGestures.OnSwipe -= onSwipe;
	}
	
	void onSwipe( Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity )
	{
		// Only swipes whose start y is at most one third of Screen.height are handled.
		if( startPos.y > Screen.height/3.0f ) return;
		
		switch( direction )
		{
			case FingerGestures.SwipeDirection.Left:
                moveSprite( false );
                break;
			case FingerGestures.SwipeDirection.Right:
                moveSprite( true );
                break;
		}
	}
	
	/// <summary>
	/// Any nonzero saved value counts as unlocked; missing keys read as 0.
	/// </summary>
	void CheckPlayerPrefsForUnlock()
	{
		if( PlayerPrefs.GetInt("FirstTriggerHasBeenUnlocked", 0) == 0)
			First_Unlocked = false;
		else
			First_Unlocked = true;
		
		if( PlayerPrefs.GetInt("SecondTriggerHasBeenUnlocked", 0) == 0)
			Secnd_Unlocked = false;
		else
			Secnd_Unlocked = true;
		
		if( PlayerPrefs.GetInt("ThirdTriggerHasBeenUnlocked", 0) == 0)
			Third_Unlocked = false;
		else
			Third_Unlocked = true;
	}
	
	#region PopUp DISPLAYING SECTION
	/// <summary>
	/// Shows the background, success message and both buttons, and enables both buttons.
	/// </summary>
	void DisplaySuccess()
	{
		isPopUpDisplayed=true;
		popup_Background.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		unlock_Success.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		unlock_more_picture.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		go_toReadComic.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		// This to enable touchable Sprite
		unlock_more_picture.disabled = false;
		
		go_toReadComic.disabled = false;
	}
	
	void DisplayFailure()
	{
		isPopUpDisplayed=true;
		popup_Background.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		unlock_Failure.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		unlock_more_picture.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		go_toReadComic.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		go_toReadComic.disabled = false;
		
		// This to enable touchable Sprite
		unlock_more_picture.disabled = false;
	}
	
	/// <summary>
	/// The final popup offers only the read-comic button, moved 10 pixels from the bottom; the
	/// reveal-more button is not faded in or enabled here.
	/// </summary>
	void DisplayDone()
	{
		isPopUpDisplayed=true;
		popup_Background.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		unlock_Done.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		go_toReadComic.pixelsFromBottom(10);
		go_toReadComic.alphaTo(0.5f, 1f, Easing.Linear.easeIn);
		
		// This to enable touchable Sprite
		go_toReadComic.disabled = false;
	}
	
	/// <summary>
	/// Fades out the background, both buttons and the success and repeat messages, and disables
	/// both buttons.
	/// </summary>
	void ClosePopUp()
	{
		isPopUpDisplayed=false;
		popup_Background.alphaTo(0.5f, 0f, Easing.Linear.easeOut);
		unlock_Success.alphaTo(0.5f, 0f, Easing.Linear.easeOut);
		unlock_Failure.alphaTo(0.5f, 0f, Easing.Linear.easeOut);
		unlock_more_picture.alphaTo(0.5f, 0f, Easing.Linear.easeOut);
		
		// This to disable touchable Sprite
		unlock_more_picture.disabled = true;
		
		go_toReadComic.alphaTo(0.5f, 0f, Easing.Linear.easeOut);
	
		// This to disable touchable Sprite
		go_toReadComic.disabled = true;
	}
	#endregion
	
	
	/// <summary>
	/// Each tracker name is its own PlayerPrefs key: the first time a name is seen it is set to 1
	/// and the next stage unlocks; a name already set shows the repeat popup. After the third stage
	/// every detection shows the final popup. E.g. trackers A, A, B, with the popup closed between
	/// them, give success, repeat, success.
	/// </summary>
	public void CheckIfTracker_CanUnlock(string trackerName)
	{
		if(isPopUpDisplayed) return;
		
		if(Third_Unlocked)
		{
			DisplayDone();
			return;
		}
		
		
		// Here I check If I can unlock this trackerName
		if( PlayerPrefs.GetInt( trackerName, 0 ) == 0)
		{
			PlayerPrefs.SetInt( trackerName, 1 );
			Debug.Log("Try to unlock with : " + trackerName);
			UnlockNew();
		}
		else
		{
			Debug.Log("Sorry, Already Unlocked");
			DisplayFailure();
		}
		
		
	}
	
	
	/// <summary>
	/// Unlocks the earliest stage not yet reached, so successive calls move through first, second,
	/// third; the first two show the success popup, the third the final one.
	/// </summary>
	void UnlockNew()
	{
		if(Third_Unlocked)
		{
			return;
		}
			
		
		if(!First_Unlocked)
		{
			// 1st_TrackerWasHit, reveals the 2nd Comic
			PlayerPrefs.SetInt( "FirstTriggerHasBeenUnlocked", 1);
			metrics.PageUnlock("Second Comic Page");
			First_Unlocked = true;
			// Display Unlocked PopUp
			DisplaySuccess();
		}
		else if( !Secnd_Unlocked)
		{
			// 2nd_TrackerWasHit, reveals the 3rd Comic
			PlayerPrefs.SetInt( "SecondTriggerHasBeenUnlocked", 1);
			metrics.PageUnlock("Third Comic Page");
			Secnd_Unlocked = true;
			// Display Unlocked PopUp
			DisplaySuccess();
		}
		else if(!Third_Unlocked)
		{
			// 3rd_TrackerWasHit, reveals the cover of the comic
			PlayerPrefs.SetInt( "ThirdTriggerHasBeenUnlocked", 1);
			metrics.PageUnlock("Cover");
			Third_Unlocked = true;
			// Display Unlocked PopUp, Here The Unlock Button will Take to the Comic It Self
			DisplayDone();
		}
		
	}
	
	
	
}
