// Stands in for the publisher SDK's WelbeVel.Common.Singleton<T>: one live component of type T.
using UnityEngine;

namespace WelbeVel.Common
{
	public static class Singleton<T> where T : MonoBehaviour
	{
		/// <summary>The active T, else a new object holding one, kept across scene loads.</summary>
		public static T Instance
		{
			get
			{
				T found = Object.FindObjectOfType<T>();
				if (found != null)
				{
					return found;
				}
				GameObject holder = new GameObject(typeof(T).Name);
				Object.DontDestroyOnLoad(holder);
				return holder.AddComponent<T>();
			}
		}
	}
}
