/*
 * Shows and hides web meshes on an arm rig by polling the progress of its "sling" clip every
 * frame. When the clip passes the end threshold, HideWeb also drops a fading web copy at the
 * oldest position in Practice.lastShotPositionQ, so shots and web copies pair up in firing order.
 * webIsOn is the only state kept between frames.
 */
using UnityEngine;
using System.Collections;

public class AnimationEvents : MonoBehaviour {

	public GameObject[] 	objList;
	public GameObject[]		meshList;	// Actual meshes
	
	public GameObject		webPrefab;
	public GameObject		parent;
	
	/// <summary>
	/// True between the show and hide transitions; both branches check it, so each one fires once
	/// per pass of the clip.
	/// </summary>
	bool 		webIsOn 		= false;
	float		slingValueBegin	= 0.24f;
	float		slingValueEnd	= 0.64f;
	
	void ShowWeb () 
	{
		foreach (GameObject mesh in meshList) {
			mesh.renderer.enabled = true;
		}
		print("SHOW");
	}
	
	IEnumerator HideWeb () 
	{
		foreach (GameObject go in meshList) {
			go.renderer.enabled = false;
		}
		if (GameObject.Find("Spawner") == null) {
			// Each hide takes one shot point off the queue, and the random z rotation varies each
			// copy. The whole spawn is skipped while an object named Spawner exists.
			GameObject web = Instantiate(webPrefab,Practice.lastShotPositionQ.Dequeue(),Quaternion.Euler(new Vector3(0,0,Random.Range(0.0f,359.0f)))) as GameObject;
			Renderer webRenderer = web.GetComponentInChildren<Renderer>();
			yield return new WaitForSeconds(0.8f);
			// At 60 fps the lerp factor is about 0.033, so alpha falls about 3% per frame and
			// reaches 0.01 after roughly 140 frames, near 2.3 s.
			while (webRenderer.material.color.a > 0.01f) {
				webRenderer.material.color = Color.Lerp(webRenderer.material.color, new Color(1,1,1,0), Time.deltaTime * 2.0f);
				yield return null;
			}
			Destroy(web);
		}
	}
	
	void checkSling () 
	{
		if (!animation.IsPlaying("sling")) 
		{
			return;
		}
		
		// Web meshes show while the sling clip is between 24% and 64% of its length, and hide
		// once after that.
		if 	(animation["sling"].normalizedTime > slingValueEnd) 
		{
			if (webIsOn)
			{
				Debug.Log("Will you hide silly you ?");
				webIsOn = false;
				StartCoroutine(HideWeb());
			}
		}
		else if (!webIsOn && 
		animation["sling"].normalizedTime > slingValueBegin) 
		{
			Debug.Log("Will you appear sily you ?");
			webIsOn = true;
			ShowWeb();
		}
	}
	
	void ShowSpidey ()
	{
		foreach (GameObject mesh in meshList) {
			mesh.renderer.enabled = true;
			Debug.LogWarning("ENABLE SPIDEY");
		}
	}
	
	void ShowSpideyObjects ()
	{
		foreach (GameObject obj in objList) {
			obj.SetActiveRecursively(true);
			Debug.LogWarning("ENABLE SPIDEY OBJS");
		}
		// Needs at least four meshList entries; these two are switched off after the groups are
		// enabled.
		meshList[2].SetActiveRecursively(false);
		meshList[3].SetActiveRecursively(false);
	}
	
	void HideSpideyObjects ()
	{
		foreach (GameObject obj in objList) {
			obj.SetActiveRecursively(false);
			Debug.LogWarning("DISABLE SPIDEY OBJS");
		}
		
		meshList[0].renderer.enabled = false;
		meshList[1].renderer.enabled = false;
	}
	
	void Update () {
		checkSling();
	}
}
