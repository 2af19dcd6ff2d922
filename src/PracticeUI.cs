/*
 * Builds the practice scene's overlay: a full-height banner on the right, a scaled icon centred on
 * it and a back button. It returns to the menu from that button or from the Escape key. The
 * metrics tracker is enabled in Start and disabled in ReturnToMenu.
 */
using UnityEngine;
using System.Collections;

public class PracticeUI : MonoBehaviour
{
	public UIToolkit game_toolkit;
	public UIToolkit bg;

    UISprite banner;
    UISprite icon;
    UIButton back;
	UIButton help;
	UISprite popups;
	
	private FlurryMetricsController flurry;

    void Start()
    {
		flurry = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		if (flurry != null)
		{
			flurry.EnableTracker("WebshooterPractice");
		}
		
		// Banner
        banner = game_toolkit.addSprite("blank-bar-horizontal-slice.png", 0, 0);
        // The height overshoots the screen by 10 pixels; only the width follows the GUI scale
        // factor.
        banner.setSize(banner.width * SceneLoader.GUIScaleFactor, Screen.height + 10);
        banner.positionFromRight(0);

        // Spider-man Icon
        icon = game_toolkit.addSprite("appicon-webslinger.png", 0, 0);
        icon.parentUIObject = banner;

        icon.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        icon.positionFromCenter(0, 0);

        // Back button
        back = UIButton.create(game_toolkit, "icon-back.png", "icon-back-on.png", 0, 0);
        back.parentUIObject = banner;

        back.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
        back.positionFromTopRight(0.03f, 0.15f);
        back.normalTouchOffsets = new UIEdgeOffsets(30);
        back.onTouchDown += (UIButton sender) =>
        {
            // Repeated taps restart the 0.2 s delay instead of starting more scene loads;
            // StopCoroutine by name only stops coroutines that were started by name.
            StopCoroutine("ReturnToMenu");
            StartCoroutine("ReturnToMenu");
        };
    }

    IEnumerator ReturnToMenu()
    {
        yield return new WaitForSeconds(0.2f);
        // The flag is cleared and the tracker disabled before loadScene is called.
        SceneLoader.useLandscapeSplash = false;
		if (flurry != null) {
			// Pairs with EnableTracker in Start, behind the same null check.
			flurry.DisableTracker("WebshooterPractice");
		}
        SceneLoader.loadScene("Menu");
    }

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is the Android back key. A press restarts ReturnToMenu, so only one runs.
			StopCoroutine("ReturnToMenu");
			StartCoroutine("ReturnToMenu");
		}
	}

}
