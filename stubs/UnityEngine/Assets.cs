// Stand-in for the engine's asset loading (UnityEngine): Resources reads Resources/<path>.json beside
// the program (a ScriptableObject's fields, or a prefab's root component types and their values) and a
// text asset from Resources/<path>.txt, and JsonUtility fills public and [SerializeField] fields from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object found;
			if (cache.TryGetValue(path, out found) && found) return type.IsInstanceOfType(found) ? found : null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			string textFile = Path.ChangeExtension(file, ".txt");
			// A .txt file is read only when TextAsset is the type asked for, so Load(path) or
			// Load<Object> finds nothing where only the text file exists; Unity's untyped Load
			// returns the text asset at that path.
			if (type == typeof(TextAsset) && File.Exists(textFile)) found = new TextAsset(File.ReadAllText(textFile));
			else if (!File.Exists(file)) return null;
			else found = ReadJson(file, type);
			if (found == null) return null;
			found.name = Path.GetFileName(path);
			cache[path] = found;
			return type.IsInstanceOfType(found) ? found : null;
		}

		static Object ReadJson(string file, Type type)
		{
			Object found;
			string json = File.ReadAllText(file);
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement components;
				if (doc.RootElement.TryGetProperty("components", out components))
				{
					List<Type> types = components.EnumerateArray().Select(e => JsonUtility.FindType(e.GetString())).ToList();
					GameObject prefab = Engine.BuildPrefab(Path.GetFileNameWithoutExtension(file), types);
					// Each root component's serialized values, by its type's name, as the prefab keeps them.
					JsonElement values;
					if (doc.RootElement.TryGetProperty("values", out values))
						foreach (JsonProperty v in values.EnumerateObject()) JsonUtility.FromJsonOverwrite(v.Value.GetRawText(), prefab.GetComponent(JsonUtility.FindType(v.Name)));
					found = prefab;
				}
				else if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					found = ScriptableObject.CreateInstance(type);
					JsonUtility.FromJsonOverwrite(json, found);
				}
				else return null;
			}
			return found;
		}

		internal static void Reset() { cache.Clear(); }
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement, type, null);
		}
		public static void FromJsonOverwrite(string json, object target)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) Read(doc.RootElement, target.GetType(), target);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			throw new TypeLoadException(name);
		}

		static object Read(JsonElement e, Type t, object target)
		{
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0;
			if (t.IsEnum) return Enum.ToObject(t, e.ValueKind == JsonValueKind.String ? long.Parse(e.GetString()) : e.GetInt64());
			if (t.IsPrimitive)
			{
				double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetDouble();
				return t == typeof(char) ? (object)(char)d : Convert.ChangeType(d, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			// Unity's JsonUtility writes such a reference as an instance ID, not as a name.
			if (target == null && typeof(Object).IsAssignableFrom(t))
			{
				// An asset is given by name and comes back as a blank placeholder of that name.
				Object asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
				asset.name = e.GetString();
				return asset;
			}
			if (t.IsArray)
			{
				List<JsonElement> items = e.EnumerateArray().ToList();
				Array a = Array.CreateInstance(t.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(Read(items[i], t.GetElementType(), null), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item, t.GetGenericArguments()[0], null));
				return list;
			}
			object obj = target ?? Engine.New(t);
			foreach (FieldInfo f in Engine.SerializedFields(t))
			{
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(obj, Read(v, f.FieldType, null));
			}
			return obj;
		}
	}
}
