// Stands in for Unity's API: textures, sprites, shaders, materials, meshes and renderers as plain holders (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>Base of images. Blank art from Resources is 1x1.</summary>
	public class Texture : Object
	{
		internal int m_Width = 1, m_Height = 1;

		internal Texture() { }

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	/// <summary>
	/// A 2D image. Textures made in code are readable; imported art (Resources, bundles) is not, and
	/// GetPixel on it throws UnityException as Unity does without "Read/Write Enabled".
	/// </summary>
	public sealed class Texture2D : Texture
	{
		internal bool m_Readable;
		Color[] m_Pixels;

		internal Texture2D() { }

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Readable = true;
		}

		Color[] Pixels()
		{
			if (!m_Readable)
				throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts. You can make the texture readable in the Texture Import Settings.");
			if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) {
				m_Pixels = new Color[m_Width * m_Height];
				for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
			}
			return m_Pixels;
		}

		int Index(int x, int y)
		{
			x = x < 0 ? 0 : (x >= m_Width ? m_Width - 1 : x);
			y = y < 0 ? 0 : (y >= m_Height ? m_Height - 1 : y);
			return y * m_Width + x;
		}

		/// <summary>The pixel at (x, y), clamped to the edges; new pixels are opaque white.</summary>
		public Color GetPixel(int x, int y) { return Pixels()[Index(x, y)]; }

		public void SetPixel(int x, int y, Color color) { Pixels()[Index(x, y)] = color; }

		public void Apply() { }

		/// <summary>Takes the size of PNG data (pixels become opaque white); false for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
				return false;
			m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			m_Readable = true;
			m_Pixels = null;
			return true;
		}

		/// <summary>The pixels as an 8-bit RGBA PNG file.</summary>
		public byte[] EncodeToPNG()
		{
			Color[] px = Pixels();
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				for (int y = m_Height - 1; y >= 0; y--) {   // PNG rows run top-down, Unity's bottom-up
					z.WriteByte(0);
					for (int x = 0; x < m_Width; x++) {
						Color32 c = px[y * m_Width + x];
						z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a);
					}
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)m_Width); BigEndian(ihdr, 4, (uint)m_Height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var tail = new byte[4];
			BigEndian(tail, 0, ~crc);
			s.Write(tail, 0, 4);
		}
	}

	/// <summary>A six-sided environment texture; only its identity matters here.</summary>
	public sealed class Cubemap : Texture
	{
		internal Cubemap() { }
	}

	/// <summary>A rectangle of a texture. Blank sprites get their own unreadable 1x1 texture.</summary>
	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect;
		[SerializeField] Vector4 m_Border = default(Vector4);

		internal Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (texture == null) return null;
			return new Sprite { m_Texture = texture, m_Rect = rect };
		}

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) m_Texture = new Texture2D { name = name, m_IsAsset = m_IsAsset };
				return m_Texture;
			}
		}

		/// <summary>The sprite's area in the texture; the whole texture when none was given.</summary>
		public Rect rect { get { return m_Rect.width > 0f && m_Rect.height > 0f ? m_Rect : new Rect(0f, 0f, texture.width, texture.height); } }
		public Rect textureRect { get { return rect; } }
		/// <summary>Border sizes: x left, y bottom, z right, w top.</summary>
		public Vector4 border { get { return m_Border; } }
	}

	/// <summary>A shader, known only by name. Find gives the same instance for the same name.</summary>
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		internal readonly HashSet<string> m_Properties = new HashSet<string>();

		internal Shader() { }

		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			lock (s_Shaders) {
				if (!s_Shaders.TryGetValue(name, out s) || s == null) {
					s = new Shader { name = name, m_IsAsset = true };
					s_Shaders[name] = s;
				}
			}
			return s;
		}
	}

	/// <summary>
	/// A shader plus its property values. HasProperty is true for "_Color", "_MainTex", and any property
	/// set on this material or on another material of the same shader.
	/// </summary>
	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[NonSerialized] Dictionary<string, object> m_Values;

		internal Material() { }

		public Material(Shader shader) { m_Shader = shader; }

		/// <summary>A copy of source: same shader and property values.</summary>
		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			if (source.m_Values != null) m_Values = new Dictionary<string, object>(source.m_Values);
		}

		Dictionary<string, object> Values { get { return m_Values ?? (m_Values = new Dictionary<string, object>()); } }

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

		public Color color { get { return HasValue("_Color") ? GetColor("_Color") : Color.white; } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || HasValue(propertyName)
				|| (m_Shader != null && m_Shader.m_Properties.Contains(propertyName));
		}

		bool HasValue(string n) { return m_Values != null && m_Values.ContainsKey(n); }

		void Set(string n, object v)
		{
			Values[n] = v;
			if (m_Shader != null) m_Shader.m_Properties.Add(n);
		}

		T Get<T>(string n)
		{
			object v;
			return m_Values != null && m_Values.TryGetValue(n, out v) && v is T ? (T)v : default(T);
		}

		public void SetTexture(string propertyName, Texture texture) { Set(propertyName, texture); }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
		public void SetColor(string propertyName, Color color) { Set(propertyName, color); }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
		public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
		public float GetFloat(string propertyName) { return Get<float>(propertyName); }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { Set(propertyName, matrix); }
		public Matrix4x4 GetMatrix(string propertyName) { return Get<Matrix4x4>(propertyName); }
	}

	/// <summary>Mesh data; only the UVs are kept.</summary>
	public sealed class Mesh : Object
	{
		[SerializeField] Vector2[] m_UV = new Vector2[0];

		public Mesh() { }

		public Vector2[] uv
		{
			get { return m_UV == null ? new Vector2[0] : (Vector2[])m_UV.Clone(); }
			set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		internal Mesh Copy() { return new Mesh { name = name + " Instance", m_UV = m_UV }; }
	}

	/// <summary>Holds a mesh; mesh gives this filter its own copy on first access.</summary>
	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		[NonSerialized] bool m_Instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

		public Mesh mesh
		{
			get
			{
				if (!m_Instanced) {
					m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy();
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = value != null; }
		}
	}

	/// <summary>
	/// Draws with materials (here it only holds them). material / materials give this renderer its own
	/// copies, made on first access; sharedMaterial(s) are the assets themselves.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] int m_LightmapIndex = -1;
		[NonSerialized] bool m_Instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>True while enabled on an object active in the hierarchy (every camera sees everything here).</summary>
		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }

		Material[] Own()
		{
			if (m_Materials == null) m_Materials = new Material[0];
			if (!m_Instanced) {
				for (int i = 0; i < m_Materials.Length; i++) {
					if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
				}
				m_Instanced = true;
			}
			return m_Materials;
		}

		public Material[] sharedMaterials
		{
			get { return m_Materials == null ? new Material[0] : (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return m_Materials != null && m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); m_Instanced = false; }
		}

		public Material[] materials
		{
			get { return (Material[])Own().Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
		}

		public Material material
		{
			get { Material[] m = Own(); return m.Length > 0 ? m[0] : null; }
			set { Own(); SetFirst(value); }
		}

		void SetFirst(Material value)
		{
			if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
			m_Materials[0] = value;
		}
	}

	public class MeshRenderer : Renderer { }

	/// <summary>A camera (nothing is drawn). main is the first enabled camera tagged "MainCamera".</summary>
	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>Perspective projection: screen x/y in pixels, z = distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = Screen.width > 0 ? Screen.width : 1, h = Screen.height > 0 ? Screen.height : 1;
			float halfH = position.z * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
			float halfW = halfH * w / h;
			var local = new Vector3((position.x / w * 2f - 1f) * halfW, (position.y / h * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	/// <summary>A light; only its colour is kept.</summary>
	public sealed class Light : Behaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
