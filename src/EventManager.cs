using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Game-wide message bus by event name (tutorial steps listen to "Tut_01" and "RemovePanel").
/// Not to be confused with Fabric.EventManager, the audio plug-in.
/// </summary>
public static class EventManager
{
	static readonly Dictionary<string, List<UnityAction>> events = new Dictionary<string, List<UnityAction>>();

	public static void StartListening(string eventName, UnityAction listener)
	{
		List<UnityAction> listeners;
		if (!events.TryGetValue(eventName, out listeners))
		{
			listeners = new List<UnityAction>();
			events.Add(eventName, listeners);
		}
		if (!listeners.Contains(listener))
			listeners.Add(listener);
	}

	public static void StopListening(string eventName, UnityAction listener)
	{
		List<UnityAction> listeners;
		if (events.TryGetValue(eventName, out listeners))
			listeners.Remove(listener);
	}

	/// <summary>
	/// Calls every listener of the event in the order they started listening. Listeners whose
	/// component was destroyed are dropped instead of called.
	/// </summary>
	public static void TriggerEvent(string eventName)
	{
		List<UnityAction> listeners;
		if (!events.TryGetValue(eventName, out listeners))
			return;
		listeners.RemoveAll(l => l.Target is UnityEngine.Object && (UnityEngine.Object)l.Target == null);
		foreach (UnityAction listener in listeners.ToArray())
			listener();
	}
}
