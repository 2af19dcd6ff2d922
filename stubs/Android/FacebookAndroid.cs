// Stand-in for the Facebook Android plugin. The sign-in service is not rebuilt: login opens the
// session at once (the user signs in), and posts are printed with their size.

using UnityEngine;

public static class FacebookAndroid
{
	static bool signedIn;

	public static bool isSessionValid()
	{
		return signedIn;
	}

	public static void login()
	{
		EngineHost.Log("[facebook] login requested");
		signedIn = true;
	}

	public static void postImage(byte[] image, string caption)
	{
		if (!signedIn)
		{
			EngineHost.Log("[facebook] not signed in");
			return;
		}
		int size = image == null ? 0 : image.Length;
		EngineHost.Log("[facebook] posted image \"" + caption + "\" (" + size + " bytes)");
	}
}
