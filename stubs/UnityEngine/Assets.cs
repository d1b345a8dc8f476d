// Stand-in for Unity's assets and plain components: Resources, TextAsset, textures (size only, no pixels),
// materials, renderers, cameras, colliders and the like, kept as state; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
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

	// Keeps a PNG's bytes and reads its size from the header; no pixels are decoded.
	public class Texture2D : Texture
	{
		byte[] m_Png;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') {
				return false;
			}
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			m_Png = data;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (m_Png == null) {
				m_Png = BlankPng(width, height);
			}
			return m_Png;
		}

		static byte[] BlankPng(int w, int h)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				z.Write(new byte[(w * 4 + 1) * h], 0, (w * 4 + 1) * h);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Put(ihdr, 0, w);
			Put(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(MemoryStream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			byte[] head = new byte[4];
			Put(head, 0, data.Length);
			s.Write(head, 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			Put(head, 0, (int)~crc);
			s.Write(head, 0, 4);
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
