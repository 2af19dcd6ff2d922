using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Hands the photo taken by CameraManager on: to the gallery, to the e-mail composer or to Facebook.
/// </summary>
public class PhotoBooth : MonoBehaviour
{
	private bool justSaved;

	/// <summary>PhotoUI passes false for each new capture, so it can be saved once.</summary>
	public void ScreenCaptureWasJustSaved(bool saved)
	{
		justSaved = saved;
	}

	public IEnumerator SavePhoto(string path, bool showConfirmation)
	{
		yield return null;
		if (!justSaved)
		{
			EtceteraAndroid.saveImageToGallery(path, Path.GetFileNameWithoutExtension(path));
			justSaved = true;
		}
		if (showConfirmation)
		{
			EtceteraAndroid.showAlert("Web-slinger", "Your photo was saved to the gallery.", "OK");
		}
	}

	public IEnumerator Email(string path)
	{
		yield return null;
		EtceteraAndroid.showEmailComposer(string.Empty, "My Web-slinger photo", string.Empty, false, path);
	}

	public IEnumerator FacebookShare(string path, Texture2D photo)
	{
		yield return null;
		SocialNetworking.Instance.FacebookPostImage(photo);
	}
}
