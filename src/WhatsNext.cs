/*
 * Builds a static "what's next" screen. A full-width top bar holds a centred icon and a home
 * button, and a vertical layout holds a header, a preorder button and a bottom image. Two buttons
 * open external pages and log a metrics event. The home button and Escape load the menu at once.
 */
using UnityEngine;

public class WhatsNext : MonoBehaviour {
	public UIToolkit topbar;
	public UIToolkit whatsnext1;
	
	UISprite topBarMainText;
	UIVerticalLayout layout;
	
	private FlurryMetricsController flurry;
	
	void Start() {
		flurry = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		
		//---------------------------------------
		// Top Bar
		UISprite bar = topbar.addSprite("blank-bar-horizontal-slice.png", 0, 0);
		// Full screen width; only the height follows the GUI scale factor.
		bar.setSize(Screen.width, bar.height * SceneLoader.GUIScaleFactor);
		bar.positionFromTopLeft(0, 0);

		// Spider-Man Icon
		topBarMainText = topbar.addSprite("appicon-webslinger.png", 0, 0);
		topBarMainText.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		topBarMainText.positionFromTop(0.009f, 0.0f, UIyAnchor.Top, UIxAnchor.Center);

		//---------------------------------------
		// Home Button
		UIButton homeButton = UIButton.create(topbar, "icon-home.png", "icon-home.png", 0, 0);

		homeButton.parentUIObject = bar;
		homeButton.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		homeButton.positionFromTopLeft(0.15f, 0.025f);
		homeButton.normalTouchOffsets = new UIEdgeOffsets(30);
		homeButton.highlightedTouchOffsets = new UIEdgeOffsets(30);

		homeButton.onTouchDown += (UIButton obj) =>
		{
			SceneLoader.loadScene("Menu");
		};
		
		//---------------------------------------
		
		layout = new UIVerticalLayout(0);
		
		UISprite header = whatsnext1.addSprite("menu-next-title-next.png", 0, 0);
		
		UIButton preorder = UIButton.create(whatsnext1, "whatsnext-prepurchase.png", "whatsnext-prepurchase.png", 0, 0);
		preorder.onTouchUpInside += (UIButton sender) =>
		{
			Application.OpenURL("http://www.retailer.example/cp/The-Amazing-Spiderman/1097327");
			// flurry is read when the button is pressed, not when the handler is attached.
			flurry.flurryEvent("PreorderClickThru", false, false);	
		};
		
		UISprite whatsBottom1 = whatsnext1.addSprite("menu-next-13-32-extra.png", 0, 0);
		
		UIButton whatsnextLink = UIButton.create(whatsnext1, "menu-next-13-32-extra-link.png", "menu-next-13-32-extra-link.png", 0, 0);
		// The link is not added to the layout; it is parented to the bottom image, which is.
		whatsnextLink.parentUIObject = whatsBottom1;
		whatsnextLink.positionFromBottom(0.47f);
		whatsnextLink.onTouchDown += (UIButton sender) =>
		{
			Application.OpenURL("http://retailer.example/Spider-Man");
			flurry.flurryEvent("JalvaviaClickThru", false, false);
		};
		
		// All four elements share the GUI scale factor, and their scales are set before addChild
		// places them.
		header.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		preorder.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		whatsBottom1.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		whatsnextLink.scale = new Vector3(SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor, SceneLoader.GUIScaleFactor);
		
		layout.positionFromTopLeft(0.055f, 0, UIyAnchor.Top, UIxAnchor.Left);
		// Only these three are layout children.
		layout.addChild(header, preorder, whatsBottom1);
	}
	
	void Update() {
		
		// Unlike the practice screen, Escape here loads the menu with no delay and no tracker
		// change.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneLoader.loadScene("Menu");
		}
	}
}
