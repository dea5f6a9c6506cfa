using UnityEngine;

/// <summary>
/// Generic MonoBehaviour singleton. Instance returns the active T of the scene, or else creates a
/// GameObject named after T with T added. The instance is kept across scene loads, and after it is
/// destroyed the next Instance call finds or creates a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so it is looked up again.
			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));
				if (_instance == null)
				{
					// The object starts inactive so _instance is already set when T's Awake runs on
					// activation; an Awake that reads Instance then gets this same object.
					GameObject singleton = new GameObject(typeof(T).Name);
					singleton.SetActive(false);
					_instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
					singleton.SetActive(true);
				}
				else
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}
}
