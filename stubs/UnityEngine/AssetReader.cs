// Stand-in for Unity's asset loading (no Unity type of this name): reads the plain asset form that
// Resources and AssetBundle use. JSON (.asset/.prefab/.mat) names the class and fills serialized
// fields; text kinds (.txt/.xml/.bytes/.json/.csv/.html) become TextAssets. A reference to another
// asset is its Resources path; inside a prefab, {"ref": "Child/Grandchild"} is an object of the same
// prefab by its path below the root ("" is the root), or that object's component of the field's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class AssetReader
	{
		static readonly string[] jsonKinds = { ".asset", ".prefab", ".mat" };
		static readonly string[] textKinds = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html" };
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly HashSet<string> reading = new HashSet<string>();
		static bool besideLoaded;
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		internal static bool IsKnown(string file)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			return jsonKinds.Contains(ext) || textKinds.Contains(ext);
		}

		internal static Object ReadFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] data = File.ReadAllBytes(file);
			if (textKinds.Contains(Path.GetExtension(file).ToLowerInvariant()))
				return new TextAsset { bytes = data, name = name, isAsset = true };
			string full = Path.GetFullPath(file);
			// An asset reached again while it is still being read is logged as an error and read
			// as null in this stub, unlike Unity, where assets may refer to each other in a cycle.
			if (!reading.Add(full)) {
				Debug.LogError("Asset " + file + " refers to itself through other assets");
				return null;
			}
			try { return ReadBytes(data, name, file); } finally { reading.Remove(full); }
		}

		// One JSON object; a bad file is logged and gives null, as a broken asset does in Unity.
		internal static Object ReadBytes(byte[] data, string name, string where)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse(data, options))
					return Read(doc.RootElement, name, where);
			} catch (JsonException e) {
				Debug.LogError(where + ": not a valid asset: " + e.Message);
				return null;
			}
		}

		static Object Read(JsonElement e, string name, string where)
		{
			Type type = ClassOf(e, where);
			if (type == null) return null;
			if (type == typeof(GameObject)) {
				var fills = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = BuildGameObject(e, name, where, fills);
				GameObject outer = prefabRoot;
				prefabRoot = root;
				try {
					foreach (var f in fills) Fill(f.Key, f.Value, where + " " + f.Key.gameObject.name + "/" + f.Key.GetType().Name);
				} finally { prefabRoot = outer; }
				return root;
			}
			if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError(where + ": class " + type.Name + " is not an asset type");
				return null;
			}
			var o = (Object)Cloner.New(type);
			Fill(o, e, where);
			o.name = name;
			o.isAsset = true;
			if (o is ScriptableObject) Lifecycle.Call(o, "OnEnable");
			return o;
		}

		static Type ClassOf(JsonElement e, string where)
		{
			JsonElement cls;
			if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty("class", out cls) || cls.ValueKind != JsonValueKind.String) {
				Debug.LogError(where + ": an object without \"class\"");
				return null;
			}
			Type t = FindType(cls.GetString());
			if (t == null) Debug.LogError(where + ": unknown class " + cls.GetString());
			return t;
		}

		// The prefab whose fields are being filled, for references inside it.
		static GameObject prefabRoot;

		// A prefab: not in the scene, so its components get no Awake until Instantiate copies them.
		// Fields are filled once the whole tree stands, so a reference may point at any part of it.
		static GameObject BuildGameObject(JsonElement e, string name, string where, List<KeyValuePair<Component, JsonElement>> fills)
		{
			var go = new GameObject(name, false) { isAsset = true };
			JsonElement v;
			if (e.TryGetProperty("active", out v)) go.SetSelfRaw((bool)Convert(v, typeof(bool), where));
			if (e.TryGetProperty("localPosition", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), where);
			if (e.TryGetProperty("localScale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), where);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray()) {
					Type t = ClassOf(c, where);
					if (t == null) continue;
					if (!typeof(Component).IsAssignableFrom(t)) { Debug.LogError(where + ": " + t.Name + " is not a component"); continue; }
					// Engine components added by [RequireComponent] are filled, not added twice.
					Component comp = typeof(MonoBehaviour).IsAssignableFrom(t) ? null : go.components.FirstOrDefault(x => x.GetType() == t);
					if (comp == null) comp = go.AddComponent(t);
					fills.Add(new KeyValuePair<Component, JsonElement>(comp, c));
					comp.isAsset = true;
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) {
					JsonElement n;
					string childName = c.TryGetProperty("name", out n) ? n.GetString() : "GameObject";
					GameObject child = BuildGameObject(c, childName, where, fills);
					child.transform.SetParentRaw(go.transform);
				}
			return go;
		}

		static readonly HashSet<string> structural = new HashSet<string> { "class" };

		// Serialized fields by exact name; engine stand-in properties (declared in this assembly) too.
		internal static void Fill(object target, JsonElement obj, string where)
		{
			Type type = target.GetType();
			foreach (JsonProperty p in obj.EnumerateObject()) {
				if (structural.Contains(p.Name)) continue;
				FieldInfo f = Cloner.Fields(type).FirstOrDefault(x => x.Name == p.Name);
				try {
					if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, where)); continue; }
					PropertyInfo prop = EngineProperty(type, p.Name);
					if (prop != null) { prop.SetValue(target, Convert(p.Value, prop.PropertyType, where)); continue; }
					// A JSON name that matches no serialized field and no settable engine property
					// is logged as a warning here, whereas Unity drops serialized data for a field
					// the class no longer has without any message.
					Debug.LogWarning(where + ": " + type.Name + " has no serialized field \"" + p.Name + "\"");
				} catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is ArgumentException || ex is OverflowException) {
					Debug.LogError(where + ": bad value for \"" + p.Name + "\": " + ex.Message);
				}
			}
		}

		static PropertyInfo EngineProperty(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null) return p.DeclaringType.Assembly == typeof(Object).Assembly && p.SetMethod != null && p.GetIndexParameters().Length == 0 ? p : null;
			}
			return null;
		}

		static object Convert(JsonElement v, Type t, string where)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) {
				if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
				if (v.ValueKind == JsonValueKind.Number) return v.GetDouble() != 0;
				return bool.Parse(v.GetString());
			}
			if (t.IsEnum) {
				if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString());
				return Enum.ToObject(t, v.GetInt64());
			}
			if (t == typeof(char)) return v.GetString()[0];
			if (t.IsPrimitive) {
				string raw = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
				bool integral = t != typeof(float) && t != typeof(double);
				object n = integral ? (object)long.Parse(raw, System.Globalization.CultureInfo.InvariantCulture) : double.Parse(raw, System.Globalization.CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(n, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(t)) {
				JsonElement inside;
				if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out inside) && prefabRoot != null) return Inside(inside.GetString(), t, where);
				if (v.ValueKind != JsonValueKind.String) throw new FormatException("a reference to another asset is its Resources path");
				Object o = Resources.Load(v.GetString(), t);
				if (o == null) Debug.LogWarning(where + ": no asset " + t.Name + " at \"" + v.GetString() + "\"");
				return o;
			}
			if (t.IsArray) {
				Type et = t.GetElementType();
				var items = v.EnumerateArray().Select(x => Convert(x, et, where)).ToList();
				Array arr = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
				return arr;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = t.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, et, where));
				return list;
			}
			if (v.ValueKind != JsonValueKind.Object) throw new FormatException("expected an object for " + t.Name);
			object instance = Cloner.New(t);
			Fill(instance, v, where);
			return instance;
		}

		static Object Inside(string path, Type t, string where)
		{
			Transform tr = path == "" ? prefabRoot.transform : prefabRoot.transform.Find(path);
			Object o = tr == null ? null : t == typeof(GameObject) ? (Object)tr.gameObject : typeof(Component).IsAssignableFrom(t) ? tr.gameObject.GetComponent(t) : null;
			if (o == null) Debug.LogWarning(where + ": no " + t.Name + " at \"" + path + "\" in the prefab");
			return o;
		}

		// A class by simple (or full) name in every loaded assembly and the *.dll files beside the program.
		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			t = Search(name);
			if (t == null && !besideLoaded) {
				besideLoaded = true;
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll")) {
					try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); }
					catch (Exception) {
						try { Assembly.LoadFrom(dll); } catch (Exception) { }
					}
				}
				t = Search(name);
			}
			if (t != null) types[name] = t;
			return t;
		}

		static Type Search(string name)
		{
			Type best = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a.IsDynamic) continue;
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in all) {
					if (t.FullName == name) return t;
					if (t.Namespace != null && (t.Namespace.StartsWith("System") || t.Namespace.StartsWith("Microsoft"))) continue;
					if (t.Name == name && !t.IsGenericTypeDefinition && (best == null || best.IsNested && !t.IsNested)) best = t;
				}
			}
			return best;
		}
	}
}
