/*
 * Fades a wall renderer in and out through its material alpha. Its shadow renderer is switched on
 * only once the wall is opaque, and switched off before the wall starts to fade.
 */
using UnityEngine;
using System.Collections;

public class WallShowHideEvents : MonoBehaviour
{
	public Renderer wallRenderer;
	public Renderer wallShadowRenderer;
	
	//-----------------
	
	IEnumerator ShowWall ()
	{
		Debug.Log("ShowWall()");
		
		wallRenderer.enabled = true;
		
		Color sourceColor = new Color(wallRenderer.material.color.r, wallRenderer.material.color.g, wallRenderer.material.color.b, 0);
		wallRenderer.material.color = sourceColor;
		
		Color targetColor = new Color(wallRenderer.material.color.r, wallRenderer.material.color.g, wallRenderer.material.color.b, 1);
		
		// Lerp only approaches alpha 1, so the loop stops at 0.9 and the line after it snaps alpha
		// to 1. At 60 fps each frame closes about 7% of the gap, which takes about 33 frames.
		while (wallRenderer.material.color.a < 0.9f) {
			wallRenderer.material.color = Color.Lerp(wallRenderer.material.color, targetColor, Time.deltaTime * 4.0f);
			Debug.Log(wallRenderer.material.color);
			yield return null;
		}
		wallRenderer.material.color = new Color(targetColor.r, targetColor.g, targetColor.b, 1);
		
		Debug.Log("Done enabling wall...");
		wallShadowRenderer.enabled = true;
	}
	
	//-----------------
	
	IEnumerator HideWall ()
	{
		Debug.Log("HideWall()");
		
		Color targetColor = new Color(wallRenderer.material.color.r, wallRenderer.material.color.g, wallRenderer.material.color.b, 0);
		
		wallShadowRenderer.enabled = false;
		
		// Same approach in reverse: it stops at 0.1, then snaps alpha to zero and disables the
		// renderer.
		while (wallRenderer.material.color.a > 0.1f) {
			wallRenderer.material.color = Color.Lerp(wallRenderer.material.color, targetColor, Time.deltaTime * 4.0f);
			yield return null;
		}
		wallRenderer.material.color = new Color(targetColor.r, targetColor.g, targetColor.b, 0);
		wallRenderer.enabled = false;
	}
}
