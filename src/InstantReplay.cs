/*
 * Records ten consecutive frames of the AR camera into render textures, one per Update, then plays
 * them back on a plane seen by the orthographic camera at one frame every 0.1 seconds. The static
 * m_Capturing flag and m_PlayingBack keep the two buttons from overlapping.
 */
using UnityEngine;

public class InstantReplay : MonoBehaviour
{
	private const int FRAME_COUNT = 10;
	private const int TEXTURE_SIZE = 512;
	private const float PLAYBACK_SPEED = 10f;

	public Camera m_ARCamera;
	public Camera m_OrthoCamera;
	public GameObject m_RenderPlane;

	private RenderTexture[] m_RenderTextureArray;

	public static bool m_Capturing;
	private int m_CaptureCount;

	private bool m_PlayingBack;
	private int m_PlaybackFrame = 0;
	private float m_PlaybackTimer;

	void Start()
	{
		m_RenderTextureArray = new RenderTexture[FRAME_COUNT];
		for(int i=0; i<FRAME_COUNT; ++i)
		{
			m_RenderTextureArray[i] = new RenderTexture(TEXTURE_SIZE, TEXTURE_SIZE, 24);
			m_RenderTextureArray[i].Create();
		}

		// Sizes the plane to the orthographic view: with orthographicSize 5 the height scale is 10
		// / 10 = 1, and the width follows the screen aspect, e.g. 16/9 on a 1920x1080 screen; the
		// negative scales flip the image.
		float fHeight = (m_OrthoCamera.orthographicSize * 2f) / PLAYBACK_SPEED;
		float fWidth = fHeight * Screen.width / Screen.height;
		m_RenderPlane.transform.localScale = new Vector3(-fWidth, 1f, -fHeight);
	}

	void Update()
	{
		if(m_Capturing)
		{
			if(m_CaptureCount == FRAME_COUNT)
			{
				// Once the last texture has been rendered the AR camera renders to the screen again.
				m_ARCamera.targetTexture = null;
				m_OrthoCamera.gameObject.SetActiveRecursively(false);
				m_Capturing = false;
				m_CaptureCount = 0;
			}
			else
			{
				// Each Update points the AR camera at the next texture, so texture i holds the
				// frame rendered after capture step i.
				m_ARCamera.targetTexture = m_RenderTextureArray[m_CaptureCount];
				m_RenderPlane.renderer.material.mainTexture = m_RenderTextureArray[m_CaptureCount];

				++m_CaptureCount;
			}
		}

		if(m_PlayingBack)
		{
			m_RenderPlane.renderer.material.mainTexture = m_RenderTextureArray[m_PlaybackFrame];

			m_PlaybackTimer += Time.deltaTime;
			// Ten frames at 0.1 seconds each give about one second of playback.
			if(m_PlaybackTimer >= 0.1f)
			{
				++m_PlaybackFrame;
				m_PlaybackTimer = 0f;
			}

			// Checked after the increment so index 10 is never read on the next Update.
			if(m_PlaybackFrame == FRAME_COUNT)
			{
				m_PlayingBack = false;
				m_OrthoCamera.gameObject.SetActiveRecursively(false);
			}
		}
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(20, 20, 150, 100), "Capture"))
		{
			if(!m_PlayingBack)	// no capture while playback
			{
				m_Capturing = true;
				m_CaptureCount = 0;
				m_OrthoCamera.gameObject.SetActiveRecursively(true);
			}
		}

		if(GUI.Button(new Rect(200, 20, 150, 100), "Replay"))
		{
			if(!m_Capturing)	// no playback while capturing
			{
				m_PlayingBack = true;
				m_PlaybackFrame = 0;
				m_PlaybackTimer = 0f;
				m_OrthoCamera.gameObject.SetActiveRecursively(true);
			}
		}
	}	
}
