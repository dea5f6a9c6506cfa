// Stand-in for Unity 4.6's Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type t) { return m_GameObject.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>Brings the messages a script has had in line with its activity (see MonoBehaviour).</summary>
		internal virtual void Refresh() { }

		internal void DestroyComponent()
		{
			var mb = this as MonoBehaviour;
			if (mb != null)
			{
				mb.SendDisable();
				if (mb.m_Awoken) Engine.Send(mb, "OnDestroy");
			}
			m_GameObject.m_Components.Remove(this);
			Forget();
		}

		internal void Forget()
		{
			m_Destroyed = true;
			if (this is Behaviour) Engine.behaviours.Remove((Behaviour)this);
			if (this is MonoBehaviour) Engine.Stop((MonoBehaviour)this, true);
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		/// <summary>Disabled scripts get no Start/Update; toggling sends OnEnable/OnDisable on active objects.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Refresh();
			}
		}

		internal bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Waiting for the deferred Awake of a scene build or an Instantiate.</summary>
		[NonSerialized] internal bool m_Pending;
		[NonSerialized] internal bool m_Awoken, m_EnableSent, m_Started;

		/// <summary>Awake on the first activation, then OnEnable/OnDisable as activity changes; coroutines stop when the object goes inactive.</summary>
		internal override void Refresh()
		{
			if (m_Destroyed || m_Pending || m_IsAsset) return;
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				Engine.Send(this, "Awake");
				active = m_GameObject.activeInHierarchy;
			}
			if (active && enabled && !m_EnableSent)
			{
				m_EnableSent = true;
				Engine.Send(this, "OnEnable");
			}
			else if (!(active && enabled)) SendDisable();
			if (!m_GameObject.activeInHierarchy) Engine.Stop(this, false);
		}

		internal void SendDisable()
		{
			if (!m_EnableSent) return;
			m_EnableSent = false;
			Engine.Send(this, "OnDisable");
		}

		/// <summary>Runs the routine at once up to its first yield; the rest runs in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)Engine.Call(m, this));
		}

		/// <summary>Calls the method (any visibility) after time game seconds.</summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Engine.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}
}
