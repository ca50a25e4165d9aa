// Stand-in for Unity's asset types: TextAsset, ScriptableObject, Texture/Texture2D, Material, Shader, Mesh, AudioClip, AnimationClip and its AnimationEvent, Sprite.
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes => m_Bytes;
		/// <summary>The file as UTF-8 text (a byte-order mark is dropped).</summary>
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public override string ToString() => text;
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Call(so, "Awake");
			Engine.Call(so, "OnEnable");
			return so;
		}
		public static ScriptableObject CreateInstance(string className) => CreateInstance(TypeIndex.Find(className));
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; m_Pixels = new Color[Math.Max(0, w * h)]; }

		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// <summary>Takes the size of a PNG or JPEG image (its pixels are not decoded: nothing is drawn here).</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				Resize(BigEndian(data, 16), BigEndian(data, 20));
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
		static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture; color = source.color; renderQueue = source.renderQueue;
		}
		internal Material() { }
	}

	public class Mesh : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>A clip: its length, wrap mode and events (from a clip data file, `<path>.anim`, JSON; no file: a blank clip of length 0).</summary>
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	/// <summary>An event of a clip: at its time the clip's object is sent functionName (with stringParameter, if the method takes one).</summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}
}
