// Stand-in for the Unity engine's graphics assets and renderers (Texture, Sprite, Material, SpriteRenderer): state only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] protected int m_Width = 2, m_Height = 2;
		public int anisoLevel = 1;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

		// Takes the image's size from its header (PNG, JPEG or GIF); false, leaving an 8x8 texture, for anything else.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			bool ok = ImageSize(data, out w, out h);
			m_Width = ok ? w : 8;
			m_Height = ok ? h : 8;
			imageData = ok ? data : null;
			return ok;
		}

		// No pixels are kept: the image bytes it was loaded from, else a PNG header holding its size.
		byte[] imageData;
		public byte[] EncodeToPNG()
		{
			if (imageData != null) return (byte[])imageData.Clone();
			byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 0, 0, 0, 0, 0, 8, 6, 0, 0, 0 };
			for (int i = 0; i < 4; i++) { png[16 + i] = (byte)(m_Width >> (24 - 8 * i)); png[20 + i] = (byte)(m_Height >> (24 - 8 * i)); }
			return png;
		}
		public byte[] EncodeToJPG() { return EncodeToPNG(); }

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24) return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
			{
				w = d[6] | d[7] << 8;
				h = d[8] | d[9] << 8;
				return true;
			}
			if (d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) { i++; continue; }
				int marker = d[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
				i += marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) ? 2 : 2 + (d[i + 2] << 8 | d[i + 3]);
			}
			return false;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Sprite() { rect = new Rect(0, 0, 100, 100); pivot = new Vector2(50, 50); pixelsPerUnit = 100; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
			s.name = texture == null ? "" : texture.name;
			return s;
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, object> p in source.properties) properties[p.Key] = p.Value;
		}

		T Get<T>(string name) { object v; return properties.TryGetValue(name, out v) && v is T ? (T)v : default(T); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool materialInstanced;
		public int sortingOrder;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// As in Unity, the first use of .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!materialInstanced)
				{
					m_Material = m_Material == null ? new Material((Shader)null) : new Material(m_Material);
					materialInstanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; materialInstanced = true; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}
}
