/*
 * Handles calls on the shooting rig: it fires the web animation, plays its sound and fades the web
 * out. Start hides every rig and adds an AudioSource holding webAudio with playOnAwake off, so
 * PlayWebAudio needs Start to have run.
 */
using UnityEngine;
using System.Collections;

public class SpideyShootingAnimationEvents : MonoBehaviour
{
	public Transform webAnimation;
	public AudioClip webAudio;
	public Renderer webRenderer;
	public GameObject[] rigs;
	
	AudioSource audioSource;

	// Use this for initialization
	void Start () {
		foreach (GameObject rig in rigs) {
			rig.SetActiveRecursively(false);
		}
		
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = webAudio;
		audioSource.playOnAwake = false;
	}
	
	//-----------------
	
	void FireWeb () {
		webAnimation.gameObject.SetActiveRecursively(true);
		webAnimation.animation.Play("web");
	}
	
	//-----------------
	
	void PlayWebAudio () {
		audioSource.Play();
	}
	
	//-----------------
	
	IEnumerator FadeOutWeb () {
		Color col = webRenderer.material.color;
		while (webRenderer.material.color.a > 0.01f) {
			print(webRenderer.material.color.a);
			webRenderer.material.color = Color.Lerp(webRenderer.material.color, new Color(1,1,1,0), Time.deltaTime * 5.0f);
			yield return null;
		}
		// The colour is restored only after the web is deactivated, so the next FireWeb shows it
		// opaque again.
		webAnimation.gameObject.SetActiveRecursively(false);
		
		// Reset to the previous color.
		webRenderer.material.color = col;
	}
}
