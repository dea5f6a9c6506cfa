// Stands in for Fabric's (Tazman-Audio) EventManager: posted audio events are recorded, nothing is played.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public class EventManager : MonoBehaviour
	{
		private const int KeptEvents = 50;

		private static EventManager _instance;

		/// <summary>Names of the last events posted, oldest first.</summary>
		public List<string> postedEvents = new List<string>();

		/// <summary>The scene's event manager, else one made on demand and kept across scene loads.</summary>
		public static EventManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<EventManager>();
				}
				if (_instance == null)
				{
					GameObject holder = new GameObject("EventManager");
					DontDestroyOnLoad(holder);
					_instance = holder.AddComponent<EventManager>();
				}
				return _instance;
			}
		}

		public bool PostEvent(string eventName)
		{
			postedEvents.Add(eventName);
			if (postedEvents.Count > KeptEvents)
			{
				postedEvents.RemoveAt(0);
			}
			return true;
		}

		public bool PostEvent(string eventName, EventAction eventAction)
		{
			return PostEvent(eventName);
		}
	}
}
