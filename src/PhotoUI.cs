/*
 * Builds and runs the photo screen's UI: a top banner with a home button, a camera button, a
 * refresh button, a row of share buttons, a drop-down call-to-action banner, a bottom slide-up
 * menu of toggle buttons, and popups whose button streams in a new scene. Start creates everything
 * once, and popups must exist before the slide menu because ShowSlideUpMenu walks popUpLayouts.
 * Update polls the scene controller every frame and shows the refresh, camera and call-to-action
 * controls only while neither the slide menu nor the share preview is up. CaptureScreen opens a
 * preview with share buttons, and each share action passes the camera manager's screenshot path to
 * the photo booth before CloseScreenCapture restores the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhotoUI : MonoBehaviour
{
    //--------------------------------------
    // ENUMS
    //--------------------------------------
    /// <summary>
    /// Meet spidey scene
    /// </summary>
    public enum MeetSpideyScene
    {
        /// <summary> In Store </summary>
        IN_STORE = 0,
        /// <summary> Truck Tour </summary>
        TRUCK_TOUR,
        /// <summary> Comic </summary>
        COMIC,
        /// <summary> Flyer </summary>
        FLYER,
        /// <summary> None </summary>
        NONE
    }

    //--------------------------------------
    // PUBLIC MEMBERS
    //--------------------------------------
    /// <summary> camera shutter sound </summary>
    public AudioSource shutter;
    /// <summary> main toolkit </summary>
    public UIToolkit uiPhoto;
    /// <summary> background toolkit </summary>
    public UIToolkit uiBackground;
    /// <summary> slide up menu </summary>
    public UIToolkit uiPhotoBottomMenu;
    /// <summary> bottom menu arrows </summary>
    public UIToolkit uiPhotoBottomMenuArrows;
    /// <summary> intro popup toolkit </summary>
    public UIToolkit uiPhotoIntroPopup;
    /// <summary> flyer popup toolkit </summary>
    public UIToolkit uiPhotoFlyerPopup;
    /// <summary> comic popup toolkit </summary>
    public UIToolkit uiPhotoComicPopup;
    /// <summary> blank bar for logo </summary>
    public UIToolkit topBanner;

    //--------------------------------------
    // PRIVATE MEMBERS
    //--------------------------------------
    /// <summary> home button </summary>
    private UIButton homeButton = null;
    /// <summary> settings button </summary>
    private UIButton settingsButton = null;
    /// <summary> take photo button </summary>
    private UIButton cameraButton = null;
    /// <summary> refresh scene button </summary>
    private UIButton refreshButton = null;
    /// <summary> save photo button </summary>
    private UIButton saveButton = null;
    /// <summary> FB button </summary>
    private UIButton fbButton = null;
    /// <summary> email photo button </summary>
    private UIButton emailButton = null;
    /// <summary> left arrow slide up </summary>
    private UIButton leftArrowButton = null;
    /// <summary> right arrow slide up </summary>
    private UIButton rightArrowButton = null;
    /// <summary> up/down slide button </summary>
    private UIToggleButton upDownButton = null;
    /// <summary> Background of up/down button </summary>
    private UISprite udBG = null;
    /// <summary> Camera Manager </summary>
    public CameraManager cm = null;
    /// <summary> Current meet spidey scene </summary>
    private MeetSpideyScene mMeetSpideyScene = MeetSpideyScene.NONE;
    /// <summary> PhotoBooth </summary>
    public PhotoBooth photoBooth = null;
    /// <summary> Preview Background </summary>
    UISprite previewBG = null;
    /// <summary> Gray overlay behind preview background </summary>
    UISprite overlay = null;
    /// <summary> call to action </summary>
    private UIButton btnCallToAction;
    /// <summary> show position </summary>
    private Vector3 callToActionShow = Vector3.zero;
    /// <summary> hide position </summary>
    private Vector3 callToActionHide = Vector3.zero;
    /// <summary> Is call to action showing </summary>
    private bool callToActionIsShowing = false;
    /// <summary> share buttons layout for saving image </summary>
    private UIHorizontalLayout shareButtonsLayout = null;
    /// <summary> Is slide share up </summary>
    public bool shareMenuIsUp = false;
    /// <summary> layout show </summary>
    private Vector2 layoutShow = Vector2.zero;
    /// <summary> layout hide </summary>
    private Vector2 layoutHide = Vector2.zero;
    /// <summary> slide menu up/down show </summary>
    private Vector2 upDownBtnShow = Vector2.zero;
    /// <summary> slide menu up/down hide </summary>
    private Vector2 upDownBtnHide = Vector2.zero;
    /// <summary> slide menu left arrow hide </summary>
    private Vector3 leftArrowBtnHide = Vector3.zero;
    /// <summary> slide menu left arrow show </summary>
    private Vector3 leftArrowBtnShow = Vector3.zero;
    /// <summary> slide menu right arrow hide </summary>
    private Vector3 rightArrowBtnHide = Vector3.zero;
    /// <summary> slide menu right arrow show </summary>
    private Vector3 rightArrowBtnShow = Vector3.zero;
    /// <summary> pop up layouts </summary>
    private UIAbsoluteLayout[] popUpLayouts = null;
    /// <summary> Confirmed pop up / toggle button </summary>
    public int confirmed = -1;
    /// <summary> Metric tracking </summary>
    private FlurryMetricsController flurry = null;
    /// <summary> tracking name of promotion website </summary>
    private string photoExperience = null;

    /// <summary> Mode of the bottom slider menu </summary>
    private int globalIndex = 0;
    /// <summary> Scene controller for one of the Meet Spidey scenes </summary>
    public MeetSpideySceneController sceneController = null;
    /// <summary> Parent object that contains the scene </summary>
    public GameObject sceneParent = null;
    /// <summary> Is bottom slide menu up? </summary>
    public bool slideMenuIsUp = false;
    /// <summary> Time for slide up menu to appear </summary>
    private float slideMenuTime = 0.2f;
    /// <summary> Can we currently take photos? </summary>
    private bool canTakePhotos = false;
    /// <summary> Toggle buttons displayed in the slider scroll view </summary>
    private List<UIToggleButton> toggleButtons = null;
    /// <summary> background </summary>
    private UISprite bottomMenuControl;


    public MeetSpideyScene CurrentMeetSpideyScene{
        get{ return mMeetSpideyScene; }
    }

    //--------------------------------------
    // INITIALIZATION
    //--------------------------------------
    void Awake()
    {
        // Stops the shared background music as soon as this screen loads, before any Start runs.
        SceneLoader.Instance.bgMusic.Stop();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // overlay
        overlay = uiBackground.addSprite("BG_Overlay.png");
        // The overlay covers the whole screen and stays hidden until CaptureScreen shows it behind
        // the preview.
        overlay.setSize(Screen.width, Screen.height);
        overlay.hidden = true;
        // preview background
        previewBG = uiBackground.addSprite("popup-photo-low.png");
        previewBG.hidden = true;

        // Setup metric tracking
        flurry = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();

        //set up top banner
        UISprite topBar =topBanner.addSprite("blank-bar-horizontal-slice.png");
        // 1.1 times the screen width so the bar overhangs both edges; the height is the sprite's
        // own height scaled by the GUI factor.
        topBar.setSize(Screen.width*1.1f,topBar.height*SceneLoader.GUIScaleFactor);

        topBar.positionFromTopLeft(0,0);

        UISprite bannerLogo = topBanner.addSprite("appicon-webslinger.png");
        bannerLogo.parentUIObject = topBar;
        bannerLogo.scale = new Vector3(SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor);
        bannerLogo.positionFromTop(0.2f,-0.05f);

        homeButton = UIButton.create(topBanner, "icon-home.png", "icon-home.png");
        homeButton.parentUIObject = topBar;
        homeButton.scale = new Vector3(SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor);
        homeButton.positionFromTopLeft(0.15f,0.025f);
        // Widens the touch area by 15 on each edge beyond the icon.
        homeButton.normalTouchOffsets = new UIEdgeOffsets(15);
        // End Banner Logo
        

        // camera
        cameraButton = UIButton.create(uiPhoto, "button-camera.png", "button-camera-on.png");
        cameraButton.scale = new Vector3(SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor);
        cameraButton.positionFromBottom(0.005f);

        // refresh scene button
        refreshButton = UIButton.create(uiPhoto, "button-refresh.png", "button-refresh-on.png");
        refreshButton.scale = new Vector3(SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor);
        refreshButton.positionFromBottomRight(0.005f, 0.005f);
        refreshButton.hidden = true;

        // share buttons for saving image
        shareButtonsLayout = new UIHorizontalLayout((int)(40 * SceneLoader.GUIScaleFactor));

        emailButton = UIButton.create(uiPhoto, "button-mail.png", "button-mail-on.png",0, 10);
        saveButton = UIButton.create(uiPhoto, "button-save.png", "button-save-on.png");
        fbButton = UIButton.create(uiPhoto, "button-fb.png", "button-fb-on.png");

        // Children are laid out left to right in the order they are added: Facebook, email, save.
        shareButtonsLayout.addChild(fbButton);
        shareButtonsLayout.addChild(emailButton);
        shareButtonsLayout.addChild(saveButton);

        shareButtonsLayout.scale = new Vector3(SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor);
        shareButtonsLayout.positionFromBottom(0.1f,-0.255f);
        // The share row stays hidden until CaptureScreen reveals it.
        shareButtonsLayout.hidden = true;

        btnCallToAction = UIButton.create(uiPhoto, "call-to-action-pop.png", "call-to-action-pop.png");
        btnCallToAction.scale = new Vector3(SceneLoader.GUIScaleFactor*1.6f, SceneLoader.GUIScaleFactor*1.6f, SceneLoader.GUIScaleFactor*1.6f);
        // Places the banner just below the top bar, given as a fraction of screen height, e.g. a
        // 90-pixel bar on a 1080-pixel screen gives about 0.083.
        btnCallToAction.positionFromTop(topBar.height/Screen.height);

        callToActionShow = new Vector3(btnCallToAction.position.x, btnCallToAction.position.y, -7f);
        // The hidden position is the shown one raised by the banner's own height, tucking it under
        // the top bar; z of -7 is kept for both.
        callToActionHide = new Vector3(btnCallToAction.position.x, btnCallToAction.position.y + btnCallToAction.height, -7f);

        // A near-instant tween moves the banner to its hidden spot so it starts out of view and
        // callToActionIsShowing (false) matches.
        btnCallToAction.positionTo(0.001f,callToActionHide, Easing.Linear.easeOut);

        // Same steps as goHome; the home button reacts on touch down, not on release.
        homeButton.onTouchDown += delegate(UIButton sender)
        {
            if (photoExperience != null)
            {
                flurry.DisableTracker(photoExperience);
            }
            SceneLoader.loadScene("Menu");
        };
        cameraButton.onTouchUpInside += delegate(UIButton sender)
        {
            CaptureScreen();
        };
        refreshButton.onTouchUpInside += delegate(UIButton sender)
        {
            Debug.Log("Refresh button pressed.");
            RefreshScene();
        };
        saveButton.onTouchUpInside += delegate(UIButton sender)
        {
            SaveScreenCapture();
        };
        emailButton.onTouchUpInside += delegate(UIButton sender)
        {
            EmailScreenCapture();
        };
        fbButton.onTouchUpInside += delegate(UIButton sender)
        {
            FacebookScreenCapture();
        };
        btnCallToAction.onTouchUpInside += delegate(UIButton sender) {
            // Tapping the banner slides it away, but Update calls ShowCallToAction every frame, so
            // it comes back while the scene controller still asks for it.
            ShowCallToAction(false);
        };

        // Must run before SetUpSlideInMenu, whose final ShowSlideUpMenu(false) loops over
        // popUpLayouts and would fail on a null array.
        SetUpPopUps();
        SetUpSlideInMenu();
        ShowSlideUpMenu(true);

        // The last popup is the intro one, index 2; this also sets globalIndex to 2.
        ShowPopUp(popUpLayouts.Length-1);   //show the intro popup in the intro

    }

    /// <summary>
    /// Switches off the current scene's metrics tracker, if a scene was loaded, and returns to the
    /// menu scene.
    /// </summary>
    public void goHome()
    {
        if (photoExperience != null)
        {
            flurry.DisableTracker(photoExperience);
        }
        SceneLoader.loadScene("Menu");
    }

    /// <summary>
    /// Update this instance
    /// </summary>
    void Update()
    {
        // Escape, the Android back key in Unity, acts like the home button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            goHome();
        }

        // Unity's bool conversion treats a destroyed controller as false, so this block skips
        // frames after ConfirmPopup clears or destroys the scene.
        if (sceneController)
        {
            // Refresh shows only when the controller allows it and neither the slide menu nor the
            // share preview is open.
            refreshButton.hidden = !(sceneController.CanRefreshScene() && !slideMenuIsUp && !shareMenuIsUp);
            ShowCallToAction(sceneController.ShouldShowCallToAction() && !slideMenuIsUp && !shareMenuIsUp);
            canTakePhotos = sceneController.CanTakePhotos();
            // The camera button is shown or hidden only when its state must change, and is never
            // reshown while either menu is up.
            if(!canTakePhotos && !cameraButton.hidden){
                cameraButton.hidden = true;
            } else if(canTakePhotos && cameraButton.hidden && !slideMenuIsUp && !shareMenuIsUp){
                cameraButton.hidden = false;
            }
        }
    }

    //////////////////////////////////////////
    /// CALL TO ACTION
    //////////////////////////////////////////
    private void ShowCallToAction(bool show)
    {
        // The flag blocks a new tween each frame, since Update calls this every frame with the
        // same value.
        if (show && !callToActionIsShowing)
        {
            btnCallToAction.positionTo(0.2f, callToActionShow, Easing.Linear.easeIn);
            callToActionIsShowing = true;
        }
        else if (!show && callToActionIsShowing)
        {
            btnCallToAction.positionTo(0.2f, callToActionHide, Easing.Linear.easeOut);
            callToActionIsShowing = false;
        }
    }

    //////////////////////////////////////////
    /// REFRESH SCENE METHODS
    //////////////////////////////////////////
    private void RefreshScene()
    {
        // The scene controller does the refresh as a coroutine run on this component.
        StartCoroutine(sceneController.RefreshScene());
    }

    //////////////////////////////////////////
    /// POP UP METHODS
    //////////////////////////////////////////
    /// <summary>
    /// Sets up the pop ups used in all menus.
    /// </summary>
    private void SetUpPopUps()
    {
        // Index 0 is the flyer popup, 1 the comic popup and 2 the intro popup; ShowSlideUpMenu and
        // Start rely on intro being last.
        popUpLayouts = new UIAbsoluteLayout[3];              // 3 popups

        for (int i = 0; i < popUpLayouts.Length; i++)
        {
            popUpLayouts[i] = new UIAbsoluteLayout();
        }

        // Called again after every scene load in ConfirmPopup, which replaces this array with
        // freshly built layouts.
        SetUpPopUp(popUpLayouts[0], uiPhotoFlyerPopup, "popup-photo-flyer.png");
        SetUpPopUp(popUpLayouts[1], uiPhotoComicPopup, "popup-photo-comic.png");
        SetUpPopUp(popUpLayouts[2], uiPhotoIntroPopup, "popup-photo-intro.png");
    }

    /// <summary>
    /// Sets up a pop up
    /// </summary>
    /// <param name="lyt">Lyt.</param>
    /// <param name="toolkit">Toolkit.</param>
    /// <param name="imageName">Image name.</param>
    private void SetUpPopUp(UIAbsoluteLayout lyt, UIToolkit toolkit, string imageName)
    {
        // The background is a button but disabled, so it is drawn without responding to touches;
        // it is twice the scale of the popup art.
        UIButton popUpBackground = UIButton.create(uiBackground, "popup-photo-low.png", "popup-photo-low.png");
        popUpBackground.scale = new Vector3(2 * SceneLoader.GUIScaleFactor, 2 * SceneLoader.GUIScaleFactor, 2 * SceneLoader.GUIScaleFactor);
        popUpBackground.disabled = true;

        UISprite popUpSprite = toolkit.addSprite(imageName);
        popUpSprite.parentUIObject = popUpBackground;
        popUpSprite.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        popUpSprite.positionCenter();

        lyt.addChild(popUpBackground);
        lyt.addChild(popUpSprite);

        // Only non-intro popups get a confirm button; the intro popup is just the image over its
        // background.
        if (imageName != "popup-photo-intro.png")
        {
            UIButton popUpSliderButton;     //make the button on the popup sider
            if (imageName == "popup-photo-dvd.png")
            {
                // A positive cached flag for the current version selects the launch art, otherwise
                // the download art.
                if (PlayerPrefs.GetInt("SceneCache_MeetSpidey_InStore_" + SceneLoader.Instance.version, 0) > 0)
                {
                    popUpSliderButton = UIButton.create(uiPhotoBottomMenu, "btn-launch.png", "btn-launch-on.png");
                }
                else
                {
                    popUpSliderButton = UIButton.create(uiPhotoBottomMenu, "btn-download-10.png", "btn-download-10-on.png");
                }
            }
            else if (imageName == "popup-photo-flyer.png")
            {
                if (PlayerPrefs.GetInt("SceneCache_MeetSpidey_Flyer_" + SceneLoader.Instance.version, 0) > 0)
                {
                    popUpSliderButton = UIButton.create(uiPhotoBottomMenu, "btn-launch.png", "btn-launch-on.png");
                }
                else
                {
                    popUpSliderButton = UIButton.create(uiPhotoBottomMenu, "btn-download-10.png", "btn-download-10-on.png");
                }
            }
            else
            {
                // Any image other than the intro, DVD or flyer ones lands here, including the
                // comic popup, which uses the truck-and-comic cache flag and the larger download
                // art.
                if (PlayerPrefs.GetInt("SceneCache_MeetSpidey_TruckAndComic_" + SceneLoader.Instance.version, 0) > 0)
                {
                    popUpSliderButton = UIButton.create(uiPhotoBottomMenu, "btn-launch.png", "btn-launch-on.png");
                }
                else
                {
                    popUpSliderButton = UIButton.create(uiPhotoBottomMenu, "btn-download-16.png", "btn-download-16-on.png");
                }

                if (imageName == "popup-photo-trucktour.png")
                {
                    UIButton tourDateButton = UIButton.create(toolkit, "btn-tourdates.png", "btn-tourdates-on.png");
                    lyt.addChild(tourDateButton);
                    tourDateButton.parentUIObject = popUpSprite;
                    tourDateButton.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
                    tourDateButton.positionFromRight(0.07f, 0.04f);
                    // A negative z index draws the button over the popup art it is parented to.
                    tourDateButton.zIndex = -10;

                    tourDateButton.onTouchUpInside += delegate(UIButton sender)
                    {
                        flurry.flurryEvent("JalvaviaClickThru", false, false);
                        Application.OpenURL("http://retailer.example/tour-dates");
                    };
                }
            }
            lyt.addChild(popUpSliderButton);
            popUpSliderButton.parentUIObject = popUpSprite;
            popUpSliderButton.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
            // Parented to the popup sprite, so the offsets place it near the bottom-left of that
            // sprite.
            popUpSliderButton.positionFromBottomLeft(0.03f, 0.325f);

            popUpSliderButton.onTouchDown += delegate(UIButton sender)
            {
                // Touch down starts the whole confirm sequence: slide the menu down, drop the old
                // scene, stream the new one.
                StartCoroutine(ConfirmPopup());
            };
            popUpSliderButton.zIndex = -10;
        }

        // Top edge at 10% of screen height; the left offset centres the background, e.g. an
        // 800-pixel background on a 1280-pixel screen gives 0.5 × (1 − 0.625) = 0.1875, leaving
        // 240 pixels each side.
        lyt.positionFromTopLeft(0.1f,0.5f * (1 - (popUpBackground.width/(float)(Screen.width))));
        lyt.hidden = true;
    }

    //////////////////////////////////////////
    /// SLIDE IN MENU METHODS
    //////////////////////////////////////////
    /// <summary>
    /// Sets up the slide in menu
    /// </summary>
    private void SetUpSlideInMenu()
    {
        upDownButton = UIToggleButton.create(uiPhotoBottomMenu, "photo-banner-tab-down.png", "photo-banner-tab-up.png", "photo-banner-tab-up-on.png");
        upDownButton.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        // Starts at the hidden spot: 1% in from the left, with its bottom edge on the screen
        // bottom, because y runs negative downward here.
        upDownButton.position = new Vector2(Screen.width * 0.01f, -Screen.height + upDownButton.height);

        bottomMenuControl = uiBackground.addSprite("gameplay-banner-background.png");
        // The menu strip is the full screen width and 16.3% of its height, e.g. 163 pixels on a
        // 1000-pixel screen.
        bottomMenuControl.setSize(Screen.width, Screen.height * 0.163f);
        bottomMenuControl.positionFromBottomLeft(0,0);

        toggleButtons = new List<UIToggleButton>();

        toggleButtons.Add(UIToggleButton.create(uiPhotoBottomMenu, "photo-slider-flyer.png", "photo-slider-flyer-on.png", "photo-slider-flyer-on.png"));
        toggleButtons.Add(UIToggleButton.create(uiPhotoBottomMenu, "photo-slider-comic.png", "photo-slider-comic-on.png", "photo-slider-comic-on.png"));

        foreach (UIToggleButton tb in toggleButtons)
        {
            tb.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        }

        layoutHide = new Vector2(0, -Screen.height);
        // Hidden puts the strip's top at the screen bottom; shown raises it by its height, e.g. y
        // = −1000 + 163 = −837 on a 1000-pixel screen.
        layoutShow = new Vector2(0, -Screen.height + bottomMenuControl.height);

        upDownBtnHide = new Vector2(Screen.width * 0.01f, -Screen.height + upDownButton.height);
        // When shown, the tab sits right on top of the strip, lifted by the strip's height.
        upDownBtnShow = new Vector2(Screen.width * 0.01f, -Screen.height + bottomMenuControl.height + upDownButton.height);

        MyScrollableHorizontalLayout slideScrollingMenu = new MyScrollableHorizontalLayout(0);
        slideScrollingMenu.parentUIObject = bottomMenuControl;
        slideScrollingMenu.setSize(Screen.width, toggleButtons[0].height);

        // Centres the scroll row vertically in the strip, e.g. a 120-pixel row in a 200-pixel
        // strip gives 0.5 × (1 − 0.6) = 0.2, leaving 40 pixels above and below.
        slideScrollingMenu.positionFromTopLeft(0.5f * (1 - (slideScrollingMenu.height / bottomMenuControl.height)), 0);

        slideScrollingMenu.addChild(toggleButtons.ToArray());

        leftArrowButton = UIButton.create(uiPhotoBottomMenuArrows, "slider-arrow-left.png", "slider-arrow-left.png");
        rightArrowButton = UIButton.create(uiPhotoBottomMenuArrows, "slider-arrow-right.png", "slider-arrow-right.png");
        // Both arrows are stretched to the strip's full height and pinned to its bottom corners.
        leftArrowButton.setSize(leftArrowButton.width, bottomMenuControl.height);
        rightArrowButton.setSize(rightArrowButton.width, bottomMenuControl.height);
        leftArrowButton.positionFromBottomLeft(0, 0);
        rightArrowButton.positionFromBottomRight(0, 0);

        upDownButton.onToggle += delegate(UIToggleButton sender, bool selected) {
            // The tab selected means the menu is down, so the menu shows when the tab is
            // deselected.
            ShowSlideUpMenu(!selected);
        };

        leftArrowBtnHide = new Vector3(0, -Screen.height, -7f);
        // Show positions are taken from where the arrows were just placed; hide positions keep x
        // but drop y to −Screen.height, below the screen.
        leftArrowBtnShow = new Vector3(leftArrowButton.position.x, leftArrowButton.position.y, -7f);
        rightArrowBtnHide = new Vector3(rightArrowButton.position.x, -Screen.height, -7f);
        rightArrowBtnShow = new Vector3(rightArrowButton.position.x, rightArrowButton.position.y, -7f);

        foreach (UIToggleButton tb in toggleButtons)
        {
            tb.onToggle += delegate(UIToggleButton sender, bool selected)
            {
                if (selected)
                {
                    // The button's list index doubles as the popup index, so flyer opens popup 0
                    // and comic popup 1.
                    ShowPopUp(toggleButtons.IndexOf(sender));

                    foreach (UIToggleButton tb2 in toggleButtons)
                    {
                        // Deselects every other toggle so at most one popup button stays selected.
                        if (tb2 != sender)
                        {
                            tb2.selected = false;
                        }
                    }

                }
                else
                {
                    // Deselecting hides all popups but leaves globalIndex at the last shown index.
                    ShowPopUp(-1);
                }
            };
        }

        // Runs after the arrow and layout positions above are set, since the hide tweens move to
        // them.
        ShowSlideUpMenu(false);
    }

    private IEnumerator ConfirmPopup()
    {
        // Marks the tab as selected, the state that means the menu is down.
        upDownButton.selected = true;
        if (photoExperience != null)
        {
            flurry.DisableTracker(photoExperience);
        }
        // Records which popup was confirmed before globalIndex can change.
        confirmed = globalIndex;
        if(sceneController){
            sceneController = null;
            // If the stored parent reference is missing, the scene root is looked up by name so
            // the old scene is still destroyed.
            if(!sceneParent){
                sceneParent = GameObject.Find("SceneParent");
            }
            Destroy(sceneParent);
        }
        ShowSlideUpMenu(false);
        // Waits the slide duration so the menu is fully down before the scene stream begins.
        yield return new WaitForSeconds(slideMenuTime);
        switch(globalIndex){
            // Button 1 = Flyer
            case 0:
                mMeetSpideyScene = MeetSpideyScene.FLYER;
                yield return StartCoroutine(SceneLoader.Instance.streamScene("MeetSpidey_Flyer", true, true));
                // The assignment inside the call stores the tracker name so it can be disabled on
                // home or the next confirm.
                flurry.EnableTracker(photoExperience = "Flyer_Scene");
                // Rebuilds the popups after the scene loads, which re-reads the cache flags so
                // their buttons show launch art once the scene is cached.
                SetUpPopUps();
                break;
            // Button 2 = Comic
            case 1:
                mMeetSpideyScene = MeetSpideyScene.COMIC;
                yield return StartCoroutine(SceneLoader.Instance.streamScene("MeetSpidey_TruckAndComic", true, true));
                flurry.EnableTracker(photoExperience = "PhotoExperience3");
                SetUpPopUps();
                break;
            
        }
        // Any globalIndex other than 0 or 1 matches no case and loads nothing, leaving the scene
        // unchanged apart from the teardown above.
        Debug.Log("PhotoUI: Current scene: " + mMeetSpideyScene.ToString());
    }

    /// <summary>
    /// Shows the pop up.
    /// </summary>
    /// <param name="index">Index.</param>
    private void ShowPopUp(int index)
    {
        // Every popup is hidden first, so at most one shows; a negative index just hides them all.
        for (int i = 0; i < popUpLayouts.Length; i++)
        {
            popUpLayouts[i].hidden = true;
        }

        if (index >= 0)
        {
            Debug.Log("INDEX: "+index);
            popUpLayouts[index].hidden = false;
            // Only a real index updates globalIndex, so ShowPopUp(-1) keeps the last choice.
            globalIndex = index;
        }

    }

    /// <summary>
    /// Show slide up menu. If false, then show slide down menu.
    /// </summary>
    /// <param name="show">If set to <c>true</c> show.</param>
    private void ShowSlideUpMenu(bool show)
    {
        // Set at once, before the tweens finish, so Update stops showing refresh, camera and
        // call-to-action from the next frame.
        slideMenuIsUp = show;
        if (show)
        {
            upDownButton.positionTo(slideMenuTime, upDownBtnShow, Easing.Linear.easeIn);
            leftArrowButton.positionTo(slideMenuTime, leftArrowBtnShow, Easing.Linear.easeIn);
            rightArrowButton.positionTo(slideMenuTime, rightArrowBtnShow, Easing.Linear.easeIn);
            bottomMenuControl.positionTo(slideMenuTime,layoutShow,Easing.Linear.easeIn);
            refreshButton.hidden = true;
            cameraButton.hidden = true;
        }
        else
        {
            // Closing the menu clears all toggle selections so no popup button stays highlighted.
            foreach(UIToggleButton tb in toggleButtons){
                tb.selected = false;
            }
            upDownButton.positionTo(slideMenuTime, upDownBtnHide, Easing.Linear.easeOut);
            leftArrowButton.positionTo(slideMenuTime, leftArrowBtnHide, Easing.Linear.easeOut);
            rightArrowButton.positionTo(slideMenuTime, rightArrowBtnHide, Easing.Linear.easeOut);
            bottomMenuControl.positionTo(slideMenuTime,layoutHide,Easing.Linear.easeOut);
            // Stops one short of the end so the intro popup, always last, is not hidden by closing
            // the menu.
            for (int i = 0; i < popUpLayouts.Length-1; i++)
            {
                popUpLayouts[i].hidden = true;
            }
            // The camera button is reshown only if the current scene allows photos, using the
            // value cached by Update.
            if(canTakePhotos){
                cameraButton.hidden = false;
            }
        }
    }

    //////////////////////////////////////////
    /// SCREEN CAPTURE METHODS
    //////////////////////////////////////////
    /// <summary>
    /// Facebooks the screen capture.
    /// </summary>
    private void FacebookScreenCapture()
    {
        // Without a valid session this starts a login and leaves the preview open, so the user can
        // tap share again afterwards.
        if (FacebookAndroid.isSessionValid())
        {
            Debug.Log("Yes, we are logged in. Post the image...");
            flurry.PhotoPostedToFacebook();
            StartCoroutine(photoBooth.FacebookShare(cm.ScreenshotPath, cm.Screenshot));
            // Closes the preview right after starting the share coroutine, without waiting for it
            // to finish.
            CloseScreenCapture();
        }
        else
        {
            Debug.Log("Not logged in!");
            SocialNetworking.Instance.FacebookLogin();
        }
    }

    /// <summary>
    /// Saves the screen capture.
    /// </summary>
    private void SaveScreenCapture()
    {
        flurry.PhotoSaved();
        // The path comes from the camera manager, which is filled by the TakePhoto coroutine
        // started in CaptureScreen.
        StartCoroutine(photoBooth.SavePhoto(cm.ScreenshotPath, true));
        CloseScreenCapture();
    }

    /// <summary>
    /// Emails the screen capture.
    /// </summary>
    private void EmailScreenCapture()
    {
        flurry.PhotoEmailed();
        StartCoroutine(photoBooth.Email(cm.ScreenshotPath));
        CloseScreenCapture();
    }

    /// <summary>
    /// Captures the screen.
    /// </summary>
    private void CaptureScreen()
    {
        shutter.Play();
        overlay.hidden = false;
        // The backdrop is sized slightly larger than the preview, e.g. a 600 × 400 preview gives
        // 630 × 416, framing it.
        previewBG.setSize(cm.previewRect.width * 1.05f, cm.previewRect.height * 1.04f);
        previewBG.positionCenter();
        previewBG.hidden = false;
        flurry.PhotoTaken();
        refreshButton.hidden = true;
        // Hides the other controls and sets shareMenuIsUp so Update keeps them hidden while the
        // share row is shown.
        cameraButton.hidden = true;
        upDownButton.hidden = true;
        shareButtonsLayout.hidden = false;
        shareMenuIsUp = true;
        // The photo is taken in a coroutine, so the screenshot path may not be ready until it
        // runs.
        StartCoroutine(cm.TakePhoto());
        photoBooth.ScreenCaptureWasJustSaved(false);
    }

    /// <summary>
    /// Closes the screen capture.
    /// </summary>
    public void CloseScreenCapture()
    {
        overlay.hidden = true;
        previewBG.hidden = true;
        // The camera button is shown whatever the scene allows; Update hides it again on the next
        // frame if the controller says photos are not allowed.
        cameraButton.hidden = false;
        upDownButton.hidden = false;
        shareButtonsLayout.hidden = true;
        shareMenuIsUp = false;
        // The camera manager closes its own preview after this screen's overlay, backdrop and
        // share row are hidden.
        cm.ClosePreview();
    }
}
