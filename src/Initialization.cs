/*
 * Keeps a persistent object that opens the menu scene and runs the optional bulk download of
 * streamed scenes. RetryDownload shows a two-button alert and waits frame by frame until the alert
 * event, routed through TryInitialDownload, sets clickedThru. The All Now choice sets the static
 * beginDownload flag, which Initialize checks before initialCache streams each listed scene in
 * turn. Prompt PlayerPrefs keys carry SceneLoader's version as a suffix.
 */
using UnityEngine;
using System.Collections;

public class Initialization : MonoBehaviour {
	
	/// <summary>
	/// Set by the All Now choice, and by RetryDownload after either answer; Initialize only caches
	/// while it is true.
	/// </summary>
	public static bool beginDownload = false;

	private void Awake()
	{
		EtceteraAndroidManager.alertButtonClickedEvent += ( buttonName ) =>
		{
			TryInitialDownload(buttonName);
		};
		
		// The object survives scene loads, so the alert handler stays registered for later
		// prompts.
		DontDestroyOnLoad(this.gameObject);
	}
	
	private IEnumerator Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
		SceneLoader.loadScene("Menu");
		
		yield return null;
	}
	
	bool clickedThru;
	
	void TryInitialDownload(string buttonName) {
        if (buttonName == "All Now") {
            // start download all
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                string alertTitle = "Oops!";
                string alertMessage = "You need an Internet connection to proceed!";
                string alertButton = "OK";
	
				EtceteraAndroid.showAlert(alertTitle, alertMessage, alertButton);
            }
			
			else
			{
				beginDownload = true;
				SceneLoader.Instance.isInitialDownload = true;
				SceneLoader.Instance.UpdateSplashImage();
				Debug.Log(buttonName +" button pressed");
			}
        }
		
		else
		{
			Debug.Log(buttonName +" button pressed");
		}
		
		// Set for every button, including As I Go, so the waiting loop in RetryDownload ends once
		// the alert is answered.
		clickedThru = true;
	}
	
	public IEnumerator RetryDownload( string scene ) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log("WHYYYYYYYYYY RETRYDOWNLOAD");
            string alertTitle = "Oops!";
            string alertMessage = "You need an Internet connection to proceed!";
            string alertButton = "OK";
	
			EtceteraAndroid.showAlert(alertTitle, alertMessage, alertButton);
        }
		
		else
		{
			// since the user has chosen to download as they go
			// store a pref such that we prompt them what they clicked the first time
			// the next time they try to download as they go, set it true
			PlayerPrefs.SetInt("PromptDownloadFromMenu_"+SceneLoader.Instance.version, 1);
			PlayerPrefs.Save();
			
			// Reset before the alert is shown so an earlier answer does not end the wait at once.
			clickedThru=false;
			
			string okButton = "All Now";
			string cancelButton = "As I Go";
			string titleText = "Web-slinger";
			
			string downloadText = "There's 20MB of additional content to download. You will need an internet connection. Download all now or as you go?";
			
			EtceteraAndroid.showAlert(titleText, downloadText, okButton, cancelButton);
			
			while(!clickedThru)
			{
				Debug.Log ("WAITING FOR CLICKTHRU");
				yield return null;
			}
			
			// If the flag was still false (As I Go), it is only set and nothing is cached now; if
			// true, Initialize runs and is waited on before the scene loads.
			if(!beginDownload)
				beginDownload = true;
			else {
				Debug.Log("clicked download this time");
				yield return StartCoroutine ( Initialize() );
			}
			
			if(scene == "Game" || scene == "Unlock")
			{
				SceneLoader.useLandscapeSplash = true;
			}
			
			SceneLoader.loadScene(scene);
			
			SceneLoader.Instance.bgMusic.Stop();
		}
		
		yield return null;

    }
	
	public IEnumerator Initialize() {
		Debug.Log ("Intializing");
		
		if(Application.internetReachability == NetworkReachability.NotReachable) {
            string alertTitle = "Oops!";
            string alertMessage = "You need an Internet connection to proceed!";
            string alertButton = "OK";
	
			EtceteraAndroid.showAlert(alertTitle, alertMessage, alertButton);
        }

		else if( !Debug.isDebugBuild && beginDownload ) {
			Debug.Log ("BEGIN CACHING");
			yield return StartCoroutine( initialCache() );
		}
		
		yield return null;
	}
	
	
	
	public IEnumerator initialCache()
	{
		Debug.Log ("Beginning Cache");
		
		// Expected to hold scene names separated by commas.
		TextAsset sceneList = Resources.Load("Loading/scenes", typeof(TextAsset)) as TextAsset;
		
		if (sceneList == null) {
			Debug.Log("Could not load the scene list!");
		} else {
			string[] scenesToCache = sceneList.text.Split(new char[] { ',' });
			
			// For "a,b," the split gives three parts, the last empty, so the count is 2; empty
			// parts are skipped below.
			SceneLoader.Instance.numScenesToDownload = scenesToCache.Length-1;
			
			foreach (string scene in scenesToCache) {
				Debug.Log ("Scene in list: " + scene);
                if (scene != string.Empty) {
					Debug.Log ("Caching: " + scene);
                    // Each scene is streamed fully before the next one starts.
                    yield return StartCoroutine( SceneLoader.Instance.streamScene(scene, false, false) );
                }
            }
		}
		
		SceneLoader.Instance.isInitialDownload = false;
		SceneLoader.Instance.UpdateSplashImage();
		
		// Marks both download prompts as answered for this version.
		PlayerPrefs.SetInt("PromptDownloadFromLaunch_"+SceneLoader.Instance.version, 1);
		PlayerPrefs.SetInt("PromptDownloadFromMenu_"+SceneLoader.Instance.version, 1);
		yield return null;
	}
	
	
}
