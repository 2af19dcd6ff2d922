/*
 * Runs a three-stage face-photo screen: a live view with a face outline and capture button, a
 * cropping stage with crop and retake buttons, and a confirm stage that starts slicing the
 * picture. Start builds both UIToolkit layers, wires the touch handlers and places the cropping
 * plane to fill the camera view. Capture hands off to the TakeFacePicture screenshot coroutine.
 * Crop shows an overlay and a progress dialog, then starts ControlPoint.SlicePicture once, guarded
 * by thirdStage. Retake reverses the fades, resets the control points, moves arCamera back and
 * frees the shared static lastFrame.
 */
using UnityEngine;
using System.Collections;

public class PhotoShootController : MonoBehaviour
{
	[SerializeField] private TakeFacePicture cameraHandler = null;
	[SerializeField] private ControlPoint contrlPntHandler = null;
    [SerializeField] private GameObject videoFeedPlane = null;
    [SerializeField] private GameObject cropingPlane = null;
    [SerializeField] Camera mainCamera = null;
    [SerializeField] Camera arCamera = null;

    private Vector3 originalPosition;
	/// <summary>
	/// Set when the slice coroutine starts and cleared on retake, so repeated crop taps start
	/// SlicePicture only once per capture.
	/// </summary>
	private bool thirdStage=false;

    [SerializeField]UIToolkit uiToolkit = null;

    UISprite faceOutline;	
	UIButton takePicture;
	UIButton savePicture;

    [SerializeField]UIToolkit topbar = null;
    UIButton backButton;
	UISprite topBarMainText;
	UISprite explainUser1;
	UISprite explainUser2;
	UISprite backGround_WhileCroping;
    UISprite croppingMessage;
	UIButton topBarExit;


	
	UIButton cancelButton;
	UIButton switchCamButton;

	/// <summary>
	/// faceAlpha is the resting opacity of the face outline, restored on retake; duration is the
	/// fade time shared by every stage transition.
	/// </summary>
	float faceAlpha=0.5f;
	float duration=1.0f;

	FlurryMetricsController metrics;
	
	private void Start()
	{
		// The object is looked up by name; if no object called MetricsController exists,
		// GetComponent is called on null and throws.
		metrics = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		// Read before ScaleToFit destroys the main camera's object; GoBackToFirstStage later puts
		// arCamera back at this position.
		originalPosition = mainCamera.transform.position;
		InitializeUI();
		ScaleToFit(); // Para que el plano de la imagen se ajuste a la pantalla sin deformarse.
	}

	/// <summary>
	/// Puts both planes 5 units in front of the main camera, with the cropping plane shifted 5
	/// units along world x. It then sizes the cropping plane to the visible frustum and destroys
	/// the video plane and the main camera.
	/// </summary>
	private void ScaleToFit()
	{
		float distToCam = 5.0f;
		videoFeedPlane.transform.position = mainCamera.transform.position + mainCamera.transform.forward * distToCam;
		cropingPlane.transform.position =  mainCamera.transform.position + new Vector3(5,0,0) + mainCamera.transform.forward * distToCam;
		float height;

        // The frustum height at distance d is 2·d·tan(fov/2); with a 60° fov and d = 5 that gives
        // about 5.77 units.
        height = Mathf.Tan(mainCamera.fov * Mathf.Deg2Rad * .5f) * distToCam * 2;

        // Unity's default plane mesh is 10 units wide, so a scale of 1 spans 10 units; 5.77
        // becomes a scale of about 0.577.
        height = height / 10;

		Destroy(videoFeedPlane);
		Destroy(mainCamera.gameObject);
		

		// X is width (aspect × height) and z starts at 0.75 × height. The 4/3 factor below brings
		// z back to height, so with height 0.577 and aspect 1.5 the scale ends at (0.866, 0,
		// 0.577).
		cropingPlane.transform.localScale = new Vector3(Camera.main.aspect * height, 0, 0.75f * height);
		cropingPlane.transform.localEulerAngles = new Vector3 (90, 270, 90);
		cropingPlane.transform.localScale = new Vector3 (cropingPlane.transform.localScale.x,0,cropingPlane.transform.localScale.z*4/3);
    }

    /// <summary>
    /// Builds the top bar in topbar and the stage widgets in uiToolkit. Widgets for later stages
    /// start invisible through a 0.1 s fade to alpha 0, and the crop and retake buttons also start
    /// disabled until fadeInButton.
    /// </summary>
    private void InitializeUI()
	{
                // Top Bar
                UISprite topBarContainer = topbar.addSprite ("blank-bar-horizontal-slice.png", 0, 0, -1);
                topBarContainer.setSize(Screen.width, topBarContainer.height * SceneLoader.GUIScaleFactor);
                topBarContainer.positionFromTopLeft (0, 0);

                UISprite topBarLogo = topbar.addSprite ("appicon-webslinger.png", 0, 0, -1);
		topBarLogo.scale = new Vector3 (SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
                topBarLogo.parentUIObject = topBarContainer;
                topBarLogo.positionCenter ();

                backButton = UIButton.create (topbar, "icon-back.png", "icon-back.png", 0, 0, -2);
                // Scales the back icon to 70% of the bar height and keeps its aspect ratio: a
                // 40×40 icon on a 100-high bar becomes 70×70.
                backButton.setSize (backButton.width * (topBarContainer.height / backButton.height) * 0.7f, topBarContainer.height * 0.7f);
                backButton.parentUIObject = topBarContainer;
                backButton.positionFromLeft (0.03f);
                backButton.normalTouchOffsets = new UIEdgeOffsets(30);


                string faceOutlineName = "faceoutline-iphone5.png";
                string title = "comic-text-takepic-android.png";
                faceOutline = uiToolkit.addSprite (faceOutlineName, 0, 0, 1);
                faceOutline.setSize (Screen.width, Screen.height);
                faceOutline.alphaTo(0.1f, faceAlpha, Easing.Linear.easeOut);
                faceOutline.positionCenter();

            takePicture = UIButton.create(uiToolkit, "button-camera.png", "button-camera-on.png", 0, 0);
            takePicture.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
            takePicture.positionFromBottom(0);
            savePicture = UIButton.create(uiToolkit, "button-crop.png", "button-crop-onclick.png", 0, 0);
            savePicture.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
            savePicture.positionFromBottomRight(0.02f, 0.01f);
            savePicture.alphaTo(0.1f, 0, Easing.Linear.easeOut);
            savePicture.disabled=true;
            cancelButton = UIButton.create(uiToolkit, "button-retake.png", "button-retake-onclick.png", 0, 0);
            cancelButton.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
            cancelButton.positionFromBottomLeft(0.02f, 0.01f);
            cancelButton.alphaTo(0.1f, 0, Easing.Linear.easeOut);
            cancelButton.disabled=true;

            explainUser1 = uiToolkit.addSprite(title, 0, 0, -1);

		explainUser1.scale = 0.8f * SceneLoader.GUIScaleFactor * Vector3.one;
                // Both hint sprites sit just below the top bar in the same spot; the stage fades
                // keep only one of them visible.
                explainUser1.pixelsFromTop ((int)topBarContainer.height);
            explainUser2 = uiToolkit.addSprite("comic-text-dragoutline.png", 0, 0, -1);
		explainUser2.scale = 0.8f * SceneLoader.GUIScaleFactor * Vector3.one;
                explainUser2.pixelsFromTop ((int)topBarContainer.height);
            explainUser2.alphaTo(0.1f, 0, Easing.Linear.easeOut);


            backGround_WhileCroping = uiToolkit.addSprite ("BG_Overlay.png",0,0);
            // Sized at twice the screen and centered, so the overlay reaches past every screen
            // edge.
            backGround_WhileCroping.setSize (Screen.width * 2, Screen.height * 2);
            backGround_WhileCroping.positionCenter ();
            backGround_WhileCroping.hidden = true;

            croppingMessage = uiToolkit.addSprite ("cropping.png", 0, 0, -1);
		croppingMessage.scale = new Vector3 (SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
            croppingMessage.positionFromTop (0.33f);
            croppingMessage.hidden = true;

            cancelButton.onTouchDown += sender => GoBackToFirstStage();
            takePicture.onTouchDown += sender => ChangeToCroppingStage();
            savePicture.onTouchDown += sender => StartCoroutine(Croping());
            // When the PlayerPrefs key isTextureReady is 0 or missing, Menu.isFromSubMenu is
            // cleared before the Menu scene loads.
            backButton.onTouchDown += (sender) => {
                if(PlayerPrefs.GetInt("isTextureReady", 0) == 0)
			    {
				    Menu.isFromSubMenu=false;
			    }
                SceneLoader.loadScene("Menu");
            };
    }
    /// <summary>
    /// The button is enabled at once while the fade runs, so it accepts touches before it is fully
    /// visible.
    /// </summary>
    private void fadeInButton(UIButton button)
    {
        button.alphaTo(duration, 1.0f, Easing.Linear.easeIn);
        button.disabled = false;
    }

    /// <summary>
    /// The button is disabled at once, so it ignores touches even while it is still fading out.
    /// </summary>
    private void fadeOutButton(UIButton button)
    {
        button.alphaTo(duration, 0.0f, Easing.Linear.easeOut);
        button.disabled = true;
    }

		
    /// <summary>
    /// Swaps the capture controls for crop and retake and shows the drag hint. It then starts the
    /// screenshot coroutine, which hides the UI meshes itself before reading the screen.
    /// </summary>
    private void ChangeToCroppingStage() {
        fadeOutButton(takePicture);
        if (switchCamButton != null) fadeOutButton(switchCamButton);

        fadeInButton(savePicture);
        fadeInButton(cancelButton);

        explainUser1.alphaTo(duration, 0.0f, Easing.Linear.easeOut);
        faceOutline.alphaTo(duration, 0.0f, Easing.Linear.easeOut);
        explainUser2.alphaTo(duration, 1.0f, Easing.Linear.easeIn);

        StartCoroutine(cameraHandler.saveLastFrameTextureAndroid());
    }

    /// <summary>
    /// Reached only through Croping; it hides the crop button and starts the ControlPoint slicing
    /// coroutine.
    /// </summary>
    private void ChangeToConfirmStage()
    {
        if (thirdStage)
        {
            return;
        }

        fadeOutButton(savePicture);

        StartCoroutine(contrlPntHandler.SlicePicture());

        thirdStage = true;
    }

    private void GoBackToFirstStage()
    {
        fadeOutButton(savePicture);
        fadeOutButton(cancelButton);
        fadeInButton(takePicture);
        if (switchCamButton != null)
            fadeInButton(switchCamButton);

        explainUser1.alphaTo(duration, 1.0f, Easing.Linear.easeIn);
        faceOutline.alphaTo(duration, faceAlpha, Easing.Linear.easeIn);
        explainUser2.alphaTo(duration, 0.0f, Easing.Linear.easeOut);

        contrlPntHandler.ResetControlPointPosition();
        arCamera.transform.position = originalPosition;
		// Frees the frame held in the static TakeFacePicture.lastFrame, so a retake starts without
		// the old capture.
		Destroy(TakeFacePicture.lastFrame);
		thirdStage = false;
    }

    /// <summary>
    /// Negating the z scale mirrors each plane along its local z axis, so two calls restore the
    /// original orientation.
    /// </summary>
    private void SwapCameras()
    {
        cameraHandler.SwapCameras();





        // Hacemos el plane espejo
        videoFeedPlane.transform.localScale = new Vector3(videoFeedPlane.transform.localScale.x, videoFeedPlane.transform.localScale.y, -videoFeedPlane.transform.localScale.z);

        cropingPlane.transform.localScale = new Vector3(cropingPlane.transform.localScale.x, cropingPlane.transform.localScale.y, -cropingPlane.transform.localScale.z);

    }
    /// <summary>
    /// Shows the overlay, the cropping message and a native progress dialog with an empty title and
    /// message. It waits 0.15 s so they can appear, then enters the confirm stage.
    /// </summary>
    private IEnumerator Croping(){
        explainUser1.hidden=true;
        explainUser2.hidden=true;
        croppingMessage.hidden=false;
        backGround_WhileCroping.hidden = false;
        EtceteraAndroid.showProgressDialog (string.Empty, string.Empty);
        yield return new WaitForSeconds(0.15f);
        ChangeToConfirmStage();
        
    }
}
