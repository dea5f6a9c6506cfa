// Stand-in for Unity 4.6's GameObject: hierarchy activity, components, Find and tag lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_Active = true;
		/// <summary>Set on roots by DontDestroyOnLoad.</summary>
		[NonSerialized] internal bool m_Keep;
		[NonSerialized] string m_Tag = "Untagged";
		[NonSerialized] int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false, typeof(Transform)) { }

		internal GameObject(string name, bool asset, Type transformType)
		{
			this.name = name;
			m_IsAsset = asset;
			if (!asset) Engine.objects.Add(this);
			Attach((Component)Activator.CreateInstance(transformType, true));
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored as the tag in this stub, unlike Unity, which raises an error when
		/// the tag is not defined in the tag manager.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is stored as the layer here, unlike Unity, which logs an error for a value
		/// outside 0 to 31.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get { return m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>OnEnable/OnDisable (and a first Awake) go to every script whose activity changes.</summary>
		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			RefreshTree();
		}

		internal void RefreshTree()
		{
			if (m_IsAsset) return;
			foreach (var go in SubTree())
				foreach (var c in go.m_Components.ToArray())
					c.Refresh();
		}

		/// <summary>This object and all below it, depth first.</summary>
		internal List<GameObject> SubTree()
		{
			var list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++)
			{
				var children = list[i].m_Transform.m_Children;
				list.InsertRange(i + 1, children.ConvertAll(t => t.m_GameObject));
			}
			return list;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component { return m_Components.OfType<T>().ToArray(); }

		/// <summary>Depth first through active objects only (Unity 4).</summary>
		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				var c = GetComponent(type);
				if (c != null) return c;
			}
			foreach (var child in m_Transform.m_Children)
			{
				var c = child.m_GameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<T>();
			foreach (var go in SubTree())
				if (includeInactive || go.activeInHierarchy)
					foreach (var c in go.m_Components)
						if (c is T) list.Add((T)c);
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds [RequireComponent] types first; a RectTransform replaces the Transform.</summary>
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
					m_Transform.ReplaceWith(new RectTransform());
				return m_Transform;
			}
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			var added = (Component)Activator.CreateInstance(componentType, true);
			Attach(added);
			return added;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			c.m_IsAsset = m_IsAsset;
			m_Components.Add(c);
			if (c is Transform)
			{
				m_Transform = (Transform)c;
				return;
			}
			if (m_IsAsset) return;
			if (c is Behaviour) Engine.behaviours.Add((Behaviour)c);
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			if (Engine.deferDepth > 0)
			{
				mb.m_Pending = true;
				Engine.deferred.Add(mb);
			}
			else mb.Refresh();
		}

		/// <summary>What an animation event does: calls the method on every script of the object that has it.</summary>
		internal void SendMessage(string methodName)
		{
			foreach (var c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					Engine.Send((MonoBehaviour)c, methodName);
		}

		internal GameObject CloneTree(Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(name, false, m_Transform.GetType());
			go.m_Tag = m_Tag;
			go.m_Layer = m_Layer;
			go.m_Active = m_Active;
			map[this] = go;
			map[m_Transform] = go.m_Transform;
			pairs.Add(new KeyValuePair<Component, Component>(m_Transform, go.m_Transform));
			if (parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			foreach (var c in m_Components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
				go.Attach(n);
			}
			foreach (var child in m_Transform.m_Children)
				child.m_GameObject.CloneTree(go.m_Transform, map, pairs);
			return go;
		}

		/// <summary>OnDisable, then OnDestroy, to every script below; then all of it is gone.</summary>
		internal void DestroyTree()
		{
			var tree = SubTree();
			foreach (var go in tree)
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour) ((MonoBehaviour)c).SendDisable();
			foreach (var go in tree)
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Engine.Send((MonoBehaviour)c, "OnDestroy");
			m_Transform.Detach();
			foreach (var go in tree)
			{
				go.m_Destroyed = true;
				Engine.objects.Remove(go);
				foreach (var c in go.m_Components)
					c.Forget();
			}
		}

		/// <summary>
		/// Only whole names are matched in this stub, unlike Unity, which also accepts a
		/// slash-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var go in Engine.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in Engine.objects)
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.m_Tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
