// Stand-in for the engine's cameras, renderers, textures and physics. Nothing is drawn but what the scripts
// read back: the screen is the device camera's picture while an AR or web camera is on, else the camera's
// clear colour, with every enabled line renderer drawn over it in its material's colour and its width.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.Objects())
					if (go.isActive && go.tag == "MainCamera" && go.camera != null && go.camera.enabled) return go.camera;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// Half the view's size at distance 1 (perspective) or in world units (orthographic).
		Vector2 HalfExtent()
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector2(h * aspect, h);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector2 e = HalfExtent();
			float nx = (2f * p.x / pixelWidth - 1f) * e.x, ny = (2f * p.y / pixelHeight - 1f) * e.y;
			if (orthographic) return new Ray(transform.TransformPoint(new Vector3(nx, ny, 0)), transform.forward);
			// The ray starts at the camera's position, unlike Unity, where a perspective ray
			// starts on the near clip plane.
			return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1f));
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector2 e = HalfExtent();
			float nx = (2f * p.x / pixelWidth - 1f) * e.x, ny = (2f * p.y / pixelHeight - 1f) * e.y;
			Vector3 local = orthographic ? new Vector3(nx, ny, p.z) : new Vector3(nx * p.z, ny * p.z, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			Vector2 e = HalfExtent();
			float d = orthographic ? 1f : local.z;
			return new Vector3((local.x / d / e.x + 1f) / 2f * pixelWidth, (local.y / d / e.y + 1f) / 2f * pixelHeight, local.z);
		}

		public void Render()
		{
			if (targetTexture != null) targetTexture.pixels = Compose(targetTexture.width, targetTexture.height);
		}

		internal Color[] Compose(int w, int h)
		{
			Color[] px = new Color[w * h];
			bool feed = EngineHost.DeviceCameraUsers > 0 || WebCamTexture.playing > 0;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					px[y * w + x] = feed ? EngineHost.CameraImage(x, y, w, h) : backgroundColor;
			foreach (GameObject go in EngineHost.Objects())
				if (go.isActive)
					foreach (Component c in go.components)
						if (c is LineRenderer line && line.enabled) DrawLine(line, px, w, h);
			return px;
		}

		void DrawLine(LineRenderer line, Color[] px, int w, int h)
		{
			float sx = (float)w / pixelWidth, sy = (float)h / pixelHeight;
			Color color = line.material.color;
			for (int i = 0; i + 1 < line.positions.Length; i++)
			{
				Vector3 a = WorldToScreenPoint(line.positions[i]), b = WorldToScreenPoint(line.positions[i + 1]);
				int x0 = (int)(a.x * sx), y0 = (int)(a.y * sy), x1 = (int)(b.x * sx), y1 = (int)(b.y * sy);
				int dx = Math.Abs(x1 - x0), dy = -Math.Abs(y1 - y0), stepX = x0 < x1 ? 1 : -1, stepY = y0 < y1 ? 1 : -1, err = dx + dy;
				// The line's width at this vertex, in pixels on screen: a square brush of that side.
				float width = line.startWidth + (line.endWidth - line.startWidth) * i / (line.positions.Length - 1);
				int n = Math.Max(1, (int)Math.Round((WorldToScreenPoint(line.positions[i] + transform.rotation * Vector3.up * width).y - a.y) * sy));
				while (true)
				{
					for (int y = y0 - n / 2; y < y0 - n / 2 + n; y++)
						for (int x = x0 - n / 2; x < x0 - n / 2 + n; x++)
							if (x >= 0 && x < w && y >= 0 && y < h) px[y * w + x] = color;
					if (x0 == x1 && y0 == y1) break;
					int e2 = 2 * err;
					if (e2 >= dy) { err += dy; x0 += stepX; }
					if (e2 <= dx) { err += dx; y0 += stepY; }
				}
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material instance;
		public Material sharedMaterial;
		public Material material
		{
			get { return instance ?? (instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material()); }
			set { instance = value; }
		}
		internal override void Cloned() { if (instance != null) instance = new Material(instance); }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth = 1f, endWidth = 1f;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
		/// <summary>
		/// SetPass does nothing and returns true, unlike Unity, where it activates the material's
		/// pass for drawing.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored, and every texture stores float colours.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

		// Coordinates outside the texture wrap around, the engine's default repeat mode.
		int Index(int x, int y) { x %= width; y %= height; if (x < 0) x += width; if (y < 0) y += height; return y * width + x; }
		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { pixels[Index(x, y)] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, pixels.Length); }
		public void Apply() { }
		public void Compress(bool highQuality) { }

		/// <summary>Copies from the active render texture, or from the screen when none is active.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			Color[] src = rt != null ? rt.pixels : null;
			if (src == null)
			{
				Camera cam = rt == null ? Camera.main : null;
				src = cam != null ? cam.Compose(sw, sh) : new Color[sw * sh];
			}
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int tx = destX + x, ty = destY + y, fx = (int)source.x + x, fy = (int)source.y + y;
					// Reads that fall outside the source or destination are skipped silently,
					// unlike Unity, which reports an out-of-bounds read.
					if (tx < width && ty < height && fx < sw && fy < sh) pixels[ty * width + tx] = src[fy * sw + fx];
				}
		}
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 4;
					data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b); data[i + 3] = ToByte(c.a);
				}
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		/// <summary>Replaces the texture with the PNG's pixels and size.</summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			Resize(image.Width, image.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		internal Color[] pixels;
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public bool Create() { return true; }
	}

	public struct WebCamDevice
	{
		public string name;
		public bool isFrontFacing;
	}

	/// <summary>The device camera: its frames are the host's camera picture.</summary>
	public class WebCamTexture : Texture
	{
		internal static int playing;
		bool isPlaying;
		int lastFrame = -1;
		public WebCamTexture(string deviceName, int width, int height, int fps) { this.width = width; this.height = height; }
		/// <summary>
		/// The list is always one back camera and one front camera, unlike Unity, which lists the
		/// machine's actual devices.
		/// </summary>
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "back" }, new WebCamDevice { name = "front", isFrontFacing = true } }; } }
		public void Play() { if (!isPlaying) playing++; isPlaying = true; }
		public void Stop() { if (isPlaying) playing--; isPlaying = false; }
		/// <summary>
		/// A read marks the frame as seen, so a second read in the same frame gives false, unlike
		/// Unity, where the value stays the same for the whole frame.
		/// </summary>
		public bool didUpdateThisFrame { get { bool fresh = isPlaying && lastFrame != EngineHost.frame; lastFrame = EngineHost.frame; return fresh; } }
		public Color GetPixel(int x, int y) { return EngineHost.CameraImage(x, y, width, height); }
	}

	public static class GL
	{
		public const int LINES = 1;
		/// <summary>
		/// Every GL call is empty, so lines drawn through GL never reach the screen or a texture,
		/// unlike Unity, which draws them.
		/// </summary>
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;

		internal bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformDirection(ray.direction);
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0) return false;
			distance = Math.Max(near, 0);
			return true;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, ~(1 << 2)); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, ~(1 << 2)); }

		/// <summary>Nearest enabled box collider of an active object on a layer of the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (GameObject go in EngineHost.Objects())
				if (go.isActive && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is BoxCollider box && box.enabled && box.Intersect(ray, out float d) && d <= best)
						{
							best = d;
							hit = new RaycastHit { collider = box, distance = d, point = ray.GetPoint(d) };
						}
			return hit.collider != null;
		}
	}
}
