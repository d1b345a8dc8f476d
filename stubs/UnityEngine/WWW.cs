// Stand-in for Unity's WWW, AssetBundle and Caching: the game's data server is a folder (StandIn.Player.ServerRoot);
// "scheme://host/path" is read from <server root>/path on the next frame, and an asset bundle is a folder of assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string m_Url;
		readonly string m_Path;
		readonly int m_Frame;
		readonly int m_Version;
		bool m_Done;
		bool m_Found;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, -1)
		{
		}

		WWW(string url, int version)
		{
			m_Url = url;
			m_Version = version;
			m_Path = Path.Combine(Player.ServerRoot, new Uri(url).AbsolutePath.TrimStart('/'));
			m_Frame = Player.FrameCount;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, version);
		}

		public bool isDone {
			get {
				if (!m_Done && Player.FrameCount > m_Frame) {
					m_Done = true;
					m_Found = File.Exists(m_Path) || Directory.Exists(m_Path);
					if (m_Found && m_Version >= 0) {
						Caching.Mark(m_Url, m_Version);
					}
				}
				return m_Done;
			}
		}

		public float progress {
			get { return isDone ? 1f : 0f; }
		}

		public string error {
			get { return isDone && !m_Found ? "404 Not Found" : null; }
		}

		public string text {
			get { return isDone && File.Exists(m_Path) ? File.ReadAllText(m_Path) : ""; }
		}

		public AssetBundle assetBundle {
			get {
				if ((object)m_Bundle == null && isDone && Directory.Exists(m_Path)) {
					m_Bundle = new AssetBundle(m_Path);
				}
				return m_Bundle;
			}
		}

		public void Dispose()
		{
		}
	}

	public class AssetBundle : Object
	{
		readonly string m_Folder;

		internal AssetBundle(string folder)
		{
			m_Folder = folder;
			name = Path.GetFileName(folder);
		}

		public Object LoadAsset(string name)
		{
			string file = Player.FindFile(m_Folder, name);
			return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
		}

		public Object[] LoadAllAssets()
		{
			List<Object> assets = new List<Object>();
			foreach (string file in Directory.GetFiles(m_Folder)) {
				assets.Add(new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)));
			}
			return assets.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public static class Caching
	{
		static HashSet<string> s_Cached;
		static string s_Path;

		static HashSet<string> Cached {
			get {
				string path = Path.Combine(Player.PersistentDataPath, "Caching.json");
				if (s_Cached == null || s_Path != path) {
					s_Path = path;
					s_Cached = File.Exists(path)
						? JsonSerializer.Deserialize<HashSet<string>>(File.ReadAllText(path))
						: new HashSet<string>();
				}
				return s_Cached;
			}
		}

		public static bool IsVersionCached(string url, int version)
		{
			return Cached.Contains(url + "#" + version);
		}

		internal static void Mark(string url, int version)
		{
			if (Cached.Add(url + "#" + version)) {
				Directory.CreateDirectory(Player.PersistentDataPath);
				File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Cached));
			}
		}
	}
}
