/*
 * Disables the renderers on this object and its active children each time it is enabled.
 */
using UnityEngine;

public class DisableRenderersOnEnable : MonoBehaviour {
	
	void OnEnable() {
		Renderer[] rendererComponents =
            GetComponentsInChildren<Renderer>();
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }
	}
}
