using UnityEngine;
using System.IO;

/// <summary>
/// Shares the captured screenshot (globalFileName in temporaryCachePath) through Facebook, Twitter,
/// the gallery and e-mail. Made on first use and kept across scene loads.
/// </summary>
public class SocialNetworking : MonoBehaviour
{
	private static SocialNetworking instance;

	public string globalFileName;

	public static SocialNetworking Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("SocialNetworking");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SocialNetworking>();
			}
			return instance;
		}
	}

	private string ImagePath
	{
		get { return Application.temporaryCachePath + "/" + globalFileName; }
	}

	public void FacebookLogin()
	{
		FacebookAndroid.login();
	}

	/// <summary>Asks for the login first when there is no session.</summary>
	public void FacebookPostImage(Texture2D image)
	{
		if (!FacebookAndroid.isSessionValid())
		{
			FacebookLogin();
			return;
		}
		FacebookAndroid.postImage(image.EncodeToPNG(), "Web-slinger");
	}

	public void TwitterPostImage()
	{
		if (!TwitterAndroid.isLoggedIn())
		{
			TwitterAndroid.login();
			return;
		}
		TwitterAndroid.postUpdateWithImage("Web-slinger", ImagePath);
	}

	public void SaveImage()
	{
		EtceteraAndroid.saveImageToGallery(ImagePath, Path.GetFileNameWithoutExtension(globalFileName));
	}

	public void Email()
	{
		EtceteraAndroid.showEmailComposer(string.Empty, "Web-slinger", string.Empty, false, ImagePath);
	}
}
