// Stand-in for Unity's UnityEngine.PlayerPrefs (Unity 4.x API): kept in <persistentDataPath>/PlayerPrefs.txt,
// one key per line: escaped key, tab, type (int/float/string), tab, escaped value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static bool dirty;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Load()
		{
			string file = FilePath;
			if (values != null && loadedFrom == file) return values;
			if (values != null && dirty) Write(loadedFrom);
			values = new Dictionary<string, object>();
			loadedFrom = file;
			dirty = false;
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Unescape(f[0]), v = Unescape(f[2]);
					if (f[1] == "int") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (f[1] == "float") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else values[key] = v;
				}
			return values;
		}

		static void Write(string file)
		{
			var sb = new StringBuilder();
			foreach (var kv in values) {
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
			dirty = false;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Only marks the cache dirty; the file is written by Save, by Flush, or by Load when the
		/// data path has changed, whereas Unity also writes PlayerPrefs to disk by itself when the
		/// application quits.
		/// </summary>
		static void Set(string key, object value) { Load()[key] = value; dirty = true; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		// A key stored with another type gives the default, as in Unity.
		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Load().TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void Save() { Load(); Write(loadedFrom); }

		internal static void Flush() { if (values != null && dirty) Write(loadedFrom); }
		internal static void DropCache() { values = null; loadedFrom = null; dirty = false; }
	}
}
