using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Takes the photo in the meet-Spidey scenes: captures the screen at the end of the frame, writes it
/// to ScreenshotPath and shows it on the preview.
/// </summary>
public class CameraManager : MonoBehaviour
{
	/// <summary>The plane that shows the photo just taken.</summary>
	public Renderer preview;

	public Texture2D Screenshot;

	public string ScreenshotPath
	{
		get { return Application.temporaryCachePath + "/photo.png"; }
	}

	/// <summary>Screen area of the preview: a centred frame of 80% by 60% of the screen.</summary>
	public Rect previewRect
	{
		get { return new Rect(Screen.width * 0.1f, Screen.height * 0.2f, Screen.width * 0.8f, Screen.height * 0.6f); }
	}

	public IEnumerator TakePhoto()
	{
		// ReadPixels reads what has been rendered, so the capture waits for the end of the frame.
		yield return new WaitForEndOfFrame();
		Screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		Screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		Screenshot.Apply();
		File.WriteAllBytes(ScreenshotPath, Screenshot.EncodeToPNG());
		preview.material.mainTexture = Screenshot;
		preview.enabled = true;
	}

	public void ClosePreview()
	{
		preview.enabled = false;
	}
}
