using UnityEngine;
using System.Collections;
using System.IO;

public class ComicPageStitcher : MonoBehaviour {

	// Stitch together the comic's textures into a longer strip
	public static IEnumerator StitchTextures(string pathToSaveFile, string fileName, params Texture2D[] comicTextures) {

		// Debug info
		int numTextures = comicTextures.Length;

		// Starting the final compilation of textures
		int length = 0;
		for (int i = 0; i < comicTextures.Length; ++i)
		{
			Debug.Log("Image length in pixels: " + comicTextures[i].GetPixels().Length);
			length += comicTextures[i].GetPixels().Length;
		}
		Color[] finalPixels = new Color[length];

		Debug.Log("Getting pixels from all textures...");
		// Every texture is assumed to share the first one's size; the strip is width*numTextures
		// by height.
		int width  = comicTextures[0].width;
		int height = comicTextures[0].height;
		
		// Getting the pixels of all the textures before destroying one by one
		for (int i = 0; i < numTextures; ++i)
		{
			for (int h = 0; h < height; ++h)
			{
				// Each pixel row of the strip is numTextures*width long, so row h starts at
				// h*width*numTextures; skip adds the extra (numTextures-1)*width*h on top of
				// h*width. With 3 textures of width 100, pixel (5,2) of texture 1 lands at
				// 2*100+5+100+400 = 705.
				int skip = (numTextures-1) * width * h;
				for(int w = 0; w < width; ++w) 
				{
					int index = h * width + w + i * width + skip;
					finalPixels[index] = comicTextures[i].GetPixel(w,h);
				}
			}
			// Each input texture is destroyed once copied, so callers must not use them after this
			// call.
			DestroyObject(comicTextures[i]);
		}
		Debug.Log("... done.");

		// Applying texture
		Debug.Log("Adding pixels to new texture...");
		// The texture is sized to match finalPixels, which SetPixels needs, as long as all inputs
		// are the same size.
		Texture2D finalTex = new Texture2D(width * numTextures, height, TextureFormat.ARGB32, false);
		finalTex.SetPixels(finalPixels);
		Debug.Log("Applying...");
		finalTex.Apply();
		Debug.Log("... done.");
		// Encode to PNG and save off
		byte[] bytes = finalTex.EncodeToPNG();
		File.WriteAllBytes(pathToSaveFile + "/" + fileName, bytes);
		Debug.Log("Cached comic-strip to: " + pathToSaveFile + "/" + fileName);

		DestroyObject(finalTex);
		// All the work runs before this single yield, so the coroutine finishes in one frame.
		yield return null;
	}
}
