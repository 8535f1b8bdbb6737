// Stand-in for Unity's UnityEngine.Resources (Unity 4.x API): loads the plain asset form from the
// Resources folder (Resources.RootPath); loaded objects are cached, so repeated loads give the same one.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static string root;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.Ordinal);
		static readonly HashSet<string> missing = new HashSet<string>(StringComparer.Ordinal);

		// The Resources folder: settable; default the nearest "Resources" folder walking up from the
		// current directory, else from the program's folder.
		public static string RootPath {
			get { return root ?? (root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? "Resources"); }
			set { root = value; }
		}

		static string FindRoot(string start)
		{
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
				string candidate = Path.Combine(dir.FullName, "Resources");
				if (Directory.Exists(candidate)) return candidate;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A prefab asked for as a Component type gives the root's component; no file gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = LoadAsset(path);
			if (!asset) return null;
			if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			return null;
		}

		static Object LoadAsset(string path)
		{
			string key = path.Replace('\\', '/').Trim('/');
			Object cached;
			if (cache.TryGetValue(key, out cached) && cached) return cached;
			string file = FindFile(key);
			if (file == null) {
				// Unity says nothing here; the player's log names each asset that is not shipped, once.
				if (missing.Add(key)) Debug.Log("Resources.Load: no asset at '" + key + "'");
				return null;
			}
			Object asset = AssetReader.ReadFile(file);
			if (asset != null) cache[key] = asset;
			return asset;
		}

		// <RootPath>/<path>.<extension of a known kind>: exact case first, then ignoring case.
		static string FindFile(string key)
		{
			string dir = Path.GetDirectoryName(Path.Combine(RootPath, key));
			string file = Path.GetFileName(key);
			string found = Match(dir, file, StringComparison.Ordinal);
			if (found != null) return found;
			string d = RootPath;
			if (!Directory.Exists(d)) return null;
			string[] parts = key.Split('/');
			for (int i = 0; i < parts.Length - 1 && d != null; i++) {
				string next = null;
				foreach (string sub in Directory.GetDirectories(d))
					if (string.Equals(Path.GetFileName(sub), parts[i], StringComparison.OrdinalIgnoreCase)) { next = sub; break; }
				d = next;
			}
			return d == null ? null : Match(d, parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase);
		}

		static string Match(string dir, string name, StringComparison cmp)
		{
			if (!Directory.Exists(dir)) return null;
			var files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
				if (string.Equals(Path.GetFileNameWithoutExtension(f), name, cmp) && AssetReader.IsKnown(f)) return f;
			return null;
		}

		// Drops the object from the cache so the next Load reads the file again.
		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload is GameObject || assetToUnload is Component) {
				Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
				return;
			}
			foreach (var kv in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(kv.Value, assetToUnload)) cache.Remove(kv.Key);
		}

		// Unused assets are left to the garbage collector; the operation is complete at once.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }

		internal static void ClearCache() { cache.Clear(); }
	}
}
