// Stand-in for the Twitter Android plugin. The sign-in service is not rebuilt: login opens the
// session at once (the user signs in), and posts are printed with the image's size.

using System.IO;
using UnityEngine;

public static class TwitterAndroid
{
	static bool signedIn;

	public static bool isLoggedIn()
	{
		return signedIn;
	}

	public static void login()
	{
		EngineHost.Log("[twitter] login requested");
		signedIn = true;
	}

	public static void postUpdateWithImage(string status, string imagePath)
	{
		if (!signedIn)
		{
			EngineHost.Log("[twitter] not signed in");
			return;
		}
		if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
		{
			EngineHost.Log("[twitter] no image " + imagePath);
			return;
		}
		EngineHost.Log("[twitter] posted \"" + status + "\" with image (" + new FileInfo(imagePath).Length + " bytes)");
	}
}
