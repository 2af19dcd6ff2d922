/*
 * Runs the device camera feed and captures the still frame used for cropping.
 * saveLastFrameTextureAndroid hides every child MeshRenderer of UIObject, reads the screen into a
 * texture and shows the UI again. It then stores the texture in the static lastFrame and on
 * screenShotTexture and moves Camera.main 5 units right. saveLastFrameTexture copies a webcam
 * frame pixel by pixel instead. SwapCameras toggles between the front and back device indices.
 */
using UnityEngine;
using System.Collections;

public class TakeFacePicture : MonoBehaviour {

	[SerializeField] private Material videoFeedMaterial = null;
	[SerializeField] private Material screenShotTexture = null;
    [SerializeField] private Camera mainCamera = null;
    [SerializeField] private GameObject UIObject = null;

    private MeshRenderer[] uiMeshes;

    private WebCamTexture frontRender;

	private bool canSwapCameras;

	/// <summary>
	/// Static, so the facing state and the captured frame are shared across instances;
	/// PhotoShootController reads and frees lastFrame directly.
	/// </summary>
	public static bool isFacing;
	public static Texture2D lastFrame;

	private int frontFacingIndex;
	private int backFacingIndex;

	void Start () {
        uiMeshes=UIObject.GetComponentsInChildren<MeshRenderer>();
    }

    public bool isSwapingAvailable()
    {
        return canSwapCameras;
    }

    /// <summary>
    /// Stops and destroys the current feed, opens the other device at screen resolution and 24 fps,
    /// flips isFacing and binds the new feed to the video material.
    /// </summary>
    public void SwapCameras()
    {
        if (!canSwapCameras)
            return;

        frontRender.Stop();

        if (isFacing)
        {
			Destroy(frontRender);
			frontRender = new WebCamTexture(WebCamTexture.devices[backFacingIndex].name, Screen.width, Screen.height, 24);
			isFacing = !isFacing;
        }
        else
        {
			Destroy(frontRender);
			frontRender = new WebCamTexture(WebCamTexture.devices[frontFacingIndex].name, Screen.width, Screen.height, 24);
			isFacing = !isFacing;
        }

        videoFeedMaterial.mainTexture = frontRender;
        frontRender.Play();
    }
		
    public IEnumerator saveLastFrameTexture()
    {
        // Waits frame by frame until the webcam delivers a new image, so the copy never reads a
        // stale frame.
        while (!frontRender.didUpdateThisFrame)
        {
            yield return null;
        }
        
        Destroy(lastFrame);

        lastFrame = new Texture2D(frontRender.width, frontRender.height, TextureFormat.ARGB32, false);

        // A per-pixel copy in one frame: a 1280×720 feed makes 921,600 GetPixel/SetPixel pairs.
        for (int x = 0; x < frontRender.width; x++)
        {
            for (int y = 0; y < frontRender.height; y++)
            {
                lastFrame.SetPixel(x, y, frontRender.GetPixel(x,y));
            }
        }

        lastFrame.Apply();
        frontRender.Stop();

        screenShotTexture.mainTexture = lastFrame;
	}

	public void RestartVideo (){
		frontRender.Play ();
	}

    public IEnumerator saveLastFrameTextureAndroid()
    {
        HideUI();
        // ReadPixels needs the finished frame, so this wait follows hiding the UI to keep it out
        // of the capture.
        yield return new WaitForEndOfFrame ();
        Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.ARGB32, false);
        Camera.main.Render ();
        screenShot.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
        yield return new WaitForEndOfFrame ();
        ShowUI();
        yield return new WaitForEndOfFrame ();
        RenderTexture.active = null;
        screenShot.Apply ();
        yield return new WaitForEndOfFrame ();
        Camera.main.targetTexture = null;
		Destroy(lastFrame);
		lastFrame = screenShot;
		screenShotTexture.mainTexture = screenShot;
        yield return new WaitForEndOfFrame ();
		// The 5-unit shift matches the 5-unit x offset of the cropping plane in
		// PhotoShootController.ScaleToFit.
		Camera.main.transform.Translate (Vector3.right*5);

    }

    private void HideUI()
    {
        for (int i = 0; i < uiMeshes.Length; i++)
        {
			
			uiMeshes [i].enabled = false;

        }
    }

    private void ShowUI()
    {
        for (int i = 0; i < uiMeshes.Length; i++)
        {
			
			uiMeshes [i].enabled = true;
					
		}
	}
}
