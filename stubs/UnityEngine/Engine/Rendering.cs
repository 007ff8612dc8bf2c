// Stands in for the engine (Unity): rendering types — Canvas, CanvasGroup, CanvasRenderer, renderers, Material, Shader, textures, Sprite, Mesh, Font, TextMesh, RenderSettings, GL, Gizmos.
// Nothing is drawn: each keeps the state the scripts set. Texture2D keeps its pixels (clear, as nothing is rendered) and EncodeToPNG writes them as a real PNG.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for the engine's rendering types, and nothing is ever drawn. Canvas lays a
	/// screen-space root canvas over the screen or in front of its camera. Renderer and Material
	/// keep the values scripts set, and a Material copies its property tables on first use after
	/// Instantiate. Texture2D keeps a clear pixel array, which EncodeToPNG turns into a real PNG
	/// through the Png writer at the end.
	/// </summary>
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public float scaleFactor = 1f;
		public float planeDistance = 100f;

		internal bool IsRoot { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		internal Canvas Root { get { Canvas c = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas o = t.GetComponent<Canvas>(); if (o != null) c = o; } return c; } }

		// Lays a screen-space root canvas over the screen as the engine does each frame: its rectangle is the screen
		// (divided by the CanvasScaler's factor); overlay canvases sit in screen pixels, camera canvases at planeDistance in front of their camera.
		internal void ApplyRootLayout()
		{
			RectTransform rt = transform as RectTransform;
			if (rt == null || !IsRoot || renderMode == RenderMode.WorldSpace) return;
			Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
			float w = cam != null ? cam.pixelWidth : Screen.width, h = cam != null ? cam.pixelHeight : Screen.height;
			UI.CanvasScaler scaler = GetComponent<UI.CanvasScaler>();
			if (scaler != null) scaleFactor = scaler.ScaleFactorFor(w, h);
			rt.anchorMin = rt.anchorMax = Vector2.zero;
			rt.pivot = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = new Vector2(w / scaleFactor, h / scaleFactor);
			if (cam == null)
			{
				rt.rotation = Quaternion.identity;
				rt.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
				rt.position = new Vector3(w * 0.5f, h * 0.5f, 0f);
				return;
			}
			float viewH = cam.orthographic ? 2f * cam.orthographicSize : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float s = viewH / rt.sizeDelta.y;
			rt.rotation = cam.transform.rotation;
			rt.localScale = new Vector3(s, s, s);
			rt.position = cam.transform.position + cam.transform.rotation * new Vector3(0f, 0f, planeDistance);
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public sealed class CanvasRenderer : Component
	{
		public Mesh mesh { get; private set; }
		public Material material { get; private set; }
		public Texture texture { get; private set; }
		public void SetMesh(Mesh m) { mesh = m; }
		public void SetMaterial(Material m, Texture t) { material = m; texture = t; }
		public void Clear() { mesh = null; material = null; texture = null; }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder;
		public string sortingLayerName = "Default";

		// As the engine: the first use of .material gives this renderer its own copy of the shared one (a copy made by Instantiate makes its own again).
		[System.NonSerialized] bool m_Instanced;

		void SetFirst(Material m) { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = m; }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); m_Instanced = false; }
		}

		public Material material
		{
			get
			{
				if (!m_Instanced && sharedMaterial != null) { SetFirst(new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }); m_Instanced = true; }
				return sharedMaterial;
			}
			set { SetFirst(value); m_Instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public int positionCount
		{
			get { return m_Positions.Length; }
			set { System.Array.Resize(ref m_Positions, Mathf.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// The mesh getter hands back the shared mesh itself, unlike Unity, where the first read of
		/// mesh gives this filter its own copy.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public sealed class Mesh : Object { }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();
		static readonly Dictionary<string, Vector4> s_GlobalVectors = new Dictionary<string, Vector4>();
		static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();

		Shader(string n) { name = n; }

		// Every shader name is known: a shader is only a name here.
		public static Shader Find(string n)
		{
			if (n == null) return null;
			Shader s;
			if (!s_Shaders.TryGetValue(n, out s)) { s = new Shader(n); s_Shaders[n] = s; }
			return s;
		}

		public static int PropertyToID(string n)
		{
			int id;
			if (!s_Ids.TryGetValue(n, out id)) { id = s_Ids.Count + 1; s_Ids[n] = id; }
			return id;
		}

		public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
		public static void SetGlobalVector(string n, Vector4 v) { s_GlobalVectors[n] = v; }
		public static void SetGlobalTexture(string n, Texture t) { s_GlobalTextures[n] = t; }
	}

	public class Material : Object
	{
		// The property values. A copy made by Instantiate (a member-wise clone) takes its own copy on first use.
		sealed class Properties
		{
			public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
			public readonly Dictionary<string, int> Ints = new Dictionary<string, int>();
			public readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>();
			public readonly Dictionary<string, Vector4> Vectors = new Dictionary<string, Vector4>();
			public readonly Dictionary<string, Texture> Textures = new Dictionary<string, Texture>();
			public readonly HashSet<string> Keywords = new HashSet<string>();

			public Properties Copy()
			{
				var c = new Properties();
				foreach (var p in Floats) c.Floats[p.Key] = p.Value;
				foreach (var p in Ints) c.Ints[p.Key] = p.Value;
				foreach (var p in Colors) c.Colors[p.Key] = p.Value;
				foreach (var p in Vectors) c.Vectors[p.Key] = p.Value;
				foreach (var p in Textures) c.Textures[p.Key] = p.Value;
				foreach (var k in Keywords) c.Keywords.Add(k);
				return c;
			}
		}

		Properties m_Props = new Properties();
		Material m_PropsOwner;

		Properties P
		{
			get
			{
				if (!ReferenceEquals(m_PropsOwner, this)) { if (m_PropsOwner != null) m_Props = m_Props.Copy(); m_PropsOwner = this; }
				return m_Props;
			}
		}

		public Shader shader;
		public int renderQueue = -1;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; m_PropsOwner = this; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			m_Props = source.P.Copy();
			m_PropsOwner = this;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		// Only properties set on this material are known: no shader sources are here.
		public bool HasProperty(string n) { return P.Floats.ContainsKey(n) || P.Ints.ContainsKey(n) || P.Colors.ContainsKey(n) || P.Vectors.ContainsKey(n) || P.Textures.ContainsKey(n); }
		public void SetFloat(string n, float v) { P.Floats[n] = v; }
		public float GetFloat(string n) { float v; P.Floats.TryGetValue(n, out v); return v; }
		public void SetInt(string n, int v) { P.Ints[n] = v; }
		public int GetInt(string n) { int v; P.Ints.TryGetValue(n, out v); return v; }
		public void SetColor(string n, Color v) { P.Colors[n] = v; }
		// A colour never set reads as white, the usual default of a shader's tint.
		public Color GetColor(string n) { Color v; return P.Colors.TryGetValue(n, out v) ? v : Color.white; }
		public void SetVector(string n, Vector4 v) { P.Vectors[n] = v; }
		public void SetTexture(string n, Texture v) { P.Textures[n] = v; }
		public Texture GetTexture(string n) { Texture v; P.Textures.TryGetValue(n, out v); return v; }
		public void SetTextureOffset(string n, Vector2 v) { P.Vectors[n + "_Offset"] = new Vector4(v.x, v.y, 0f, 0f); }
		public void SetTextureScale(string n, Vector2 v) { P.Vectors[n + "_Scale"] = new Vector4(v.x, v.y, 0f, 0f); }
		// Nothing is drawn: there is no pass to activate.
		public bool SetPass(int pass) { return true; }
		public void EnableKeyword(string k) { P.Keywords.Add(k); }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipChain is ignored: only the base level's pixels exist here, where Unity also allocates
		/// mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			base.width = width; base.height = height; this.format = format;
			m_Pixels = new Color32[width * height];
		}

		// Copies from the active render target; nothing is ever rendered, so the pixels read are clear (transparent black).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int dx = destX + x, dy = destY + y;
					if (dx >= 0 && dy >= 0 && dx < width && dy < height) m_Pixels[dy * width + dx] = new Color32(0, 0, 0, 0);
				}
		}

		/// <summary>
		/// Does nothing, as there is no GPU to upload to; the pixels set stay in m_Pixels either
		/// way.
		/// </summary>
		public void Apply() { }

		// Loads PNG bytes: only the image size is read here (no decoder), the pixels stay clear.
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted: JPG bytes give false here, unlike Unity, whose LoadImage
			// decodes JPG as well.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			m_Pixels = new Color32[width * height];
			return true;
		}

		public byte[] EncodeToPNG() { return Png.Encode(width, height, m_Pixels); }
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; private set; }
		public RenderTextureFormat format { get; private set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			base.width = width; base.height = height; this.depth = depth; this.format = format;
		}
		// Nothing is allocated: only the size must make sense.
		public bool Create() { return width > 0 && height > 0; }
		public void Release() { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// pivot and pixelsPerUnit are dropped, and the sprite keeps no such values, unlike
			// Unity, whose Sprite stores both.
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public sealed class Font : Object { }

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	// Immediate-mode drawing: accepted and dropped.
	public static class GL
	{
		public const int LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}

	// Editor gizmos: accepted and dropped.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	// A plain PNG writer (8-bit RGBA, no filtering) for Texture2D.EncodeToPNG.
	static class Png
	{
		public static byte[] Encode(int w, int h, Color32[] pixels)
		{
			var raw = new System.IO.MemoryStream();
			for (int y = h - 1; y >= 0; y--) // rows top first; the texture's row 0 is the bottom
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) { Color32 c = pixels[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new System.IO.MemoryStream();
			using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new System.IO.MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new System.IO.MemoryStream();
			WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			WriteBE(s, (uint)data.Length);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4); s.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, t), data) ^ 0xFFFFFFFFu;
			WriteBE(s, crc);
		}

		static uint Crc(uint crc, byte[] data)
		{
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}

		static void WriteBE(System.IO.Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
	}
}

// Scripts import this namespace (for its shadow settings) but set nothing from it.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
