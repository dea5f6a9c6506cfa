// Stand-in for Unity 4.6's UnityEngine.Object and ScriptableObject: fake null, deferred Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;
		/// <summary>Assets (Resources, bundles, prefabs): not in the scene, get no messages, can't be destroyed.</summary>
		[NonSerialized] internal bool m_IsAsset;

		public string name
		{
			get { var c = this as Component; return c != null ? c.gameObject.name : m_Name; }
			set { var c = this as Component; if (c != null) c.gameObject.name = value; else m_Name = value; }
		}

		static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null) return !Alive(y);
			if ((object)y == null) return !Alive(x);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys at the end of the frame in which t game seconds have passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			if (obj.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Alive(obj)) return;
			if (obj is GameObject) ((GameObject)obj).DestroyTree();
			else if (obj is Component) ((Component)obj).DestroyComponent();
			else obj.m_Destroyed = true;
		}

		/// <summary>Keeps the object's whole root hierarchy through Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go) go.transform.root.gameObject.m_Keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		/// <summary>
		/// GameObjects (or a component's object) are copied with children and components, references into
		/// the copied hierarchy pointing at the copy; Awake/OnEnable follow once all is copied. Other
		/// objects (ScriptableObjects) get a fresh instance with the serialized fields copied.
		/// </summary>
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
			{
				var copy = (Object)Serial.New(original.GetType());
				map[original] = copy;
				Serial.CopyFields(original, copy, map);
				copy.m_Name = original.name + "(Clone)";
				return copy;
			}
			Engine.deferDepth++;
			try
			{
				var pairs = new List<KeyValuePair<Component, Component>>();
				var clone = go.CloneTree(null, map, pairs);
				foreach (var p in pairs)
					Serial.CopyFields(p.Key, p.Value, map);
				clone.name = go.name + "(Clone)";
				clone.transform.localPosition = place ? position : go.transform.position;
				clone.transform.localRotation = place ? rotation : go.transform.rotation;
			}
			finally
			{
				Engine.deferDepth--;
			}
			Engine.Flush();
			return (Object)map[original];
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}

	public class ScriptableObject : Object
	{
	}

	/// <summary>What Unity serializes: the fields data sets and Instantiate copies.</summary>
	internal static class Serial
	{
		static readonly Assembly Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

		/// <summary>
		/// Engine classes: every instance field not [NonSerialized]. Script classes: public or
		/// [SerializeField] fields, not [NonSerialized] or readonly, of a type Unity serializes.
		/// </summary>
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (s_Fields.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t.Assembly == Engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType)))
						list.Add(f);
				}
			return s_Fields[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.Assembly == Engine || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
		}

		/// <summary>A fresh instance, through the parameterless constructor when there is one.</summary>
		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map));
		}

		/// <summary>Deep copy: UnityEngine.Objects are shared unless mapped to a copy; lists, arrays and serializable classes are copied.</summary>
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (Plain(t) || v is Delegate) return v;
			object done;
			if (v is Object) return map.TryGetValue(v, out done) ? done : v;
			if (t.IsValueType)
			{
				CopyFields(v, v, map); // v is a boxed copy already
				return v;
			}
			if (map.TryGetValue(v, out done)) return done;
			if (t.IsArray)
			{
				var a = (Array)v;
				if (Plain(t.GetElementType())) return map[v] = a.Clone();
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(Copy(e, map));
				return nl;
			}
			if (!Serializable(t)) return v;
			var n = New(t);
			map[v] = n;
			CopyFields(v, n, map);
			return n;
		}

		/// <summary>Primitives, enums, strings and structs made only of them.</summary>
		static bool Plain(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (!t.IsValueType) return false;
			bool plain;
			if (s_Plain.TryGetValue(t, out plain)) return plain;
			s_Plain[t] = true;
			plain = true;
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				plain &= Plain(f.FieldType);
			return s_Plain[t] = plain;
		}
	}
}
