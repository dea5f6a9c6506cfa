// Stand-in for Unity 4.6's Resources (assets as JSON and blank art files), WWW and AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Reads Resources/ beside the program. "path.json" is a ScriptableObject ({"type": ...}) or a
	/// prefab GameObject tree; any other file is blank art of the type asked for. The same path gives
	/// the same asset until Host.Reset; a missing one gives null.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = path.Replace('\\', '/').Trim('/');
			Object asset;
			string json = Path.Combine(Root, path + ".json");
			if (File.Exists(json))
			{
				if (!s_Cache.TryGetValue(path, out asset)) asset = AssetLoader.Load(json, path, s_Cache);
			}
			else
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				string dir = Path.GetDirectoryName(Path.Combine(Root, path));
				if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir).Any(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")))
					return null;
				string key = path + "|" + ArtType(systemTypeInstance).FullName;
				if (!s_Cache.TryGetValue(key, out asset)) s_Cache[key] = asset = Blank(systemTypeInstance, name);
			}
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Every asset of type T in the folder and its subfolders, ordered by path.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories)
				.Where(f => !f.EndsWith(".meta"))
				.Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
				.Distinct().OrderBy(p => p, StringComparer.Ordinal)
				.Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		/// <summary>
		/// Nothing is freed in this stub. It returns a new, empty operation, and cached assets stay
		/// cached until Reset. Unity instead unloads the assets that nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		/// <summary>A blank Texture2D, Sprite, Cubemap, Material... named name; Texture or Object give a Texture2D.</summary>
		internal static Object Blank(Type type, string name)
		{
			type = ArtType(type);
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(AssetBundle)
				|| typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
				return null;
			var asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			asset.m_IsAsset = true;
			return asset;
		}

		/// <summary>
		/// In this stub, loading a non-JSON file as Object or Texture gives a blank Texture2D.
		/// Unity instead returns the asset imported from that file, whatever its type.
		/// </summary>
		static Type ArtType(Type type) { return type == typeof(Object) || type == typeof(Texture) ? typeof(Texture2D) : type; }

		internal static void Reset()
		{
			foreach (var asset in s_Cache.Values)
				if (asset is GameObject) ((GameObject)asset).SubTree().ForEach(Engine.Forget);
				else if (asset != null) asset.m_Destroyed = true;
			s_Cache.Clear();
		}
	}

	/// <summary>Builds ScriptableObjects and prefabs from their JSON.</summary>
	internal static class AssetLoader
	{
		sealed class Context
		{
			internal string path;
			internal GameObject root;
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Object Load(string file, string path, Dictionary<string, Object> cache)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			JsonDocument parsed;
			try
			{
				parsed = JsonDocument.Parse(File.ReadAllText(file), options);
			}
			catch (JsonException e)
			{
				Debug.LogError("Resources '" + path + "': " + e.Message);
				return null;
			}
			using (var doc = parsed)
			{
				var json = doc.RootElement;
				var context = new Context { path = path };
				JsonElement typeName;
				if (json.TryGetProperty("type", out typeName))
				{
					var type = FindType(typeName.GetString());
					if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
					{
						Debug.LogError("Resources '" + path + "': no ScriptableObject class " + typeName);
						return null;
					}
					var asset = (ScriptableObject)Activator.CreateInstance(type, true);
					asset.name = name;
					asset.m_IsAsset = true;
					cache[path] = asset;
					SetMembers(asset, json, context);
					return asset;
				}
				var jobs = new List<KeyValuePair<Component, JsonElement>>();
				context.root = Build(json, null, name, jobs, path);
				cache[path] = context.root;
				foreach (var job in jobs)
					SetMembers(job.Key, job.Value, context);
				return context.root;
			}
		}

		static GameObject Build(JsonElement json, Transform parent, string name, List<KeyValuePair<Component, JsonElement>> jobs, string path)
		{
			JsonElement v;
			var go = new GameObject(json.TryGetProperty("name", out v) ? v.GetString() : name, true, typeof(Transform));
			if (json.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (json.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (json.TryGetProperty("active", out v)) go.m_Active = v.GetBoolean();
			if (parent != null) go.transform.SetParent(parent, false);
			var claimed = new HashSet<Component>();
			if (json.TryGetProperty("components", out v))
				foreach (var cj in v.EnumerateArray())
				{
					string typeName = cj.GetProperty("type").GetString();
					var type = FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Resources '" + path + "': no component class " + typeName);
						continue;
					}
					// A component added already (Transform, or by [RequireComponent]) takes the entry's values.
					var c = go.m_Components.Find(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
					claimed.Add(c);
					jobs.Add(new KeyValuePair<Component, JsonElement>(c, cj));
				}
			if (json.TryGetProperty("children", out v))
				foreach (var child in v.EnumerateArray())
					Build(child, go.transform, "GameObject", jobs, path);
			return go;
		}

		/// <summary>Sets serialized fields by name, else a settable property (engine classes keep state in properties).</summary>
		static void SetMembers(object target, JsonElement json, Context context, bool typed = true)
		{
			var type = target.GetType();
			foreach (var p in json.EnumerateObject())
			{
				if (typed && p.Name == "type") continue;
				try
				{
					var field = Array.Find(Serial.Fields(type), f => f.Name == p.Name);
					var prop = field != null ? null : type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(x => x.Name == p.Name && x.CanWrite && x.GetIndexParameters().Length == 0);
					if (field != null) field.SetValue(target, Convert(p.Value, field.FieldType, context));
					else if (prop != null) prop.SetValue(target, Convert(p.Value, prop.PropertyType, context));
					else Debug.LogWarning("Resources '" + context.path + "': " + type.Name + " has no serialized field '" + p.Name + "'");
				}
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is InvalidCastException || e is OverflowException)
				{
					Debug.LogError("Resources '" + context.path + "': " + type.Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		static object Convert(JsonElement v, Type t, Context context)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, context);
			if (t.IsArray)
			{
				var array = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (var e in v.EnumerateArray()) array.SetValue(Convert(e, t.GetElementType(), context), i++);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var e in v.EnumerateArray()) list.Add(Convert(e, t.GetGenericArguments()[0], context));
				return list;
			}
			if (t == typeof(AnimationCurve)) return Curve(v, context);
			object o = t == typeof(Quaternion) ? Quaternion.identity : Serial.New(t);
			if (t.Name == "Color" || t.Name == "Color32") Set(o, "a", t.Name == "Color" ? (object)1f : (byte)255);
			SetMembers(o, v, context, false);
			return o;
		}

		static void Set(object target, string member, object value)
		{
			var f = target.GetType().GetField(member);
			if (f != null) f.SetValue(target, System.Convert.ChangeType(value, f.FieldType));
			else target.GetType().GetProperty(member).SetValue(target, value);
		}

		/// <summary>{"keys": [[time, value], ...]} through AnimationCurve(params Keyframe[]).</summary>
		static object Curve(JsonElement v, Context context)
		{
			var ctor = typeof(AnimationCurve).GetConstructors().First(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsArray);
			var keyType = ctor.GetParameters()[0].ParameterType.GetElementType();
			var keys = v.GetProperty("keys");
			var array = Array.CreateInstance(keyType, keys.GetArrayLength());
			int i = 0;
			foreach (var k in keys.EnumerateArray())
				array.SetValue(Activator.CreateInstance(keyType, (float)k[0].GetDouble(), (float)k[1].GetDouble()), i++);
			return ctor.Invoke(new object[] { array });
		}

		/// <summary>"@" or "@child/path" is an object of the prefab being loaded; anything else a Resources path.</summary>
		static object Reference(string path, Type t, Context context)
		{
			if (path == null || !path.StartsWith("@")) return path == null ? null : Resources.Load(path, t);
			var found = context.root == null ? null : path.Length == 1 ? context.root.transform : context.root.transform.Find(path.Substring(1).TrimStart('/'));
			if (found == null)
			{
				Debug.LogWarning("Resources '" + context.path + "': no object at " + path);
				return null;
			}
			if (t == typeof(GameObject)) return found.gameObject;
			return typeof(Component).IsAssignableFrom(t) ? found.gameObject.GetComponent(t) : null;
		}

		/// <summary>A UnityEngine.Object class by simple or full name, the game's first, then the engine's.</summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			try { Assembly.Load("Game"); } catch (IOException) { }
			var candidates = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !a.GetName().Name.StartsWith("System") && !a.GetName().Name.StartsWith("Microsoft"))
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.Where(x => (x.Name == name || x.FullName == name) && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract);
			found = candidates.OrderBy(x => x.FullName == name ? 0 : x.Namespace == null ? 1 : x.Namespace == "UnityEngine" ? 2 : 3).FirstOrDefault();
			return s_Types[name] = found;
		}
	}

	/// <summary>A bundle file: {"assets": ["name", ...]}; Load gives a blank asset of the asked type for a listed name.</summary>
	public sealed class AssetBundle : Object
	{
		[NonSerialized] internal HashSet<string> m_Names;
		[NonSerialized] readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		[NonSerialized] bool m_Unloaded;

		internal AssetBundle() { }

		public Object Load(string name, Type type)
		{
			if (m_Unloaded || name == null || !m_Names.Contains(name)) return null;
			string key = name + "|" + type.FullName;
			Object asset;
			if (!m_Loaded.TryGetValue(key, out asset)) m_Loaded[key] = asset = Resources.Blank(type, name);
			return asset;
		}

		/// <summary>The bundle can load no more; with true, what it gave is destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Unloaded = true;
			if (unloadAllLoadedObjects)
				foreach (var asset in m_Loaded.Values)
					if (asset != null) asset.m_Destroyed = true;
		}
	}

	/// <summary>Reads local files only (a path or file:// url), at once: isDone is always true.</summary>
	public class WWW : IDisposable
	{
		string m_Error;
		AssetBundle m_Bundle;

		WWW() { }

		/// <summary>
		/// The version argument is ignored and nothing is cached here. Unity keeps downloaded
		/// bundles in a cache keyed by url and version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var www = new WWW();
			string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
			try
			{
				using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
					bundle.m_Names = new HashSet<string>(doc.RootElement.GetProperty("assets").EnumerateArray().Select(a => a.GetString()));
					www.m_Bundle = bundle;
				}
			}
			catch (Exception e)
			{
				www.m_Error = "Cannot load AssetBundle from '" + url + "': " + e.Message;
			}
			return www;
		}

		public string error { get { return m_Error; } }
		public bool isDone { get { return true; } }
		public AssetBundle assetBundle { get { return m_Bundle; } }

		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
