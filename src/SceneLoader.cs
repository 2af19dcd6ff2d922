using UnityEngine;
using System.Collections;

/// <summary>
/// Lives on the boot object and is kept across scene loads. Loads scenes by name; the downloadable
/// scenes listed in Resources/Loading/scenes are fetched from the content server and cached per
/// bundle version before they load.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public static SceneLoader Instance;

	public static bool useLandscapeSplash = false;

	public AudioSource bgMusic;

	/// <summary>Address of the folder that holds one bundle per downloadable scene.</summary>
	public string contentURL;

	public Texture2D portraitSplash;
	public Texture2D landscapeSplash;
	public Texture2D downloadSplash;

	/// <summary>The loading image UpdateSplashImage picked.</summary>
	public Texture2D splashImage;

	public string version;

	public bool isInitialDownload;
	public int numScenesToDownload;

	public bool drawLoading;
	public bool toMenu;

	/// <summary>The scripts lay the UI out for a 768 wide screen and scale it by this factor.</summary>
	public static float GUIScaleFactor
	{
		get { return Screen.width / 768f; }
	}

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		version = (Resources.Load("bundleversion", typeof(TextAsset)) as TextAsset).text;
		UpdateSplashImage();
	}

	void OnLevelWasLoaded(int level)
	{
		// The menu clears its own flags once it is reached.
		if (!toMenu)
		{
			drawLoading = false;
		}
	}

	public void UpdateSplashImage()
	{
		if (isInitialDownload)
		{
			splashImage = downloadSplash;
		}
		else
		{
			splashImage = useLandscapeSplash ? landscapeSplash : portraitSplash;
		}
	}

	static bool IsDownloadable(string scene)
	{
		TextAsset sceneList = Resources.Load("Loading/scenes", typeof(TextAsset)) as TextAsset;
		return sceneList != null && System.Array.IndexOf(sceneList.text.Split(','), scene) >= 0;
	}

	static bool IsCached(string scene)
	{
		return PlayerPrefs.GetInt("SceneCache_" + scene + "_" + Instance.version, 0) > 0;
	}

	/// <summary>
	/// Shows the loading screen and loads the scene. A downloadable scene that is not cached for this
	/// version is downloaded first: through the download prompt until it has been answered, then
	/// directly.
	/// </summary>
	public static void loadScene(string scene)
	{
		Instance.drawLoading = true;
		Instance.toMenu = scene == "Menu";

		if (IsDownloadable(scene) && !IsCached(scene))
		{
			if (PlayerPrefs.GetInt("PromptDownloadFromMenu_" + Instance.version, 0) == 0)
			{
				Initialization init = (Initialization)FindObjectOfType(typeof(Initialization));
				init.StartCoroutine(init.RetryDownload(scene));
			}
			else
			{
				Instance.StartCoroutine(Instance.streamScene(scene, true, false));
			}
		}
		else
		{
			Application.LoadLevel(scene);
		}
	}

	/// <summary>
	/// Fetches the scene's bundle unless it is cached for this version, then loads the scene when
	/// asked, additively when asked.
	/// </summary>
	public IEnumerator streamScene(string scene, bool load, bool additive)
	{
		if (!IsCached(scene))
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				EtceteraAndroid.showAlert("Oops!", "You need an Internet connection to proceed!", "OK");
				drawLoading = false;
				yield break;
			}

			WWW download = new WWW(contentURL + scene + ".bundle");
			yield return download;

			if (download.error != null)
			{
				Debug.Log("Download of " + scene + " failed: " + download.error);
				drawLoading = false;
				yield break;
			}

			Debug.Log("Cached " + scene + " (" + download.bytes.Length + " bytes)");
			PlayerPrefs.SetInt("SceneCache_" + scene + "_" + version, 1);
			PlayerPrefs.Save();
		}

		if (load)
		{
			if (additive)
			{
				Application.LoadLevelAdditive(scene);
			}
			else
			{
				Application.LoadLevel(scene);
			}
		}
	}
}
