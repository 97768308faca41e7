// Stand-in for UnityEngine rendering types (Camera, Light, Renderer, Material, Shader, Texture, Texture2D, RenderTexture, Font, Screen, Graphics, GUI): headless, keeps state, draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		static readonly List<Camera> s_all = new List<Camera>();
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Camera() { s_all.Add(this); }

		static bool Live(Camera c) { return c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy; }

		public static Camera main
		{
			get
			{
				s_all.RemoveAll(c => c == null);
				foreach (Camera c in s_all) if (Live(c) && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }
		Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

		// half sizes of the view at distance d in front of the camera
		void HalfExtents(float d, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			hw = hh * pixelWidth / pixelHeight;
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hw, hh;
			HalfExtents(v.z, out hw, out hh);
			Vector3 local = new Vector3((v.x * 2f - 1f) * hw, (v.y * 2f - 1f) * hh, v.z);
			return transform.TransformPoint(local);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			float hw, hh;
			HalfExtents(local.z, out hw, out hh);
			if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		/// <summary>
		/// This draws nothing; Unity renders the camera's view with the replacement shader.
		/// </summary>
		public void RenderWithShader(Shader shader, string replacementTag) { }
	}


	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class Renderer : Component
	{
		Material[] m_materials = new Material[] { new Material((Shader)null) };
		bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		Material first { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; } }
		/// <summary>
		/// material and materials return the stored objects, so edits also show through
		/// sharedMaterials; Unity's material and materials getters give the renderer its own copies
		/// first.
		/// </summary>
		public Material material { get { return first; } set { first = value; } }
		public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
		public Material[] materials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Shader : Object
	{
		public Shader(string n) { name = n; }
		/// <summary>
		/// This always returns a new shader and never null; Unity's Shader.Find returns null for a
		/// name it cannot find.
		/// </summary>
		public static Shader Find(string n) { return new Shader(n); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		public Shader shader;

		public Material(Shader s) { shader = s; name = s != null ? s.name : ""; }
		public Material(Material src)
		{
			shader = src.shader; name = src.name;
			m_floats = new Dictionary<string, float>(src.m_floats);
			m_colors = new Dictionary<string, Color>(src.m_colors);
			m_textures = new Dictionary<string, Texture>(src.m_textures);
			
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		/// <summary>
		/// This is true only for properties set on this material, whatever the shader; Unity
		/// answers from the shader's declared properties.
		/// </summary>
		public bool HasProperty(string n) { return m_floats.ContainsKey(n) || m_colors.ContainsKey(n) || m_textures.ContainsKey(n); }
		public void SetFloat(string n, float v) { m_floats[n] = v; }
		public float GetFloat(string n) { float v; return m_floats.TryGetValue(n, out v) ? v : 0f; }
		public void SetColor(string n, Color c) { m_colors[n] = c; }
		public Color GetColor(string n) { Color c; return m_colors.TryGetValue(n, out c) ? c : Color.white; }
		public void SetTexture(string n, Texture t) { m_textures[n] = t; }
		public Texture GetTexture(string n) { Texture t; return m_textures.TryGetValue(n, out t) ? t : null; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }

	public class Texture : Object
	{
		protected int m_width, m_height;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		byte[] m_data;
		public TextureFormat format = TextureFormat.RGBA32;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width; m_height = height; this.format = format;
		}

		// the encoded image as loaded; the stand-in does not decode pixels

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			m_data = data;
			m_pixels = null;
			int w, h;
			// Unreadable data still gives true and a 1×1 size; Unity's LoadImage returns false for
			// data it cannot decode.
			if (!ReadSize(data, out w, out h)) { w = 1; h = 1; }
			m_width = w; m_height = h;
			return true;
		}

		static bool ReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			// PNG: signature then IHDR with big-endian width and height
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47)
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			// JPEG: walk the segments to a start-of-frame marker
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					int m = d[i + 1];
					if (m == 0xFF) { i++; continue; }
					if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		Color[] Pixels()
		{
			if (m_pixels == null || m_pixels.Length != m_width * m_height)
			{
				m_pixels = new Color[Math.Max(0, m_width * m_height)];
				// Pixels read as white, also after LoadImage, because nothing is decoded; Unity
				// returns the loaded image's colours.
				for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Color.white;
			}
			return m_pixels;
		}
		public Color GetPixel(int x, int y)
		{
			if (m_width <= 0 || m_height <= 0) return new Color(0f, 0f, 0f, 0f);
			// Coordinates out of range are always clamped; Unity wraps or clamps them according to
			// the texture's wrap mode.
			x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1);
			return Pixels()[y * m_width + x];
		}
		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			Pixels()[y * m_width + x] = c;
		}
		public Color[] GetPixels() { return (Color[])Pixels().Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { Color[] p = Pixels(); Array.Copy(colors, p, Math.Min(colors.Length, p.Length)); }
		// the headless screen holds nothing drawn: what is read is the black of an empty frame
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.black);
		}
		public void Apply() { }

		// the loaded file as it came, or the pixels written as an 8-bit RGBA PNG
		public byte[] EncodeToPNG()
		{
			if (m_data != null && m_pixels == null) return m_data;
			Color[] px = Pixels();
			MemoryStream raw = new MemoryStream();
			for (int y = m_height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_width; x++)
				{
					Color32 c = px[y * m_width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)m_width); BigEndian(ihdr, 4, (uint)m_height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(MemoryStream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			byte[] tail = new byte[4];
			BigEndian(tail, 0, crc ^ 0xFFFFFFFF);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { m_width = width; m_height = height; this.depth = depth; this.format = format; }
	}

	public class Font : Object
	{
		public Material material;
		public Font() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// This copies nothing; Unity draws the source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 640×1136; Unity reports the device's resolution.
		/// </summary>
		static int s_width = 640, s_height = 1136;
		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
}
