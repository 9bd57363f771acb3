// Stand-in for the Unity engine (UnityEngine): rendering is plain (state holders; nothing is drawn), except that
// Camera conversions are computed for real and Texture2D keeps real pixels and encodes a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum CameraClearFlags { Skybox = 1, Depth = 3, Nothing = 4 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here, which is made and cached on first request, whereas Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name }; return s; }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		int owner;
		public Material(Shader shader) { this.shader = shader; owner = GetInstanceID(); }
		public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); owner = GetInstanceID(); }
		// A copy made by Instantiate shares the dictionary until its first write.
		Dictionary<string, object> W() { if (owner != GetInstanceID()) { props = new Dictionary<string, object>(props); owner = GetInstanceID(); } return props; }
		T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetTexture(string n, Texture t) => W()[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public float mipMapBias { get; set; }
	}

	public class MovieTexture : Texture
	{
		float start = float.NaN, pausedAt;
		public bool loop { get; set; }
		public void Play() { if (float.IsNaN(start)) start = Time.unscaledTime - pausedAt; }
	}

	public class RenderTexture : Texture
	{
		internal Color[] pixels;
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; pixels = new Color[Math.Max(0, width * height)]; }
	}

	public class Texture2D : Texture
	{
		Color[] px;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap argument is ignored, so no mip levels exist in this stub, whereas Unity
		/// builds a mip chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{ this.width = width; this.height = height; this.format = format; px = new Color[width * height]; for (int i = 0; i < px.Length; i++) px[i] = new Color(0.8f, 0.8f, 0.8f, 0.8f); }
		int Idx(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
		public Color GetPixel(int x, int y) => px.Length == 0 ? Color.clear : px[Idx(x, y)];
		/// <summary>
		/// Writes outside the texture are dropped here, while Unity clamps or repeats the
		/// coordinates according to the wrap mode; GetPixel above always clamps.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = c; }
		public Color[] GetPixels() => (Color[])px.Clone();
		/// <summary>
		/// Does nothing here, because the pixels live only in px, which GetPixel, GetPixels and
		/// EncodeToPNG read directly; Unity uploads them to the GPU at this point.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		// Reads from RenderTexture.active (what the cameras "rendered" into it), else from a black screen.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			var rt = RenderTexture.active;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j; var c = Color.black;
					if (rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height) c = rt.pixels[sy * rt.width + sx];
					SetPixel(destX + i, destY + j, c);
				}
		}
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { Color32 c = px[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
			}
			var z = new MemoryStream(); using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var o = new MemoryStream(); o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13]; Be(ihdr, 0, width); Be(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		// Decodes an 8-bit, non-interlaced PNG (grey, grey+alpha, RGB, RGBA); other data leaves the texture unchanged.
		public bool LoadImage(byte[] data)
		{
			try
			{
				// Only PNG is read here, while Unity's LoadImage also accepts JPG data.
				if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
				int w = 0, h = 0, ct = 0, pos = 8; var idat = new MemoryStream();
				while (pos + 8 <= data.Length)
				{
					int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3]; string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
					if (type == "IHDR") { w = (data[pos + 8] << 24) | (data[pos + 9] << 16) | (data[pos + 10] << 8) | data[pos + 11]; h = (data[pos + 12] << 24) | (data[pos + 13] << 16) | (data[pos + 14] << 8) | data[pos + 15]; ct = data[pos + 17]; if (data[pos + 16] != 8 || data[pos + 20] != 0) return false; }
					else if (type == "IDAT") idat.Write(data, pos + 8, len);
					pos += 12 + len;
				}
				int bpp = ct == 0 ? 1 : ct == 4 ? 2 : ct == 2 ? 3 : ct == 6 ? 4 : 0; if (bpp == 0 || w <= 0 || h <= 0) return false;
				idat.Position = 0; var raw = new MemoryStream(); using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
				byte[] r = raw.ToArray(); int stride = w * bpp; var prev = new byte[stride]; var cur = new byte[stride]; var np = new Color[w * h];
				for (int y = 0; y < h; y++)
				{
					int f = r[y * (stride + 1)]; Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
					for (int i = 0; i < stride; i++)
					{
						int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
						int add = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
						cur[i] = (byte)(cur[i] + add);
					}
					for (int x = 0; x < w; x++)
					{
						int o = x * bpp; byte R, G, B, A = 255;
						if (bpp <= 2) { R = G = B = cur[o]; if (bpp == 2) A = cur[o + 1]; } else { R = cur[o]; G = cur[o + 1]; B = cur[o + 2]; if (bpp == 4) A = cur[o + 3]; }
						np[(h - 1 - y) * w + x] = new Color32(R, G, B, A);
					}
					(prev, cur) = (cur, prev);
				}
				width = w; height = h; px = np; return true;
			}
			catch (Exception) { return false; }
		}
		static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream o, string type, byte[] data)
		{
			var hd = new byte[8]; Be(hd, 0, data.Length); for (int i = 0; i < 4; i++) hd[4 + i] = (byte)type[i];
			uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, hd, 4, 4), data, 0, data.Length);
			var tl = new byte[4]; Be(tl, 0, (int)~crc);
			o.Write(hd); o.Write(data); o.Write(tl);
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		bool m_Enabled = true; Material[] m_Mats = new Material[0]; int instancedFor;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public Material sharedMaterial { get => m_Mats.Length > 0 ? m_Mats[0] : null; set { if (m_Mats.Length == 0) m_Mats = new Material[1]; else m_Mats = (Material[])m_Mats.Clone(); m_Mats[0] = value; instancedFor = 0; } }
		// As the engine does: the first use of material(s) gives this renderer its own copies.
		public Material material { get { Instance(); return sharedMaterial; } set => sharedMaterial = value; }
		void Instance()
		{
			if (instancedFor == GetInstanceID()) return;
			if (m_Mats.Length == 0) m_Mats = new[] { new Material((Shader)null) };
			var n = new Material[m_Mats.Length];
			for (int i = 0; i < n.Length; i++) n[i] = m_Mats[i] == null ? null : new Material(m_Mats[i]) { name = m_Mats[i].name + " (Instance)" };
			m_Mats = n; instancedFor = GetInstanceID();
		}
		public virtual Bounds bounds
		{
			get
			{
				var mf = GetComponent<MeshFilter>(); var t = transform;
				var lb = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				var b = new Bounds(t.TransformPoint(lb.center), Vector3.zero); var e = lb.extents;
				for (int i = 0; i < 8; i++) b.Encapsulate(t.TransformPoint(lb.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Does nothing here, whereas Unity merges the given objects' meshes for static batching.
		/// </summary>
		public static void Combine(GameObject[] gos, GameObject root) { }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; } }
		public static Camera[] allCameras { get { var l = new List<Camera>(); foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled) l.Add(c); return l.ToArray(); } }
		float m_Aspect = -1;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect { get => m_Aspect > 0 ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; set => m_Aspect = value; }
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		float ScreenW => targetTexture != null ? targetTexture.width : Screen.width;
		float ScreenH => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect
		{
			get { var r = rect; return new Rect(r.x * ScreenW, r.y * ScreenH, r.width * ScreenW, r.height * ScreenH); }
			set => rect = new Rect(value.x / ScreenW, value.y / ScreenH, value.width / ScreenW, value.height / ScreenH);
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect; return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var v = worldToCameraMatrix.MultiplyPoint3x4(p);
			var c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1); float w = c.w == 0 ? 1e-6f : c.w;
			return new Vector3(c.x / w * 0.5f + 0.5f, c.y / w * 0.5f + 0.5f, -v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float nx = 2 * v.x - 1, ny = 2 * v.y - 1, hh = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return transform.position + transform.rotation * new Vector3(nx * hh * aspect, ny * hh, v.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Ray ViewportPointToRay(Vector3 v)
		{
			var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
		// Nothing is drawn: a render clears the target to the background colour.
		public void Render()
		{
			var t = targetTexture ?? RenderTexture.active; if (t == null || clearFlags == CameraClearFlags.Depth || clearFlags == CameraClearFlags.Nothing) return;
			var r = pixelRect; var bg = backgroundColor;
			for (int y = Math.Max(0, (int)r.y); y < Math.Min(t.height, (int)r.yMax); y++) for (int x = Math.Max(0, (int)r.x); x < Math.Min(t.width, (int)r.xMax); x++) t.pixels[y * t.width + x] = bg;
		}
	}

	public class Light : Behaviour
	{
	}
}
