// Stand-in for PreviewLabs' PlayerPrefs: a key/value store read from a file under Application.persistentDataPath on first use and written on Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		const string FileName = "PreviewLabsPlayerPrefs.txt";

		static Dictionary<string, object> s_values;
		static string s_loadedFrom;

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			if (Values().TryGetValue(key, out value) && value is int) {
				return (int)value;
			}
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			if (Values().TryGetValue(key, out value) && value is string) {
				return (string)value;
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value ?? string.Empty;
		}

		// One line an entry: "i" or "s", the key and the value, tab-separated and escaped.
		public static void Flush()
		{
			Dictionary<string, object> values = Values();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values) {
				sb.Append(pair.Value is int ? "i" : "s").Append('\t').Append(Escape(pair.Key)).Append('\t');
				if (pair.Value is int) {
					sb.Append(((int)pair.Value).ToString(CultureInfo.InvariantCulture));
				} else {
					sb.Append(Escape((string)pair.Value));
				}
				sb.Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_loadedFrom));
			File.WriteAllText(s_loadedFrom, sb.ToString(), Encoding.UTF8);
		}

		// The store of the current persistent data path, read again when that path has changed.
		static Dictionary<string, object> Values()
		{
			string path = Path.Combine(Application.persistentDataPath, FileName);
			if (s_values != null && s_loadedFrom == path) {
				return s_values;
			}
			s_values = new Dictionary<string, object>();
			s_loadedFrom = path;
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
					string[] parts = line.Split('\t');
					if (parts.Length != 3) {
						continue;
					}
					int number;
					if (parts[0] == "i" && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
						s_values[Unescape(parts[1])] = number;
					} else if (parts[0] == "s") {
						s_values[Unescape(parts[1])] = Unescape(parts[2]);
					}
				}
			}
			return s_values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					i++;
					c = s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i];
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
