/*
 * Aims and fires two arms in turn at whatever the click ray from the screen hits, and shares the
 * results through static fields. cur picks the arm for the next shot and flips after each accepted
 * one. lastShotPositionQ receives every hit point for AnimationEvents to take later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Practice : MonoBehaviour
{
	GameObject currentArm;
	
	public static int 		cur = 0;
	public GameObject[] 	parent;
	public GameObject[] 	arm;
	public static Vector3[] lastLook;
	public static Queue<Vector3> lastShotPositionQ;
	
	Vector3 defaultLook;
	/// <summary>
	/// Stays false until the first click, so idle arms do not drift toward defaultLook before the
	/// player has aimed.
	/// </summary>
	bool alreadyEntered = false;
	
	void Awake () {
		
		SceneLoader.Instance.bgMusic.Stop();
		
		FlurryMetricsController flurry = GameObject.Find("MetricsController").GetComponent<FlurryMetricsController>();
		flurry.flurryEvent("Webshooter scene activated", false, false);
	}
	
	void Start () {
		// Static fields keep their values across scene loads, so Start resets them each time this
		// scene starts.
		lastShotPositionQ = new Queue<Vector3>();
		cur = 0;
		lastLook = new Vector3[2];
		lastLook[0] = new Vector3(0, 200, 1500);
		lastLook[1] = new Vector3(0, 200, 1500);
		defaultLook = new Vector3(0, 300, 1500);
	}
	
	void Update() {
		
		if (arm[0].animation.IsPlaying("idle") && alreadyEntered) {
			
			// Each frame moves an idle arm's aim a deltaTime-scaled step back toward defaultLook.
			lastLook[0] = Vector3.Lerp(lastLook[0], defaultLook, Time.deltaTime * 2.0f);
			parent[0].transform.LookAt(lastLook[0]);
			
		}
		else if (!arm[0].animation.isPlaying)
		{
			arm[0].animation.CrossFadeQueued("idle");
		}
		
		if (arm[1].animation.IsPlaying("idle") && alreadyEntered) {
			
			lastLook[1] = Vector3.Lerp(lastLook[1], defaultLook, Time.deltaTime * 2.0f);
			parent[1].transform.LookAt(lastLook[1]);
			
		}
		else if (!arm[1].animation.isPlaying)
		{
			arm[1].animation.CrossFadeQueued("idle");
		}
		
		if (Input.GetButtonDown("Fire1")) 
		{
			alreadyEntered = true;
			
			RaycastHit hit = new RaycastHit();
	        Ray ray = camera.ScreenPointToRay (Input.mousePosition);

	        // A click is ignored while the current arm still plays its shot clip. cur then does
	        // not change, so the same arm fires next.
	        if (Physics.Raycast (ray, out hit) && !arm[cur].animation.IsPlaying("practice-projectile")) {
	            print("HIT" + hit.point.z);
	            lastLook[cur] = hit.point;
				lastShotPositionQ.Enqueue(hit.point);
	            parent[cur].transform.LookAt(hit.point);
				arm[cur].animation.Play("practice-projectile");
				Debug.Log("Calling Practice-projectile");
				
				cur = 1-cur;
	        }
		}
	}
}
