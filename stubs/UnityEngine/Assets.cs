// Stand-in for Unity's assets and plain components: Resources, TextAsset, textures (pixels decoded and encoded with stb),
// materials, renderers, cameras, colliders and the like, kept as state; nothing is drawn.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// A registered prefab, else the file under the Resources root whose name without extension is the path.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(AudioClip)) {
				return new AudioClip(Path.GetFileName(path));
			}
			GameObject prefab = Player.FindPrefab(path);
			if ((object)prefab != null) {
				return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : null;
			}
			string file = Player.FindFile(Player.ResourcesRoot, path);
			if (file == null) {
				return null;
			}
			if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture)) {
				if (!file.EndsWith(".png", StringComparison.OrdinalIgnoreCase)) {
					return null;
				}
				Texture2D tex = new Texture2D(0, 0);
				tex.name = Path.GetFileName(path);
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			TextAsset asset = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public byte[] bytes {
			get { return m_Bytes; }
		}

		public string text {
			get { return System.Text.Encoding.UTF8.GetString(m_Bytes); }
		}
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	// RGBA32 pixels, kept in the image's order (top row first); Unity's pixel coordinates count from the bottom left.
	public class Texture2D : Texture
	{
		byte[] m_Pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new byte[width * height * 4];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		// Decodes a PNG or JPEG and takes its size; bytes that do not decode leave the texture as it was.
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try {
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			width = image.Width;
			height = image.Height;
			m_Pixels = image.Data;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			new ImageWriter().WritePng(m_Pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray();
		}

		public void SetPixel(int x, int y, Color color)
		{
			int at = Offset(x, y);
			m_Pixels[at] = ToByte(color.r);
			m_Pixels[at + 1] = ToByte(color.g);
			m_Pixels[at + 2] = ToByte(color.b);
			m_Pixels[at + 3] = ToByte(color.a);
		}

		// u, v from 0 to 1 over the texture, pixel centres at (x + 0.5) / width; past the edges the edge pixels are taken.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f;
			float y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x);
			int y0 = Mathf.FloorToInt(y);
			float fx = x - x0;
			float fy = y - y0;
			float[] c = new float[4];
			for (int i = 0; i < 4; i++) {
				float below = Channel(x0, y0, i) * (1f - fx) + Channel(x0 + 1, y0, i) * fx;
				float above = Channel(x0, y0 + 1, i) * (1f - fx) + Channel(x0 + 1, y0 + 1, i) * fx;
				c[i] = (below * (1f - fy) + above * fy) / 255f;
			}
			return new Color(c[0], c[1], c[2], c[3]);
		}

		// No GPU copy to update here: the pixels set are the ones read.
		public void Apply()
		{
		}

		byte Channel(int x, int y, int i)
		{
			return m_Pixels[Offset(Mathf.Clamp(x, 0, width - 1), Mathf.Clamp(y, 0, height - 1)) + i];
		}

		int Offset(int x, int y)
		{
			return ((height - 1 - y) * width + x) * 4;
		}

		static byte ToByte(float f)
		{
			return (byte)(Mathf.Clamp01(f) * 255f + 0.5f);
		}
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material m_Material;

		public Material material {
			get {
				if ((object)m_Material == null) {
					m_Material = new Material();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize;
	}

	public class BoxCollider : Component
	{
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	// Nothing is animated: the game only starts and stops animations.
	public class Animation : Behaviour
	{
		public bool Play()
		{
			return true;
		}

		public void Stop()
		{
		}
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name)
		{
			this.name = name;
		}

		// Every clip is silent and half a second long.
		public float length {
			get { return 0.5f; }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float pitch = 1f;
		bool m_Playing;
		float m_StartTime;

		public bool isPlaying {
			get { return m_Playing && (loop || (object)clip == null || Time.time - m_StartTime < clip.length); }
		}

		public void Play()
		{
			Debug.Log("play " + ((object)clip == null ? "(no clip)" : clip.name));
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}
}
