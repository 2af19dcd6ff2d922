/*
 * Runs a four-page 3D comic viewer. It plays page-turn clips on the comic object and zoom clips on
 * the camera, keeps the field of view in step with each clip, turns per-page colliders on and off
 * as tap targets, and builds a top bar and a slide-out share bar. Awake loads the unlock flags
 * from PlayerPrefs; Start uses them to choose the reachable pages and the starting value of
 * current_page (1 for the cover, otherwise 2). Swipes, arrow buttons and taps all lead into
 * swipe_UnZoomed, swipe_ZoomedInLeft, swipe_ZoomedInRight or panelDoubleTapped, which share
 * current_page, current_panel and is_zoomed. A share button sets social_chosen, TakePhoto captures
 * the screen into preview, and CacheToDisk writes it as a PNG before switchChosenNetwork
 * dispatches the share and resets the choice. The save-all path, StitchComicPages, turns through
 * every unlocked page, captures each one and hands the textures to ComicPageStitcher.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Easing;
using Object = UnityEngine.Object;

/// <summary>
/// Must be on a GameObject that has a Camera, because the FOV code reads and writes the component's
/// camera property. All inspector references below must be assigned before Start runs.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Page index as the switch statements use it: 1 is the cover and 2 to 4 are the inner pages.
    /// The code's own comments call 2 "Page One". Start overwrites this field with 1 or 2.
    /// </summary>
    private int current_page = 2;
    /// <summary>
    /// The serialized values of the three unlock flags are only defaults. Awake overwrites all
    /// three from PlayerPrefs before Start reads them.
    /// </summary>
    [SerializeField]
    public bool cover_hasBeenUnlocked = true;
    [SerializeField]
    public bool secondPage_hasBeenUnlocked = true;
    [SerializeField]
    public bool thirdPage_hasBeenUnlocked = true;
    /// <summary>
    /// While true, swipes and arrows step between panels rather than pages, and any tap zooms back
    /// out instead of raycasting for a panel.
    /// </summary>
    public bool is_zoomed;
    /// <summary>
    /// Plays the panel-zoom clips named like "p3p2z" and the panel-to-panel clips named like
    /// "p3p2n", built from current_page and current_panel.
    /// </summary>
    public GameObject camera_game_object;
    /// <summary>
    /// Plays the page-turn clips; its isPlaying state is polled by StitchComicPages.
    /// </summary>
    public GameObject comic_game_object;
    public Hashtable camera_animations;

    /// <summary>
    /// Tap targets for each page. Every page change turns on the colliders of the page it lands on
    /// and turns off the ones it leaves, so the raycast in panelDoubleTapped only hits the visible
    /// page.
    /// </summary>
    public GameObject page_1_collider;
    public GameObject[] page_2_colliders;
    public GameObject[] page_3_colliders;
    public GameObject[] page_4_colliders;

    /// <summary>
    /// One-shot clips played through source: page_forward and page_back on page turns, zoom_in when
    /// entering or leaving a zoom, panel_advance when stepping between panels.
    /// </summary>
    public AudioClip page_forward;
    public AudioClip page_back;
    public AudioClip zoom_in;
    public AudioClip panel_advance;
    public AudioSource source;
	
    //we use this to see what panel we are on
    private int current_panel;
    /// <summary>
    /// Set to -1 when no share target is pending. The buttons set 0 for Twitter, 1 for Facebook, 2
    /// for save and 3 for mail, matching the cases in switchChosenNetwork, which resets it to -1.
    /// </summary>
    private int social_chosen = -1;

    #region TopBarUI

    /// <summary>
    /// Holds the top banner, its logo, the back button and the slide toggle for the share bar.
    /// </summary>
    [SerializeField]
    private UIToolkit topbar;
    private UIButton backButton;
    private UISprite top_banner;
    private UISprite topBarMainText;

    private UIButton leftArrow;
    private UIButton rightArrow;

    #endregion

    #region SocialNetworkStuff

    /// <summary>
    /// Holds the share bar, page arrows, overlay, processing message, reveal-more popup and save
    /// popup.
    /// </summary>
    [SerializeField]
    private UIToolkit social;
    private UISprite Background;
    private UISprite ProcessingMessage;
    private UISprite SpriteBar;
    private UIButton SlideInorOut;
    private UIButton FBbutton;
    private UIButton TWbutton;
    private UIButton MAbutton;
    private UIButton SVbutton;

    /// <summary>
    /// Hidden until SVbutton is pressed; its two child buttons choose between a single-screen save
    /// and a stitched save of all pages.
    /// </summary>
    private UISprite savePopup;
    private UIButton btnSaveOne;
    private UIButton btnSaveAll;

    [SerializeField]
    private GameObject UIObject; //the Object (3D) that contains the GUI on screen
    /// <summary>
    /// Filled once in IntializeSocialSharing with the renderers that exist under UIObject at that
    /// moment.
    /// </summary>
    private MeshRenderer[] uiMeshes; //UI element meshes to hide when capturing the preview
    /// <summary>
    /// Allocated once at screen size in RGB24. Each share overwrites it in CapturePreview, and
    /// CacheToDisk encodes it.
    /// </summary>
    public static Texture2D preview;//the texture we are going to use for the captured screenshot

    private SocialNetworking sn; //our social networking

    /// <summary>
    /// Position with the share bar pushed off the right edge, which is where it starts;
    /// slidedPosition is where it sits fully on screen.
    /// </summary>
    private Vector3 originalPosition;
    private Vector3 slidedPosition;

    /// <summary>
    /// False while the reveal-more popup is open. Swipes, arrows and taps all return early until
    /// its close button sets this to true.
    /// </summary>
    private bool isPopUpGone;
    private bool isButtonPushed;  // For some unknown reason the app takes any "tap" to the screen as a panelTap - so lets use this to chill back and stop things
    /// <summary>
    /// The widened FOV recorded in Start; every zoom-out and page change tweens back to it.
    /// </summary>
    private float originalFOV;
    #endregion

    #region use_to_capture_and_stitch_comic
    
    //+ skinned mesh renderers for each page - so we can switch their materials to get screenshots of the pages only
    public SkinnedMeshRenderer page1;
    public SkinnedMeshRenderer page2;
    public SkinnedMeshRenderer page3;
    public SkinnedMeshRenderer page4;
    #endregion

    private static Dictionary<string, int> cl;
    private static Dictionary<string, int> cn;
    private static Dictionary<string, int> co;

    /// <summary>
    /// Looked up by object name in Start; used to open a timed event there and close it in
    /// OnDisable.
    /// </summary>
    private FlurryMetricsController metrics;

    /// <summary>
    /// A missing PlayerPrefs key reads as 0, which means locked. FirstTrigger controls
    /// secondPage_hasBeenUnlocked (page 3), SecondTrigger controls thirdPage_hasBeenUnlocked (page
    /// 4), and ThirdTrigger controls the cover. This runs before Start, which depends on these
    /// values.
    /// </summary>
    private void Awake()
    {
		
        // check magic number PlayerPrefs to see if trigger has been pulled, then continue
        if(PlayerPrefs.GetInt("FirstTriggerHasBeenUnlocked",0) == 0)
        {
            secondPage_hasBeenUnlocked = false;
        }
		else
        {
            secondPage_hasBeenUnlocked = true;
        }
        if(PlayerPrefs.GetInt("SecondTriggerHasBeenUnlocked",0) == 0)
        {
            thirdPage_hasBeenUnlocked = false;
        }
		else
        {
            thirdPage_hasBeenUnlocked = true;
        }
        if(PlayerPrefs.GetInt("ThirdTriggerHasBeenUnlocked",0) == 0)
        {
            cover_hasBeenUnlocked = false;
        }
        else
        {
            cover_hasBeenUnlocked = true;
            // With the cover unlocked, the teaser loop on the comic object is stopped so the
            // page-turn clips start from rest.
            comic_game_object.animation.Stop(); //stop teaser animation when cover has been unlocked
        }
        Debug.Log(secondPage_hasBeenUnlocked);
        Debug.Log(thirdPage_hasBeenUnlocked);
        Debug.Log(cover_hasBeenUnlocked);
    }

    // Use this for initialization
    void Start()
    {
        // Requires an object named MetricsController with that component in the scene; otherwise
        // metrics is null and the next line throws.
        metrics = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();

        // Opens the timed event that OnDisable closes with the same name.
        metrics.flurryEvent("Comic dwell time", true, false);
        // With the cover unlocked, viewing starts on the cover, so only its collider is active.
        if(cover_hasBeenUnlocked)
        {
            comic_game_object.animation.Stop();
            page_1_collider.SetActiveRecursively(true);
            foreach (GameObject _object in page_2_colliders)
                _object.SetActiveRecursively(false);
            foreach (GameObject _object in page_3_colliders)
                _object.SetActiveRecursively(false);
            foreach (GameObject _object in page_4_colliders)
                _object.SetActiveRecursively(false);

            current_page = 1;
        }
        else
        {
            // Otherwise viewing starts on page 2: the cover, page 3 and page 4 colliders go off,
            // and page 2's colliders keep their state from the scene.
            page_1_collider.SetActiveRecursively(false);
            foreach (GameObject _object in page_3_colliders)
                _object.SetActiveRecursively(false);
            foreach (GameObject _object in page_4_colliders)
                _object.SetActiveRecursively(false);
            current_page = 2;
        }
        // The camera is widened by 5 degrees (for example, 60 becomes 65), and that value becomes
        // the unzoomed baseline.
        camera.fieldOfView += 5f;
        originalFOV = camera.fieldOfView;
        top_banner = topbar.addSprite("blank-bar-horizontal-slice.png");

        
        // Stretches the banner across the full screen width and scales only its height by the GUI
        // factor.
        top_banner.setSize(Screen.width, top_banner.height*SceneLoader.GUIScaleFactor);
        top_banner.positionFromTopLeft(0,0);

        topBarMainText = topbar.addSprite("appicon-webslinger.png");
        topBarMainText.scale = new Vector3(SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor,SceneLoader.GUIScaleFactor);	
        topBarMainText.positionFromTop(0.009f);	
		
        SlideInorOut = UIButton.create(topbar, "button-next.png", "button-next.png", 0, 0, -2);	
		
        float photoscale = 0.7f;
        // Resizes the button to 70% of the banner height while keeping its aspect ratio. For
        // example, a 64x64 image on a 100-high banner becomes 64*(100/64)*0.7 = 70 wide and 70
        // high.
        SlideInorOut.setSize(SlideInorOut.width * (top_banner.height/ SlideInorOut.height) * photoscale, top_banner.height * photoscale);
		
        SlideInorOut.parentUIObject = top_banner;
        SlideInorOut.positionFromRight(0.03f);

        backButton = UIButton.create(topbar, "icon-back.png", "icon-back.png", 0, 0, -2);
        backButton.parentUIObject = top_banner;
        backButton.setSize(backButton.width * (top_banner.height/ backButton.height) * photoscale, top_banner.height * photoscale);
        backButton.positionFromLeft(0.03f);
        // Widens the touch area by 30 on each edge beyond the visible icon.
        backButton.normalTouchOffsets = new UIEdgeOffsets(30);
        // Both arrows belong to the social toolkit and sit in the bottom corners at the GUI scale.
        leftArrow = UIButton.create(social, "comic-arrowleft.png", "comic-arrowleft.png", 0, 0, -2);
       
        leftArrow.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);	
        leftArrow.positionFromBottomLeft(0, 0);
		
        rightArrow = UIButton.create(social, "comic-arrowright.png", "comic-arrowright.png", 0, 0, -2);


        rightArrow.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);	
        rightArrow.positionFromBottomRight(0, 0);
        // Has to run after top_banner and SlideInorOut are created, because it positions the share
        // bar using the banner height and attaches the toggle handler to SlideInorOut.
        IntializeSocialSharing();
        
        savePopup = social.addSprite("popup-sharecomic.png");
        savePopup.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        savePopup.positionFromCenter(0, 0);

        savePopup.hidden = true;
        
        btnSaveOne = UIButton.create(social, "button-currentpage.png", "button-currentpage-onclick.png");
        btnSaveOne.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        btnSaveOne.parentUIObject = savePopup;
        btnSaveOne.positionFromBottomLeft(0.1f,0.1f);
        btnSaveOne.hidden = true;
        // Closes the popup and sets the target to 2 (save) only if no target is already pending,
        // then starts a normal single-screen capture.
        btnSaveOne.onTouchUpInside += delegate(UIButton obj)
        {
            savePopup.hidden = true;
            btnSaveOne.hidden = true;
            btnSaveAll.hidden = true;
            if(social_chosen == -1)
                social_chosen = 2;
            StartCoroutine(TakePhoto());
        };

        btnSaveAll = UIButton.create(social, "button-allpages.png", "button-allpages-onclick.png");
        btnSaveAll.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        btnSaveAll.parentUIObject = savePopup;
        btnSaveAll.positionFromBottomRight(0.1f,0.1f);
        btnSaveAll.hidden = true;
        // ButtonHasBeenTouched blocks the tap handler for 0.2 s, so this touch does not also zoom
        // a panel. The stitched save then runs instead of TakePhoto.
        btnSaveAll.onTouchUpInside += delegate(UIButton obj)
        {
            ButtonHasBeenTouched();
            savePopup.hidden = true;
            btnSaveOne.hidden = true;
            btnSaveAll.hidden = true;
            StartCoroutine(StitchComicPages());
        };
        
        backButton.onTouchDown += delegate(UIButton sender)
        {
            Debug.Log("Back to Menu");
            // Called directly so the gesture handlers are removed and the timed event closes
            // before the scene changes.
            OnDisable();
            SceneLoader.loadScene("Menu");
        };
        
        // Ignored while the popup is open. The left arrow goes backwards, the same way as a
        // rightward swipe: to the previous panel when zoomed, otherwise to the previous page.
        leftArrow.onTouchDown += delegate(UIButton sender)
        {
            if(!isPopUpGone)
                return;
            
            ButtonHasBeenTouched();
            
            if(is_zoomed == true)
            { //switch to corresponding panels on left
                swipe_ZoomedInRight();
            }else
            { //switch to corresponding page on left
                swipe_UnZoomed(true);
            }
        };
        
        // The right arrow goes forwards, the same way as a leftward swipe: to the next panel when
        // zoomed, otherwise to the next page.
        rightArrow.onTouchDown += delegate(UIButton sender)
        {
            if(!isPopUpGone)
                return;

            ButtonHasBeenTouched();
            
            if(is_zoomed == true)
            { //switch to corresponding panels on right
                swipe_ZoomedInLeft();
            }else
            { //switch to corresponding page on right
                swipe_UnZoomed(false);
            }
        };
    }

    private void ButtonHasBeenTouched()
    {
        StartCoroutine(WaitForEndOFTouch());
    }
    
    /// <summary>
    /// Keeps isButtonPushed set for 0.2 s; panelDoubleTapped returns early during that time.
    /// </summary>
    private IEnumerator WaitForEndOFTouch()
    {
        isButtonPushed = true;
        yield return new WaitForSeconds(0.2f);
        isButtonPushed = false;
    }

    /// <summary>
    /// The FOV tween currently running through changeFOVTo. It is stopped before a new one starts
    /// so two tweens never write the FOV in the same frame.
    /// </summary>
    private IEnumerator fovChange;

    private void changeFOVTo(float duration, float new_fov)
    {
        if (fovChange != null)
            StopCoroutine(fovChange);
        fovChange = CameraChangeFovTo(duration, new_fov);
        StartCoroutine(fovChange);
    }
    
    /// <summary>
    /// Eases the FOV with progress = (elapsed/duration)^2. For example, going from 65 to 27 over 1
    /// s, at 0.5 s progress is 0.25 and the FOV is 65 + (27-65)*0.25 = 55.5.
    /// </summary>
    private IEnumerator CameraChangeFovTo(float duration, float new_fov)
    {
        Debug.Log("Switch camera FOV to : " + new_fov + " duration : " + duration);
        float elapsed_Time = 0;
        float progress = 0;
        float oldFOV = camera.fieldOfView;
        // A duration of 0 or less skips the loop and jumps straight to the target.
        while (elapsed_Time < duration)
        {
            camera.fieldOfView = Mathf.Lerp(oldFOV, new_fov, progress);
            yield return null;
            elapsed_Time += Time.deltaTime;
            progress = Mathf.Pow(elapsed_Time / duration, 2);
        }
        // The loop exits as soon as elapsed time reaches the duration, before progress 1 is
        // applied, so the exact target is set here.
        camera.fieldOfView = new_fov;
    }
	
    //Functions to be called to change pages
    private void ThirdPageToFirst(bool rewind)
    {
        // Moves between page 4 and page 2 when the cover is locked. Without rewind the clip plays
        // forward and lands on page 2. With rewind it plays backward from page 2 and lands on page
        // 4.
        AnimationState a = comic_game_object.animation.PlayQueued("All-flip-back-locked");

        if (rewind)
        {
            // A backward play needs the queued state to start at its last frame with negative
            // speed. The 0.0001 offset keeps the start time just inside the clip.
            a.time = a.length - 0.0001f;
            a.speed = -1;
            source.PlayOneShot(page_back);
            current_page = 4;
        }
        else
        {
            current_page = 2;
            source.PlayOneShot(page_back);
        }
        // Page 4 colliders are active only when landing on page 4, and page 2 colliders only when
        // landing on page 2.
        foreach (GameObject _object in page_4_colliders)
            _object.SetActiveRecursively(rewind);
        foreach (GameObject _object in page_2_colliders)
            _object.SetActiveRecursively(!rewind);
    }
    /// <summary>
    /// Same as ThirdPageToFirst but between page 4 and the cover, using the clip that includes the
    /// cover: without rewind it lands on 1, with rewind it lands on 4.
    /// </summary>
    private void ThirdPageToCover(bool rewind)
    {
        AnimationState a = comic_game_object.animation.PlayQueued("All-flip-back");
        if (rewind)
        {
            a.time = a.length - 0.0001f;
            a.speed = -1;
            source.PlayOneShot(page_back);
            current_page = 4;
        }
        else
        {
            current_page = 1;
            source.PlayOneShot(page_back);
        }
        foreach (GameObject _object in page_4_colliders)
            _object.SetActiveRecursively(rewind);
        page_1_collider.SetActiveRecursively(!rewind);
    }

    /// <summary>
    /// Turns between the cover and page 2: forward lands on 2, rewind plays the same clip backward
    /// and lands on 1. The colliders follow the page it lands on.
    /// </summary>
    private void CoverToFirst(bool rewind)
    {
        AnimationState a = comic_game_object.animation.PlayQueued("Page-1-page-turn");

        if (rewind)
        {
            a.speed = -1;
            a.time = a.length - 0.0001f;
            source.PlayOneShot(page_back);
            current_page = 1;

        }
        else
        {
            source.PlayOneShot(page_forward);
            a.speed = 1;
            current_page = 2;
        }
        page_1_collider.SetActiveRecursively(rewind);
        foreach (GameObject _object in page_2_colliders)
            _object.SetActiveRecursively(!rewind);
		
    }

    /// <summary>
    /// Turns between pages 2 and 3 using "Page-2-page-turn": forward lands on 3, rewind lands on 2.
    /// </summary>
    private void FirstPageToSecond(bool rewind)
    {
		
        AnimationState a = comic_game_object.animation.PlayQueued("Page-2-page-turn");

        if (rewind)
        {
            a.speed = -1;
            a.time = a.length - 0.0001f;
            source.PlayOneShot(page_back);
            current_page = 2;

        }
        else
        {
            source.PlayOneShot(page_forward);
            a.speed = 1;
            current_page = 3;
        }
        foreach (GameObject _object in page_2_colliders)
            _object.SetActiveRecursively(rewind);
        foreach (GameObject _object in page_3_colliders)
            _object.SetActiveRecursively(!rewind);
    }

    /// <summary>
    /// Turns between pages 3 and 4 using "Page-3-page-turn": forward lands on 4, rewind lands on 3.
    /// </summary>
    private void SecondPageToThird(bool rewind)
    {
        
        AnimationState a = comic_game_object.animation.PlayQueued("Page-3-page-turn");

        if (rewind)
        {
            a.speed = -1;
            a.time = a.length - 0.0001f;
            source.PlayOneShot(page_back);
            current_page = 3;

        }
        else
        {
            source.PlayOneShot(page_forward);
            a.speed = 1;
            current_page = 4;
        }
        foreach (GameObject _object in page_3_colliders)
            _object.SetActiveRecursively(rewind);
        foreach (GameObject _object in page_4_colliders)
            _object.SetActiveRecursively(!rewind);

    }

    /// <summary>
    /// Sets the FOV target for a camera clip played backward, with a tween that lasts as long as
    /// the clip. A reversed "pXpYn" arrives at panel Y, so it gets the same value
    /// ChangeFOVFor_Normal gives "pXpYz". For example, "p3p2n" reversed tweens to 22, the FOV for
    /// "p3p2z".
    /// </summary>
    private void ChangeFOVFor_Reversed(string animation_name)
    {
        switch (animation_name)
        {
            case "p2p1n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 27);
                break;
            case "p2p2n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 18f);
                break;
            case "p2p3n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 28f);
                break;
            case "p3p1n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 22f);
                break;
            case "p3p2n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 22f);
                break;
            case "p3p3n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 24);
                break;
            case "p4p1n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 23f);
                break;
            case "p4p2n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 18);
                break;
            case "p4p3n":
            case "p4p4n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 20f);
                break;
            case "p4p5n":
                changeFOVTo(camera_game_object.animation[animation_name].length, 24);
                break;

            // A reversed "z" clip is a full zoom-out, so every one of these returns to
            // originalFOV.
            case "p2p1z":
            case "p2p2z":
            case "p2p3z":
            case "p2p4z":
            case "p3p1z":
            case "p3p2z":
            case "p3p3z":
            case "p3p4z":
            case "p4p1z":
            case "p4p2z":
            case "p4p3z":
            case "p4p4z":
            case "p4p5z":
            case "p4p6z":
                changeFOVTo(camera_game_object.animation[animation_name].length, originalFOV);
                break;
            // A name not listed leaves the FOV unchanged.
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the FOV target for a camera clip played forward. Each case pairs a "z" clip (zoom
    /// straight into panel Y) with the "n" clip that arrives at the same panel. For example,
    /// "p2p1n" moves from panel 1 to 2 and tweens to 18, the same as "p2p2z".
    /// </summary>
    private void ChangeFOVFor_Normal(string animation_name)
    {
        switch (animation_name)
        {
            case "p2p1z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 27);
                break;
            case "p2p1n":
            case "p2p2z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 18f);
                break;
            case "p2p2n":
            case "p2p3z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 28f);
                break;
            case "p2p3n":
            case "p2p4z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 25);
                break;
            case "p3p1z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 22f);
                break;
            case "p3p1n":
            case "p3p2z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 22f);
                break;
            case "p3p2n":
            case "p3p3z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 24f);
                break;
            case "p3p3n":
            case "p3p4z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 23f);
                break;
            case "p4p1z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 23f);
                break;
            case "p4p1n":
            case "p4p2z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 18f);
                break;
            case "p4p2n":
            case "p4p3z":
            case "p4p3n":
            case "p4p4z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 20);
                break;
            case "p4p4n":
            case "p4p5z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 24);
                break;
            case "p4p5n":
            case "p4p6z":
                changeFOVTo(camera_game_object.animation[animation_name].length, 22);
                break;

            default:
                break;
        }
    }

    // Swipe Control Function
    private void swipe_UnZoomed(bool isRight)
    {
        // If a zoom left the camera narrower than the baseline, it widens back over 0.33 s. This
        // tween does not go through changeFOVTo.
        if (camera.fieldOfView < originalFOV)
        {
            StartCoroutine(CameraChangeFovTo(0.33f, originalFOV));
        }

        is_zoomed = false;

        // isRight goes backwards through the pages and false goes forwards, and both wrap around
        // the unlocked pages. secondPage_hasBeenUnlocked gates page 3, thirdPage_hasBeenUnlocked
        // gates page 4 and cover_hasBeenUnlocked gates page 1.
        switch (current_page)
        {
            case 1: // On cover page
                if (isRight)
                {
                    ThirdPageToCover(isRight);
                }
                else
                {
                    CoverToFirst(isRight);
                }
                break;

            // Going back from page 2 leads to the cover if it is unlocked, otherwise wraps to page
            // 4, and if only page 3 is open, moves to page 3. Going forward reaches page 3 only if
            // it is unlocked; otherwise nothing happens.
            case 2: // Page One
                if (isRight)
                {
                    if (cover_hasBeenUnlocked)
                    {
                        CoverToFirst(true);
                    }
                    else if(thirdPage_hasBeenUnlocked)
                    {
                        ThirdPageToFirst(true);
                    }
                    else if(secondPage_hasBeenUnlocked)
                    {
                        FirstPageToSecond(false);
                    }
                }else if(secondPage_hasBeenUnlocked)
                {
                    FirstPageToSecond(false);
                }
                break;

            // Going forward from page 3 leads to page 4 if it is unlocked; otherwise it wraps back
            // to page 2 by reversing the page-2 turn.
            case 3: // Page Two
                if (isRight)
                {
                    FirstPageToSecond(isRight);
                }
                else if (thirdPage_hasBeenUnlocked)
                {
                    SecondPageToThird(isRight);
                }else
                {
                    FirstPageToSecond(true);
                }
                break;

            // Going forward from page 4 wraps to the cover if it is unlocked, otherwise to page 2.
            case 4: // Page Three
                if (isRight)
                    SecondPageToThird(true);
                else if(cover_hasBeenUnlocked)
                    ThirdPageToCover(false);
                else 
                    ThirdPageToFirst(false);
                break;
        }
    }

    /// <summary>
    /// Steps back one panel. There is no case for current_page 1, which matches panelDoubleTapped
    /// never zooming on the cover.
    /// </summary>
    private void swipe_ZoomedInRight()
    {
        switch (current_page)
        {
            case 2: // Page One
                // On panel 1 there is no earlier panel, so the zoom is reversed and
                // swipe_UnZoomed(true) turns to the previous page and clears is_zoomed.
                if (current_panel == 1) //If in panel 1 and user clicks right, rewind zoom in panel 1 - scroll to the current page
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p2p1z");
                    ChangeFOVFor_Reversed("p2p1z");
                    source.PlayOneShot(panel_advance);
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    swipe_UnZoomed(true);
                    
                }
                else // otherwise, zoom in on previous panel, current panel - 1
                {
                    // The clip "pXp(N-1)n" moved from panel N-1 to N, so playing it backward
                    // returns there. For example, page 3 panel 3 plays "p3p2n" backward, tweens
                    // the FOV to 22 and sets current_panel to 2.
                    AnimationState a = camera_game_object.animation.PlayQueued("p2p" + (current_panel - 1) + "n");
                    ChangeFOVFor_Reversed("p2p" + (current_panel - 1) + "n");
                    source.PlayOneShot(panel_advance);
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    current_panel--;
                    
                }
                break;

            case 3: // Page Two
                if (current_panel == 1) //If in panel 1 and user clicks right, rewind zoom in panel 1 - scroll to the current page
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p3p1z");
                    ChangeFOVFor_Reversed("p3p1z");
                    source.PlayOneShot(panel_advance);
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    swipe_UnZoomed(true);
                }
                else
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p3p" + (current_panel - 1) + "n");
                    ChangeFOVFor_Reversed("p3p" + (current_panel - 1) + "n");
                    source.PlayOneShot(panel_advance);
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    current_panel--;
                }
                break;
            // Page 4 follows the same rule; here the zoom_in clip sounds on the way out instead of
            // panel_advance.
            case 4:
                if (current_panel == 1)
                {
                    source.PlayOneShot(zoom_in);
                    AnimationState a = camera_game_object.animation.PlayQueued("p4p1z");
                    ChangeFOVFor_Reversed("p4p1z");
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    swipe_UnZoomed(true);
                }
                else
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p4p" + (current_panel - 1) + "n");
                    ChangeFOVFor_Reversed("p4p" + (current_panel - 1) + "n");
                    source.PlayOneShot(panel_advance);
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    current_panel--;
                }
                break;
        }
    }

    /// <summary>
    /// Steps forward one panel. The last panel (4 on pages 2 and 3, 6 on page 4) reverses its zoom
    /// and calls swipe_UnZoomed(false) to move to the next page.
    /// </summary>
    private void swipe_ZoomedInLeft()
    {
        switch (current_page)
        {
            case 2: // Page One
                if (current_panel == 4)
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p2p4z");
                    ChangeFOVFor_Reversed("p2p4z");
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    swipe_UnZoomed(false);
                }
                else
                {
                    // Plays "pXpNn" forward to move from panel N to N+1. For example, page 4 panel
                    // 5 plays "p4p5n", tweens to 22 and sets current_panel to 6.
                    camera_game_object.animation.PlayQueued("p2p" + current_panel + "n");
                    ChangeFOVFor_Normal("p2p" + current_panel + "n");
                    source.PlayOneShot(panel_advance);
                    current_panel++;
                }
                break;

            case 3: // Page Two
                if (current_panel == 4)
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p3p4z");
                    ChangeFOVFor_Reversed("p3p4z");
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    swipe_UnZoomed(false);
                }
                else
                {
                    camera_game_object.animation.PlayQueued("p3p" + current_panel + "n");
                    ChangeFOVFor_Normal("p3p" + current_panel + "n");
                    source.PlayOneShot(panel_advance);
                    current_panel++;
                }
                break;
            case 4:
                if (current_panel == 6)
                {
                    AnimationState a = camera_game_object.animation.PlayQueued("p4p6z");
                    ChangeFOVFor_Reversed("p4p6z");
                    a.speed = -1;
                    a.time = a.length - 0.0001f;
                    swipe_UnZoomed(false);
                }
                else
                {
                    camera_game_object.animation.PlayQueued("p4p" + current_panel + "n");
                    ChangeFOVFor_Normal("p4p" + current_panel + "n");
                    source.PlayOneShot(panel_advance);
                    current_panel++;
                }
                break;
        }
    }

    /// <summary>
    /// Runs before Start, so the gesture handlers are active from the first frame. OnDisable
    /// removes them again.
    /// </summary>
    void OnEnable()
    {
		
        FingerGestures.OnSwipe += onSwipe;
        FingerGestures.OnFingerTap += panelDoubleTapped;
		 
    }
    void OnDisable()
    {
		
        // Also called directly before scene loads. Removing a handler that is no longer subscribed
        // is a no-op for C# events.
        FingerGestures.OnSwipe -= onSwipe;
        FingerGestures.OnFingerTap -= panelDoubleTapped;
        metrics.flurryEvent("Comic dwell time", true, true);

    }
    /// <summary>
    /// Ignored while the popup is open. Up and down swipes fall through both switches without
    /// effect.
    /// </summary>
    private void onSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        if(!isPopUpGone)
            return;
		
        // Zoomed: a rightward swipe goes to the previous panel and a leftward swipe to the next.
        // Unzoomed: the same mapping applies to pages.
        if (is_zoomed == true)
        {
            switch (direction)
            {
                case FingerGestures.SwipeDirection.Right:
                    swipe_ZoomedInRight();
                    break;
                case FingerGestures.SwipeDirection.Left:
                    swipe_ZoomedInLeft();
                    break;
            }
        }
        else
        {
            switch (direction)
            {
                case FingerGestures.SwipeDirection.Left: 
                    swipe_UnZoomed(false);
                    break;
                case FingerGestures.SwipeDirection.Right: 
                    swipe_UnZoomed(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Subscribed to FingerGestures.OnFingerTap, so it runs on each tap. It is blocked while the
    /// popup is open and for 0.2 s after a button press.
    /// </summary>
    private void panelDoubleTapped(int i, Vector2 pos)
    {
        if(!isPopUpGone)
            return;
        
        if(isButtonPushed)
            return;
        
        // When unzoomed, the name of the object hit by a ray from Camera.mainCamera through the
        // tap point decides the action. A miss or an unlisted name does nothing.
        if (!is_zoomed)
        {
            RaycastHit hit;
            hit = new RaycastHit();

            Ray ray = Camera.mainCamera.ScreenPointToRay(pos);

            string tapped = string.Empty;
            if (Physics.Raycast(ray, out hit))
            {
                tapped = hit.transform.name;
                Debug.Log(tapped);

                switch (tapped)
                {
                    // Tapping the cover turns it to page 2 directly with Play rather than
                    // PlayQueued, and switches the active colliders to page 2.
                    case "Page-1-Panel-1":
                        comic_game_object.animation.Play("Page-1-page-turn");
                        source.PlayOneShot(page_forward);
                        page_1_collider.SetActiveRecursively(false);
                        foreach (GameObject _object in page_2_colliders)
                            _object.SetActiveRecursively(true);
                        current_page = 2;
                        break;

                    // Each panel case records the panel, sets the zoom flag and plays that panel's
                    // "z" clip forward with its matching FOV. Later steps use current_panel to
                    // build clip names.
                    case "Page-2-Panel-1":
                        current_panel = 1;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p2p1z");
                        ChangeFOVFor_Normal("p2p1z");
                        
                        break;

                    case "Page-2-Panel-2":
                        current_panel = 2;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p2p2z");
                        ChangeFOVFor_Normal("p2p2z");
                        break;

                    case "Page-2-Panel-3":
                        current_panel = 3;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p2p3z");
                        ChangeFOVFor_Normal("p2p3z");
                        
                        break;

                    case "Page-2-Panel-4":
                        current_panel = 4;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p2p4z");
                        ChangeFOVFor_Normal("p2p4z");
                        break;


                    case "Page-3-Panel-1":
                        current_panel = 1;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p3p1z");
                        ChangeFOVFor_Normal("p3p1z");
                        break;

                    case "Page-3-Panel-2":
                        current_panel = 2;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p3p2z");
                        ChangeFOVFor_Normal("p3p2z");

                        break;

                    case "Page-3-Panel-3":
                        current_panel = 3;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p3p3z");
                        ChangeFOVFor_Normal("p3p3z");
			
                        break;

                    case "Page-3-Panel-4":
                        current_panel = 4;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p3p4z");
                        ChangeFOVFor_Normal("p3p4z");
                        break;

                    case "Page-4-Panel-1":
                        current_panel = 1;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p4p1z");
                        ChangeFOVFor_Normal("p4p1z");

                        break;

                    case "Page-4-Panel-2":
                        current_panel = 2;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p4p2z");
                        ChangeFOVFor_Normal("p4p2z");
                        break;

                    case "Page-4-Panel-3":
                        current_panel = 3;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p4p3z");
                        ChangeFOVFor_Normal("p4p3z");
                        break;

                    case "Page-4-Panel-4":
                        current_panel = 4;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p4p4z");
                        ChangeFOVFor_Normal("p4p4z");
                        break;

                    case "Page-4-Panel-5":
                        current_panel = 5;
                        is_zoomed = true;
                        source.PlayOneShot(zoom_in);
                        camera_game_object.animation.Play("p4p5z");
                        ChangeFOVFor_Normal("p4p5z");
			
                        break;

                    case "Page-4-Panel-6":
                        current_panel = 6;
                        source.PlayOneShot(zoom_in);
                        is_zoomed = true;
                        camera_game_object.animation.Play("p4p6z");
                        ChangeFOVFor_Normal("p4p6z");

                        break;

                    default:
                        // DO NOTHING
                        break;
                }
            }
        }
        else
        {
            // When zoomed, any tap zooms back out. For example, page 3 panel 2 plays "p3p2z"
            // backward and tweens to originalFOV.
            source.PlayOneShot(zoom_in);
            AnimationState a = camera_game_object.animation.PlayQueued("p" + current_page + "p" + current_panel + "z");
            a.speed = -1;
            a.time = a.length - 0.0001f;
            ChangeFOVFor_Reversed("p" + current_page + "p" + current_panel + "z");
            is_zoomed = false; 
            // -1 marks that no panel is zoomed; the next zoom sets a real panel again.
            current_panel = -1;
        }
    }

    private void panelTapped(int i, Vector2 pos)
    {
        Debug.Log("Single Tap");
    }

    /// <summary>
    /// Tweens the share bar over 0.3 s from its off-screen start to its visible position; SlideOut
    /// reverses it.
    /// </summary>
    private void SlideIn()
    {
        SpriteBar.positionFromTo(0.3f, originalPosition, slidedPosition, Linear.easeIn);
    }
    private void SlideOut()
    {
        SpriteBar.positionFromTo(0.3f, slidedPosition, originalPosition, Linear.easeOut);
    }
	
    /// <summary>
    /// Builds the share bar, overlay, processing message and share buttons, and the reveal-more
    /// popup when the cover is locked. It reads top_banner and SlideInorOut, so Start calls it
    /// after creating them.
    /// </summary>
    private void IntializeSocialSharing()
    {
	        // Setup the preview texture
			preview = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
	
	        // Get the canvas meshes for enabling/disabling when capturing
			uiMeshes = UIObject.GetComponentsInChildren<MeshRenderer>();
	
	        // Get the social networking stuff
	        sn = SocialNetworking.Instance;
	        // Setup the spritebar on the top right again..
	
	        SpriteBar = social.addSprite("social_bg.png");
	        // The bar is drawn at twice the GUI scale.
	        SpriteBar.scale = new Vector3(2 * SceneLoader.GUIScaleFactor, 2 * SceneLoader.GUIScaleFactor, 2 * SceneLoader.GUIScaleFactor);
	        // First places the bar just under the banner at the right edge and records that spot
	        // as the visible position.
	        SpriteBar.pixelsFromTopRight((int)top_banner.height, 0);
	        slidedPosition = SpriteBar.position;
	        // Then moves it right by its own width, off screen, and records that as the starting
	        // position, where it stays until toggled.
	        SpriteBar.pixelsFromTopRight((int)top_banner.height, (int)-SpriteBar.width);
	        originalPosition = SpriteBar.position;
		
	        float scale = 0.7f;
			
			// Setup the BG (background overlay)
	        Background = social.addSprite("BG_Overlay.png");
	        // At 1.5 times the screen size and centred, the overlay covers the whole screen with
	        // margin on every side.
	        Background.setSize(Screen.width * 1.5f, Screen.height * 1.5f);
	        
	        Background.positionCenter();
	        Background.hidden = true;
			
	        // Setup the Background progress indicator (processing message..)
	        ProcessingMessage = social.addSprite("processing.png");
	        ProcessingMessage.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
	        ProcessingMessage.positionCenter();
	        ProcessingMessage.hidden = true;
			
	        // The buttons
	        TWbutton = UIButton.create(social, "icon-twitter.png", "icon-twitter-on.png", 0, 0, -2);
	        TWbutton.parentUIObject = SpriteBar;
	        // Each icon is 70% of the bar width and keeps its aspect ratio. For example, a bar 100
	        // wide and a 64x48 icon give 70 x 52.5. The four centre offsets of -0.3, -0.1, 0.1 and
	        // 0.3 space the icons evenly.
	        TWbutton.setSize(SpriteBar.width * scale, SpriteBar.width * scale / TWbutton.width * TWbutton.height);
	        TWbutton.positionFromCenter(-0.3f, 0);
	
	        FBbutton = UIButton.create(social, "icon-fb.png", "icon-fb-on.png", 0, 0, -2);
	        FBbutton.parentUIObject = SpriteBar;
	        FBbutton.setSize(SpriteBar.width * scale, SpriteBar.width * scale / FBbutton.width * FBbutton.height);
	        FBbutton.positionFromCenter(-0.1f, 0);
	        
	        SVbutton = UIButton.create(social, "icon-save.png", "icon-save-on.png", 0, 0, -2);
	        SVbutton.parentUIObject = SpriteBar;
	        SVbutton.setSize(SpriteBar.width * scale, SpriteBar.width * scale / SVbutton.width * SVbutton.height);
	        SVbutton.positionFromCenter(0.1f, 0);
	
	        MAbutton = UIButton.create(social, "icon-mail.png", "icon-mail-on.png", 0, 0, -2);
	        MAbutton.parentUIObject = SpriteBar;
	        MAbutton.setSize(SpriteBar.width * scale, SpriteBar.width * scale / MAbutton.width * MAbutton.height);
		    MAbutton.positionFromCenter(0.3f, 0);
	
			// Uses the same key Awake used for the cover flag. While the cover is locked, a popup
			// opens and blocks all comic input.
			if(PlayerPrefs.GetInt("ThirdTriggerHasBeenUnlocked",0) == 0)
			{
				isPopUpGone = false;
				
				float bonusSocialScale = 1.2f;
	            UIButton reveal_morePopUp = UIButton.create(social, "popup-comic-revealmore.png", "popup-comic-revealmore.png", 0, 0, -2);
	            reveal_morePopUp.scale = new Vector3(SceneLoader.GUIScaleFactor * bonusSocialScale, SceneLoader.GUIScaleFactor * bonusSocialScale, SceneLoader.GUIScaleFactor * bonusSocialScale);
	            reveal_morePopUp.positionFromLeft(0.1f);
	            // Tilted 10 degrees on the z axis.
	            reveal_morePopUp.eulerAngles = new Vector3(0,0,10f);
	
	            UIButton close_popUP = UIButton.create(social, "button-close.png", "button-close.png", 0, 0, -3);
	            close_popUP.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
	            close_popUP.parentUIObject = reveal_morePopUp;
	            // Offset by half its own size so it sits on the popup's top-left corner.
	            close_popUP.pixelsFromTopLeft((int) (-close_popUP.width / 2),(int) (-close_popUP.height / 2));
	            
	            // Tapping the popup itself closes the timed event and loads the "DVD_Unlock"
	            // scene.
	            reveal_morePopUp.onTouchUpInside += delegate(UIButton sender)
	            {
	                OnDisable();
	                SceneLoader.loadScene("DVD_Unlock");
	            };
	
	            // The close button hides and disables both the popup and itself, and sets
	            // isPopUpGone to true, which unblocks swipes, arrows and taps.
	            close_popUP.onTouchDown += delegate(UIButton sender)
	            {
					isPopUpGone = true;
	    
	                reveal_morePopUp.disabled = true;
	                reveal_morePopUp.hidden = true;
	
	                close_popUP.hidden = true;
	                close_popUP.disabled = true;
	            };
	        }else
			{
				isPopUpGone = true;
			}
			
	        // Toggles the bar only when it is exactly at one end. A tap during the 0.3 s slide
	        // matches neither position and only logs.
	        SlideInorOut.onTouchDown += delegate(UIButton sender)
	        {
	            if (SpriteBar.position.Equals(originalPosition))
	            {
	                SlideIn();
	            }
	            else if (SpriteBar.position.Equals(slidedPosition))
	            {
	                SlideOut();
	            }
	            else
	            {
	                Debug.Log("Invalid Operation");
	            }
	
	        };
			
	        // The target is set only if none is pending, so a tap during a share in progress keeps
	        // the earlier target until switchChosenNetwork resets it.
	        TWbutton.onTouchUpInside += delegate(UIButton sender)
	        {
	            if (social_chosen == -1)
	            {
	                social_chosen = 0;
	            }
	
	            StartCoroutine(TakePhoto());
	        };
	
	        FBbutton.onTouchUpInside += delegate(UIButton sender)
	        {
	            if (social_chosen == -1)
	            {
	                social_chosen = 1;
	            }
	
	            StartCoroutine(TakePhoto());
	        };
	
	        // Save does not capture right away; it opens the popup, where btnSaveOne or btnSaveAll
	        // starts the capture.
	        SVbutton.onTouchUpInside += delegate(UIButton sender)
	        {
	            savePopup.hidden = false;
	            btnSaveOne.hidden = false;
	            btnSaveAll.hidden = false;
	        };
	
	        MAbutton.onTouchUpInside += delegate(UIButton sender)
	        {
	            if (social_chosen == -1)
	            {
	                social_chosen = 3;
	            }
	
	            StartCoroutine(TakePhoto());
	        };
    }
	
	/// <summary>
	/// Runs after CacheToDisk has written the PNG. Of the four targets, only Facebook is passed the
	/// preview texture; the others take no argument. Any other value just logs.
	/// </summary>
	void switchChosenNetwork()
	{
	    switch (social_chosen)
	    {
	        case 0:
	            sn.TwitterPostImage();
	            break;
	        case 1:
	            sn.FacebookPostImage(preview);
	            break;
	        case 2:
	            sn.SaveImage();
	            break;
	        case 3:
	            sn.Email();
	            break;
	        default:
	            Debug.Log("Nope, you did it wrong");
	            break;
	    }
		// It also resets the choice and hides the overlay and processing message shown by
		// TakePhoto, whichever case ran.
		Resources.UnloadUnusedAssets();
		social_chosen = -1;
		Background.hidden = true;
		ProcessingMessage.hidden = true;
	}

    /// <summary>
    /// Turns through every unlocked page in order, captures a full-screen texture of each, stitches
    /// them into one PNG in the temporary cache and saves it.
    /// </summary>
    private IEnumerator StitchComicPages()
    {
        string pathForSavedImage = Application.temporaryCachePath;
        string fileName = "screenshot.png";

        // Index 0 is the cover and 1 is page 2, which is always included; 2 and 3 follow the page
        // 3 and page 4 flags.
        bool[] pagesUnlocked = new bool[] {
            cover_hasBeenUnlocked ? true : false,
            true,
            secondPage_hasBeenUnlocked ? true : false,
            thirdPage_hasBeenUnlocked ? true : false
        };

            // All colliders go off so taps during the capture hit nothing.
            page_1_collider.SetActiveRecursively(false);
        foreach (GameObject _object in page_2_colliders)
            _object.SetActiveRecursively(false);
        foreach (GameObject _object in page_3_colliders)
            _object.SetActiveRecursively(false);
        foreach (GameObject _object in page_4_colliders)
            _object.SetActiveRecursively(false);
        //flip back to the first available page via animation
        if (cover_hasBeenUnlocked &&  current_page != 1)
        {
            // Flips back to the first reachable page: the cover if it is unlocked, otherwise page
            // 2. If already there, no clip plays and the wait below ends at once.
            comic_game_object.animation.Play("All-flip-back");
            
        }else if(!cover_hasBeenUnlocked && current_page != 2)
        {
            comic_game_object.animation.Play("All-flip-back-locked");
        }
        // Polls until the comic object has no clip playing.
        while(comic_game_object.animation.isPlaying)
        {
            
            yield return new WaitForEndOfFrame();
        }
        //hide UI & take screenshot
        HideUI();
        List<Texture2D> pageTextures = new List<Texture2D>();
        // Starts at the cover only when it is unlocked. For example, with the cover and page 4
        // locked and page 3 open, index 1 is captured as is, index 2 turns with "Page-2-page-turn"
        // and is captured, and index 3 is skipped, giving two textures.
        for(int i = cover_hasBeenUnlocked ? 0 : 1; i < pagesUnlocked.Length; i++)
        {
            if(!pagesUnlocked[i])
                continue;
            // On the cover, reaching page 2 needs "Page-1-page-turn". Without the cover, index 1
            // is already on screen, so it needs no turn.
            if(i == 1 && cover_hasBeenUnlocked)
            {
                comic_game_object.animation.Play("Page-1-page-turn");                
            }else if(i > 1)
            {
                comic_game_object.animation.Play("Page-"+i+"-page-turn");
            }
            while (comic_game_object.animation.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
			Debug.Log("Getting screenshot of page: " + (i+1));
			// A new texture is made for each page, so earlier captures are not overwritten.
			Texture2D currpageTexture = new Texture2D(Screen.width,Screen.height, TextureFormat.ARGB32, false); 
			
			// ReadPixels copies the current render target, so the wait makes sure the finished
			// frame is read.
			yield return new WaitForEndOfFrame();
            
			currpageTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            currpageTexture.Apply();
			
			yield return new WaitForEndOfFrame();
			
			// Compresses in place to reduce memory held by the list before stitching; false
			// selects the faster, lower-quality mode.
			currpageTexture.Compress(false);
            pageTextures.Add(currpageTexture);
        }

        
        
        Resources.UnloadUnusedAssets();
        // The stitch is awaited so the strip is on disk before it goes to the gallery.
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(ComicPageStitcher.StitchTextures(pathForSavedImage, fileName, pageTextures.ToArray()));
		Debug.Log("Saved comic-strip to: " + pathForSavedImage + "/" + fileName);
        // Points the shared file name at the stitched image before asking for the save.
        SocialNetworking.Instance.globalFileName = fileName;
        SocialNetworking.Instance.SaveImage();

        //unhide UI & set current page back to original
        Resources.UnloadUnusedAssets();
        ShowUI();
        // Afterwards, the comic flips back to its first reachable page and only that page's
        // colliders are restored.
        if (cover_hasBeenUnlocked)
        {
            comic_game_object.animation.Play("All-flip-back");
            current_page = 1;
            page_1_collider.SetActiveRecursively(true);
        }else
        {
            // Without page 3 no turn happened during capture, so page 2 is still showing and no
            // flip back is played.
            if(secondPage_hasBeenUnlocked)
                comic_game_object.animation.Play("All-flip-back-locked");
            current_page = 2;
            foreach (GameObject _object in page_2_colliders)
                _object.SetActiveRecursively(true);

        }
    }

    /// <summary>
    /// Only stops rendering of the meshes gathered in IntializeSocialSharing; the objects stay
    /// active. ShowUI turns the same renderers back on.
    /// </summary>
    void HideUI()
    {
        for (int i = 0; i < uiMeshes.Length; i++)
        {
            uiMeshes[i].enabled = false;
        }
    }

    void ShowUI()
    {
        for (int i = 0; i < uiMeshes.Length; i++)
        {
            uiMeshes[i].enabled = true;
        }
    }

    /// <summary>
    /// Shows the overlay, hides the UI, captures one frame, then shows the UI again. The overlay
    /// stays up until switchChosenNetwork hides it after the file is written.
    /// </summary>
    private IEnumerator TakePhoto()
    {
        ProcessingMessage.hidden = false;
        Background.hidden = false;
		
		// Waits one frame so the overlay is displayed before the capture work starts.
		yield return null;
		InstantReplay.m_Capturing = true;
        // Hide UI and wait for end of frame
        HideUI();
		
		// Capture the preview
		yield return new WaitForEndOfFrame();
        // Runs after WaitForEndOfFrame, so the read sees the completed frame drawn without the UI.
        CapturePreview();
        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
        // Another end-of-frame wait comes first, so the UI reappears only after the capture frame.
        ShowUI();
		
		yield return null;

    }
	
	/// <summary>
	/// Reads the whole screen into preview, so it must be called after rendering completes. Apply
	/// uploads the pixels before the PNG encode.
	/// </summary>
	public void CapturePreview()
	{
	    preview.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
	    preview.Apply();
		string filename = "screenshot.png";
	    SocialNetworking.Instance.globalFileName = filename;
		StartCoroutine(CacheToDisk(filename));
	}
	

    /// <summary>
    /// Writes the PNG to temporaryCachePath/screenshot.png, replacing any earlier file of that
    /// name, including the stitched strip, which uses the same name.
    /// </summary>
    IEnumerator CacheToDisk(string filename)
    {
        string screenshotPath = Application.temporaryCachePath + "/" + filename;
        var bytes = preview.EncodeToPNG();
        // An exception from the write ends the coroutine, so switchChosenNetwork does not run and
        // social_chosen keeps its value.
        File.WriteAllBytes(screenshotPath, bytes);
        yield return null;
        switchChosenNetwork();
    }
}
