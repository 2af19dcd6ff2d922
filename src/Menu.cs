/*
 * Runs the main menu scene. Start builds a 2D overlay with a top bar, a settings popup and a
 * more-apps popup, and Update handles taps on the 3D menu by raycasting from the main camera. A
 * press lights the matching "on" renderer and stores the hit object's name. A release runs that
 * button's action only if it hits the same object, and then every highlight is turned off. The
 * static isFromSubMenu flag keeps the submenu state across scene loads, so Awake and Start can
 * reopen the submenu when the menu loads again.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	public AudioSource swooshIn;

	public AudioSource swooshOut;

	//Top Bar
	public UIToolkit topbar;

	public UIToolkit blankPopups;

	public UIToolkit moreApps;

	public UIToolkit moreAppsBG;

	private UISprite apps;

	private UISprite label;

	private UIButton close;

	private UISprite divisor;

	private UIButton gameLoft;

	public UISprite topBarMainText;

	public UIButton settingsButton;

	public UIButton backButton;

	//Settings Popup.
	private UISprite overlay;

	private UISprite frame;

	private UIButton closeButton;

	private UIButton fbButton;

	private UIButton twitterButton;

	private UIButton supportButton;

	private UIButton bannerAd;

	private UISprite walmartAd;

	private bool isPopupVisible;

	/// <summary>
	/// Static, so it keeps its value while other scenes load. ShowSubmenu sets it and HideSubmenu
	/// clears it. On the next load of the menu, Awake replays the open animation and Start fades
	/// the ads out and shows the back button.
	/// </summary>
	public static bool isFromSubMenu = false;

	public Transform menu3d;

	public MeshRenderer more_apps_button;

	public MeshRenderer web_shooter_button;

	public MeshRenderer bring_spidey_to_life_button;

	public MeshRenderer read_comic_button;

	public MeshRenderer reveal_more_pages_button;

	public MeshRenderer reveal_more_pages_button_off;

	public MeshRenderer comicButtonOn;

	public MeshRenderer comicFaceCapture;

	public BoxCollider moreAppsCollider;

	/// <summary>
	/// Awake sets this to true, so the reveal-more-pages case in Update never lights its button.
	/// </summary>
	private bool All_hasBeenUnlocked;

	/// <summary>
	/// Name of the object hit by the last press. The release compares its own hit against it, so
	/// dragging from one button to another does nothing.
	/// </summary>
	private string highlightedButton;

	private FlurryMetricsController flurry;

	/// <summary>
	/// Only the settings popup sets this, and while it is true Update returns before any raycast.
	/// isPopupVisible is set by both popups.
	/// </summary>
	private bool isSettingsVisible;

	[SerializeField]
	private Material faceMaterial;

	/// <summary>
	/// Unity calls this after a scene loads. The music source lives on SceneLoader, so the check
	/// keeps a track that is already playing from restarting.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (!SceneLoader.Instance.bgMusic.isPlaying)
		{
			SceneLoader.Instance.bgMusic.Play();
		}
	}

	void Awake()
	{
		// Runs before Start, so GoBackToSubmenu starts the open animation, or loads the photo
		// scene, before the 2D overlay is built.
		if (isFromSubMenu)
		{
			GoBackToSubmenu();
		}

		// The reveal-more-pages button and its off state are hidden, and the off collider is
		// disabled so no raycast can reach it. The three PlayerPrefs flags are written as unlocked
		// on every load.
		reveal_more_pages_button.renderer.enabled = false;
		reveal_more_pages_button_off.renderer.enabled = false;
		reveal_more_pages_button_off.collider.enabled = false;
		All_hasBeenUnlocked = true;
		PlayerPrefs.SetInt("FirstTriggerHasBeenUnlocked", 1);
		PlayerPrefs.SetInt("SecondTriggerHasBeenUnlocked", 1);
		PlayerPrefs.SetInt("ThirdTriggerHasBeenUnlocked", 1);

		// Receives the label of the tapped button in the web shooter download alert.
		// DownloadWebShooter compares it to "Download Now", so that string and the label passed to
		// showAlert must stay equal.
		// OnDestroy removes it, so only the menu on screen answers.
		EtceteraAndroidManager.alertButtonClickedEvent += DownloadWebShooter;
	}

	void Start()
	{
		
		// Needs a scene object named MetricsController that carries FlurryMetricsController. The
		// tap handlers below call flurry without a null check.
		flurry = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		
		UISprite topbarBG = topbar.addSprite("blank-bar-horizontal-slice.png");
		// The bar spans the full screen width, and its texture height is scaled by GUIScaleFactor.
		topbarBG.setSize (Screen.width, topbarBG.height * SceneLoader.GUIScaleFactor);
		topbarBG.positionFromTopLeft (0, 0);
		
		//MoreApps Popup.
		apps = moreAppsBG.addSprite("popup-photo-low.png");
		// The popup background is drawn at twice the GUI scale. The header, divisor, store button
		// and close button are parented to it, so their positionFrom calls place them relative to
		// the background.
		apps.scale = new Vector3(SceneLoader.GUIScaleFactor*2, 
		                                              SceneLoader.GUIScaleFactor*2, 
		                                              SceneLoader.GUIScaleFactor*2);
		label = moreApps.addSprite("popup-moreapps-header.png");
		label.scale = new Vector3(SceneLoader.GUIScaleFactor, 
		                               SceneLoader.GUIScaleFactor, 
		                               SceneLoader.GUIScaleFactor);
		label.parentUIObject = apps;
		label.positionFromTop (0);
		
		divisor = moreApps.addSprite("popup-moreapps-divisor.png");
		divisor.scale = new Vector3(SceneLoader.GUIScaleFactor, 
		                             SceneLoader.GUIScaleFactor, 
		                             SceneLoader.GUIScaleFactor);
		divisor.parentUIObject = apps;
		divisor.positionFromTop (0.53f);
		
		gameLoft = UIButton.create(moreApps, "popup-moreapps-gameloft.png", "popup-moreapps-gameloft.png", 0, 0);
		gameLoft.parentUIObject = apps;
		gameLoft.scale = new Vector3(SceneLoader.GUIScaleFactor, 
		                                 SceneLoader.GUIScaleFactor, 
		                                 SceneLoader.GUIScaleFactor);
		gameLoft.positionFromTopLeft (0.125f, 0.02f);
		gameLoft.onTouchDown += delegate(UIButton a) 
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Gameloft#?t=W251bGwsbnVsbCxudWxsLDEsImNvbS5nYW1lbG9mdC5hbmRyb2lkLkFOTVAuR2xvZnRMVk1LIl0");
			flurry.flurryEvent("Gameloft App Redirect", false, false);
		};
		apps.positionCenter ();
		
		close = UIButton.create(moreApps, "button-2x.png", "button-2x.png", 0, 0);
		close.scale = new Vector3(SceneLoader.GUIScaleFactor * 0.8f, 
		                               SceneLoader.GUIScaleFactor* 0.8f, 
		                               SceneLoader.GUIScaleFactor* 0.8f);
		close.parentUIObject = apps;
		close.positionFromTopRight(0f, 0.01f);
		
		//NORMAL TOUCH: Represents the area around the sprite that you can touch to activate it. This is in addition to the sprites bounds. Negative values stretch the touchable area.
		//HIGHLIGHTED TOUCH: Represents the area around the sprite that has to be kept touching it to stay highlighted. This is in addition to the sprites bounds. Negative values stretch the touchable area.
		close.normalTouchOffsets = new UIEdgeOffsets(10);
		close.onTouchDown += delegate(UIButton sender)
		{
			HidePopup();
		};

		// Every more-apps piece starts hidden, and DisplayPopup("MoreApps") shows them again.
		apps.hidden = true;
		label.hidden = true;
		divisor.hidden = true;
		gameLoft.hidden = true;
		close.hidden = true;
		
		topBarMainText = topbar.addSprite("appicon-webslinger.png");
		topBarMainText.scale = new Vector3(SceneLoader.GUIScaleFactor , 
		                               SceneLoader.GUIScaleFactor , 
		                               SceneLoader.GUIScaleFactor );
		topBarMainText.positionFromTop (0.009f);

		settingsButton = UIButton.create(topbar, "icon-gear.png", "icon-gear.png", 0, 0);
		settingsButton.scale = new Vector3(SceneLoader.GUIScaleFactor, 
		                                   SceneLoader.GUIScaleFactor, 
		                                   SceneLoader.GUIScaleFactor);
		settingsButton.positionFromTopRight (0.009f, 0.03f);
		
		settingsButton.normalTouchOffsets = new UIEdgeOffsets(30);
		settingsButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		
		settingsButton.onTouchDown += delegate(UIButton sender)
		{
			DisplayPopup ("Settings");
		};
		
		//Settings popup.
		overlay = blankPopups.addSprite("BG_Overlay.png");
		// The overlay covers the whole screen behind either popup.
		overlay.setSize (Screen.width, Screen.height);
		
		frame = blankPopups.addSprite("popup-settings.png");
		frame.positionCenter ();
		
		
		float closeButtonOffset = 1.5f;
		closeButton = UIButton.create(blankPopups, "button-2x.png", "button-2x.png", 0, 0);
		
		//NORMAL TOUCH: Represents the area around the sprite that you can touch to activate it. This is in addition to the sprites bounds. Negative values stretch the touchable area.
		//HIGHLIGHTED TOUCH: Represents the area around the sprite that has to be kept touching it to stay highlighted. This is in addition to the sprites bounds. Negative values stretch the touchable area.
		closeButton.scale = Vector3.one * closeButtonOffset;
		closeButton.parentUIObject = frame;
		closeButton.positionFromTopRight(0.01f, 0.02f);
		closeButton.onTouchUpInside +=  delegate(UIButton sender)
		{
			HidePopup();
		};
		
		closeButton.normalTouchOffsets = new UIEdgeOffsets(10);
		
		//FB Button.
		fbButton = UIButton.create(blankPopups, "popup-settings-fb.png", "popup-settings-fb-on.png", 0, 0);
		fbButton.parentUIObject = frame;
		fbButton.positionFromCenter (-0.22f, 0);
		
		fbButton.onTouchUpInside +=  delegate(UIButton sender)
		{
			SocialNetworking.Instance.FacebookLogin ();
		};
		
		//Twitter
		twitterButton = UIButton.create(blankPopups, "settings-twitter.png", "settings-twitter-onclick.png", 0, 0);
		twitterButton.parentUIObject = frame;
		twitterButton.positionFromCenter (0, 0);
		twitterButton.onTouchUpInside +=  delegate(UIButton sender)
		{
			TwitterAndroid.login ();
		};

		//Support
		supportButton = UIButton.create (blankPopups, "popup-settings-support.png", "popup-settings-support-on.png", 0, 0);
		supportButton.parentUIObject = frame;
		supportButton.positionFromCenter (0.2f, 0);
		
		supportButton.onTouchUpInside += delegate(UIButton sender) {
			EtceteraAndroid.showEmailComposer ("support@webslinger.example", "Web-slinger Support",
			                                   string.Empty, true);
		};
		
		if (Screen.width < 400) {
			frame.scale = SceneLoader.GUIScaleFactor * Vector3.one * 1.5f ;
			closeButton.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
			fbButton.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
			supportButton.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
		} else {
			frame.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
			closeButton.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
			fbButton.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
			supportButton.scale = SceneLoader.GUIScaleFactor  * Vector3.one* 1.5f ;
		}
		
		// bannerAd and the logo sprite sit on the moreApps toolkit but are not hidden with the
		// popup. They stay on screen and only the submenu code fades them.
		bannerAd = UIButton.create (moreApps, "banner-ad-app.png", "banner-ad-app.png", 0, 0);
		bannerAd.scale = new Vector3(SceneLoader.GUIScaleFactor, 
		                           SceneLoader.GUIScaleFactor, 
		                           SceneLoader.GUIScaleFactor);
		bannerAd.positionFromBottom (0, 0, UIyAnchor.Bottom, UIxAnchor.Center);
		
		bannerAd.onTouchUpInside += delegate(UIButton obj) {
			flurry.flurryEvent ("Spider-man AR App redirect", false, false);
			Application.OpenURL("http://www.arcomic.example/ar");
		};
		
		walmartAd = moreApps.addSprite("logo-walmart.png");
		walmartAd.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		walmartAd.positionFromBottomRight (0.07f, 0f);
		
		backButton = UIButton.create (topbar, "icon-back.png", "icon-back.png", 0, 0);
		// The back button keeps its aspect ratio while its height becomes 70% of the bar. For a
		// bar 100 high and an icon 40x50, the width is 40 * (100 / 50) * 0.7 = 56 and the height
		// is 70.
		backButton.setSize(backButton.width * (topbarBG.height / backButton.height) * 0.7f,
		                   topbarBG.height * 0.7f);
		
		backButton.parentUIObject = topbarBG;
		backButton.positionFromLeft (0.03f);
		
		backButton.normalTouchOffsets = new UIEdgeOffsets(30);
		backButton.onTouchDown += delegate(UIButton sender) {
			HideSubmenu ();
		};
		
		// When the menu reloads after the submenu was open, the bottom ads fade out within 0.1 s
		// and the back button shows, which matches the state ShowSubmenu leaves.
		if (isFromSubMenu) {
			walmartAd.alphaTo (0.1f, 0, Easing.Linear.easeOut);
			bannerAd.alphaTo (0.1f, 0, Easing.Linear.easeOut);
			backButton.hidden = false;
		} else {
			backButton.hidden = true;
		}
		
		// Hides every popup sprite built above and turns the toolbar buttons back on, so the menu
		// starts with no popup open.
		HidePopup();
		
		DisableAll3DOnClicks();

		// Antialiasing is raised while this menu exists, and OnDestroy sets it back to 0.
		QualitySettings.antiAliasing = 8;
		Debug.Log(QualitySettings.antiAliasing);
		SceneLoader.Instance.UpdateSplashImage ();
		// Keeps the screen from dimming while the menu is shown.
		Screen.sleepTimeout= SleepTimeout.NeverSleep;
	}

	void OnDestroy()
	{
		QualitySettings.antiAliasing = 0;
		EtceteraAndroidManager.alertButtonClickedEvent -= DownloadWebShooter;
	}
	
	/// <summary>
	/// Only "Settings" and "MoreApps" show sprites, and only "Settings" sets isSettingsVisible. Any
	/// other name still disables the toolbar and sets isPopupVisible, which stops 3D taps while
	/// nothing new is shown.
	/// </summary>
	void DisplayPopup(string popupName)
	{	
		
		if(popupName == "Settings")
		{
			isSettingsVisible = true;
			overlay.hidden = false;
			frame.hidden = false;
			closeButton.hidden = false;
			fbButton.hidden = false;
			twitterButton.hidden = false;
			supportButton.hidden = false;
		}
		else if (popupName == "MoreApps")
		{
			overlay.hidden = false;
			apps.hidden = false;
			label.hidden = false;
			divisor.hidden = false;
			gameLoft.hidden = false;
			close.hidden = false;
		}
		
		
		// Disabled toolbar buttons can't fire under an open popup. HidePopup turns them back on.
		settingsButton.disabled = true;
		backButton.disabled = true;
		isPopupVisible = true;
	}
	
	/// <summary>
	/// Hides both popups whichever one is open, so both close buttons can call it.
	/// </summary>
	void HidePopup()
	{
		//Settings.
		isSettingsVisible = false;
		overlay.hidden = true;
		frame.hidden = true;
		closeButton.hidden = true;
		fbButton.hidden = true;
		twitterButton.hidden = true;
		supportButton.hidden = true;
		
		apps.hidden = true;
		label.hidden = true;
		divisor.hidden = true;
		gameLoft.hidden = true;
		close.hidden = true;
		
		//Toolbar
		settingsButton.disabled = false;
		backButton.disabled = false;
		isPopupVisible = false;

	}

	void Update()
	{
		// Escape is the Android back key. It quits from the menu even while a popup is open.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
		
		// Clears SceneLoader's loading flags once the menu runs after a load that targeted it.
		if(SceneLoader.Instance.drawLoading && SceneLoader.Instance.toMenu)
		{
			Debug.LogWarning("DRAW FALSE");
			SceneLoader.Instance.drawLoading = false;
			SceneLoader.Instance.toMenu = false;
		}


		// The settings popup blocks 3D taps here. The more-apps popup blocks them through the
		// isPopupVisible checks below.
		if(isSettingsVisible)
		{
			return;
		}

		//Go colored
		if(Input.GetButtonDown("Fire1") && !isPopupVisible)
		{
			// Press: a ray is cast from the tap position through the main camera, and the matching
			// "on" renderer is lit. The case names must match the scene's object names exactly,
			// including letter case.
			RaycastHit objectHit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Debug.Log("(Menu) Checking down...");
			if(Physics.Raycast(ray, out objectHit))
			{
				Debug.Log("(Menu) HIT:" + objectHit.transform.name);
				// Stored even when no case matches, so the release acts only on this same object.
				highlightedButton = objectHit.transform.name;
				switch(highlightedButton)
				{
				case "MoreAppsCollider" :
					more_apps_button.enabled = true;
					break;
				case "Button_MoreApps_Off_G" :
					more_apps_button.enabled = true;
					break;
				case "BUtton_SpideyToLife_Off_G":
					bring_spidey_to_life_button.enabled = true;
					break;
				case "Button_WebShooter_Off_G" :
					web_shooter_button.enabled = true;
					break;
				case "Button_ID_Tag_off" :
					comicFaceCapture.enabled = true;
					break;
				case "Button_ReadComic_off_G" :
					read_comic_button.enabled = true;
					break;
				case "Button_RevealMorePages_off_G" :
						if(!All_hasBeenUnlocked)
							{
							reveal_more_pages_button.enabled = true;
							}
					break;
				case "Button_StarInComic_Game_Off_G" :
					comicButtonOn.enabled = true;
					break;
				}
			}
		}
		
		//If we let up on the last highlighted thing, toggle it off and do something.
		if(Input.GetButtonUp("Fire1") && !isPopupVisible)
		{
			RaycastHit objectHit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Debug.Log("(Menu) Checking up...");
			if(Physics.Raycast(ray, out objectHit))
			{
				Debug.Log(objectHit.transform.name);
				print(objectHit.transform.name);
				// Release: acts only when this ray hits the object recorded on the press.
				if(highlightedButton == objectHit.transform.name)
				{
					switch(objectHit.transform.name)
					{
					case "MoreAppsCollider" :
						DisplayPopup("MoreApps");
						break;
					case "Button_MoreApps_Off_G" :
						DisplayPopup("MoreApps");
						break;
					case "BUtton_SpideyToLife_Off_G" :
						bring_spidey_to_life_button.enabled = false;
						SceneLoader.loadScene("Bring_spidey_to_life");
						break;
					case "Button_WebShooter_Off_G" :
						web_shooter_button.enabled = false;
						// Practice loads directly only when PlayerPrefs marks content as cached
						// for the build version read from the bundleversion text asset. If that
						// text is "1.2", the key read is "SceneCache_Practice_1.2". When the asset
						// is missing, the tap only logs.
						TextAsset bundleData = Resources.Load("bundleversion",typeof(TextAsset)) as TextAsset;
						if(bundleData == null)
						{
							Debug.Log("Could not load the bundle version!");
						}
						else
						{
							string theVersion = bundleData.text;
							Debug.Log("HAS KEY SceneCache_Practice_" +theVersion + ": " + PlayerPrefs.HasKey("SceneCache_Practice_" +theVersion));
							Debug.Log("VERSION : " + PlayerPrefs.GetInt("SceneCache_Practice_" + theVersion));
							// GetInt returns 0 for a key that is absent, so a version that was
							// never cached falls through to the alert.
							if(PlayerPrefs.GetInt("SceneCache_Practice_" + theVersion) > 0)
							{
								SceneLoader.loadScene("Practice");
							}
							else
							{
								string DOWNLOADNOW = "Download Now";
								string CANCEL = "Later";
								string title = "Web-slinger";
								string message = "Webshooter requires 5MB of additional content. You will need an internet connection.";
								// The tapped label comes back through alertButtonClickedEvent to
								// DownloadWebShooter.
								EtceteraAndroid.showAlert(title, message, DOWNLOADNOW, CANCEL);
							}
						}
						break;
					
					case "Button_ID_Tag_off" :
						comicFaceCapture.enabled = false;
						SceneLoader.loadScene("DVD_PhotoShoot");
						break;
						
					case "Button_ReadComic_off_G" :
						read_comic_button.enabled = false;
						LoadComic();
						break;
					
					case "Button_RevealMorePages_off_G" :
						reveal_more_pages_button.enabled = false;
						SceneLoader.loadScene("DVD_Unlock");
						break;
						
					case "Button_StarInComic_Game_Off_G" :
						ShowSubmenu();
						comicButtonOn.enabled = false;
						break;
					}
				}
				
				// Runs after every release that hits something, whether or not it matched, so no
				// highlight stays lit. The else branch does the same when the release hits
				// nothing.
				DisableAll3DOnClicks();
			}
			else
			{
				DisableAll3DOnClicks();
			}
		}
	}
	
	void LoadComic()
	{
		// When isTextureReady is 0, nothing happens beyond clearing the highlight. When it is set,
		// face.png from persistentDataPath replaces the face material's texture before the comic
		// loads. If that file is missing, the photo scene loads instead.
		if (PlayerPrefs.GetInt ("isTextureReady",0) != 0) {
			// LoadImage resizes the texture to the PNG's own size, so 512x512 is only the starting
			// size.
			Texture2D playerFace = new Texture2D (512, 512);
			if (System.IO.File.Exists (Application.persistentDataPath + "/face.png")) {
				byte[] fileData;
				fileData = System.IO.File.ReadAllBytes (Application.persistentDataPath + "/face.png");
				playerFace.LoadImage (fileData);
				playerFace.Apply ();

				faceMaterial.mainTexture = playerFace;

				SceneLoader.loadScene ("Comic");
			} else {
				SceneLoader.loadScene ("DVD_PhotoShoot");
			}
		}
	}
	
	void GoBackToSubmenu()
	{
		// Awake calls this when isFromSubMenu survived a scene load. Without a ready face texture
		// the player goes to the photo scene. Otherwise the open animation replays at triple
		// speed.
		if (PlayerPrefs.GetInt ("isTextureReady",0) == 0) {
			SceneLoader.loadScene ("DVD_PhotoShoot");
			PlayerPrefs.SetInt ("isTextureReady", 0);
		} else {
			isFromSubMenu = true;
			menu3d.animation["idle0"].speed = 3.0f;
			menu3d.animation.Play ("idle0");
		}
	}
	
	void ShowSubmenu()
	{
		swooshIn.Play ();
		moreAppsCollider.enabled = false;
		isFromSubMenu = true;
		// isFromSubMenu is set before this check, so even when the photo scene loads, the menu
		// reopens the submenu on return.
		if (PlayerPrefs.GetInt ("isTextureReady",0) == 0) {
			SceneLoader.loadScene ("DVD_PhotoShoot");
			PlayerPrefs.SetInt ("isTextureReady", 0);
		} else {
			menu3d.animation["idle0"].speed = 3.0f;
			menu3d.animation.Play ("idle0");
			
			bannerAd.alphaTo (0.5f, 0, Easing.Linear.easeOut);
			walmartAd.alphaTo (0.5f, 0, Easing.Linear.easeOut);
			
			backButton.hidden = false;
			backButton.alphaFromTo (0.5f, 0, 1, Easing.Linear.easeIn);
		}
	}
	
	/// <summary>
	/// Reverses ShowSubmenu. The collider and flag are restored, the ads fade back to full alpha,
	/// and idle0 plays backwards.
	/// </summary>
	void HideSubmenu()
	{
		moreAppsCollider.enabled = true;
		isFromSubMenu = false;
		
		bannerAd.alphaTo (0.5f, 1, Easing.Linear.easeIn);
		walmartAd.alphaTo (0.5f, 1, Easing.Linear.easeIn);
		
		swooshOut.Play ();
		//Load the animation
		menu3d.animation["idle0"].speed = -3.0f;
		// Starting at the clip's length lets the speed of -3 play the whole clip in reverse, at
		// triple speed, back to time 0.
		menu3d.animation["idle0"].time = menu3d.animation["idle0"].length;
		menu3d.animation.Play ("idle0");
		
		backButton.hidden = true;
	}

	/// <summary>
	/// Turns off every "on" renderer that Update can light.
	/// </summary>
	void DisableAll3DOnClicks()
	{
		more_apps_button.enabled = false;
		web_shooter_button.enabled = false;
		bring_spidey_to_life_button.enabled = false;
		read_comic_button.enabled = false;
		reveal_more_pages_button.enabled = false;
		comicButtonOn.enabled = false;
		comicFaceCapture.enabled = false;
	}

	/// <summary>
	/// buttonName is the label of the tapped alert button. "Later" does nothing.
	/// </summary>
	void DownloadWebShooter(string buttonName)
	{
		if (buttonName == "Download Now")
		{
			SceneLoader.loadScene("Practice");
		}
	}

}
