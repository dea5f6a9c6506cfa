// Stands in for Unity's API: UnityEventBase, UnityEvent and UnityEvent<T0> (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// Listener list of an event. Invoke calls the listeners present when it starts, in the order they
	/// were added, synchronously; adding or removing during Invoke takes effect from the next Invoke.
	/// Listeners are not serialized, so an Instantiate'd copy starts without them (as in Unity).
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] List<Delegate> m_Calls;

		List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

		protected void AddCall(Delegate call) { if (call != null) Calls.Add(call); }

		protected void RemoveCall(Delegate call) { if (call != null && m_Calls != null) m_Calls.RemoveAll(d => d.Equals(call)); }

		/// <summary>A copy of the listeners, safe to run while the list changes.</summary>
		protected Delegate[] Snapshot() { return m_Calls == null ? new Delegate[0] : m_Calls.ToArray(); }

		/// <summary>Removes every listener added with AddListener.</summary>
		public void RemoveAllListeners() { if (m_Calls != null) m_Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (Delegate d in Snapshot()) ((UnityAction)d)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
		}
	}
}
