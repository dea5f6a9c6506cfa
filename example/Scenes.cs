using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The scenes the game loads, built as objects (Unity's scene files are not part of the project):
/// the game's components, the references the code reads, the children it looks up by name, blank
/// art. Tests build the same scenes through Register and Host.StartScene.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("mainInterfaceScene", 1, MainInterface);
		Host.RegisterScene("LoadingScreenScene", 2, LoadingScreenScene);
		Host.RegisterScene("GamePlay Tokio", 3, GamePlay);
	}

	/// <summary>Fuel refill price in gold on the fuel popups' buttons.</summary>
	public const int FuelRefillCost = 20;

	static Sprite Art(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0, 0));
		s.name = name;
		return s;
	}

	static Sprite[] Arts(string prefix, int n)
	{
		return Enumerable.Range(1, n).Select(i => Art(prefix + i)).ToArray();
	}

	/// <summary>A label whose texts come from the language file: entry i is keys[i].</summary>
	static LanguageComponent Localised(GameObject root, string path, params string[] keys)
	{
		Label(root, path);
		LanguageComponent lang = Comp<LanguageComponent>(root, path);
		lang.keys = keys;
		return lang;
	}

	static GameObject Popup(GameObject root, string path)
	{
		GameObject go = Obj(path, root);
		go.SetActive(false);
		return go;
	}

	static Button Close(GameObject popup, string name = "Close")
	{
		return Button(popup, name, name, () => popup.SetActive(false));
	}

	/// <summary>Sets a private enum field from its member name.</summary>
	static void SetEnum(object target, string field, string value)
	{
		Type t = Get(target, field).GetType();
		Set(target, field, Enum.Parse(t, value));
	}

	/// <summary>Loading screen scene: the loading menu, started by its opening clip.</summary>
	static void LoadingScreenScene()
	{
		GameObject canvas = Obj("LoadingCanvas");
		canvas.Add<Canvas>();
		LoadingScreen screen = Menu<LoadingScreen>(canvas, "Loading Screen");
		screen.textAnimation = Obj("Loading Screen/Text", canvas).Add<Animation>();
		Label(canvas, "Loading Screen/Text", "LOADING...");
		canvas.Add<LoadingClip>().screen = screen;
	}
}

/// <summary>
/// Stands in for the loading scene's opening clip: on its first frame it shows the loading menu
/// and starts loading the race.
/// </summary>
public class LoadingClip : MonoBehaviour
{
	public LoadingScreen screen;

	void Start()
	{
		if (screen == null) return;
		screen.gameObject.SetActive(true);
		screen.StartLoading();
	}
}

/// <summary>
/// Stands in for the dealer turntable's "Close" and "Open" clips: a trigger set on the object's
/// Animator plays its clip, whose last frame calls garageClosed or garageOpened on ShowRoomPreview.
/// The stand-in Animator has no public way to read a trigger, so its trigger set is read here.
/// </summary>
public class TurntableClip : MonoBehaviour
{
	public float clipLength = 0.5f;

	System.Collections.Generic.HashSet<string> triggers;

	void Update()
	{
		if (triggers == null)
			triggers = (System.Collections.Generic.HashSet<string>)typeof(Animator)
				.GetField("m_Triggers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.GetValue(GetComponent<Animator>());
		foreach (string clip in new[] { "Close", "Open" })
			if (triggers.Remove(clip)) Invoke(clip == "Close" ? "Closed" : "Opened", clipLength);
	}

	void Closed() { Event("garageClosed"); }

	void Opened() { Event("garageOpened"); }

	void Event(string method)
	{
		// A clip plays only while its object is active; a turntable switched off mid-clip sends nothing.
		if (!gameObject.activeInHierarchy) return;
		foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
		{
			System.Reflection.MethodInfo m = script.GetType().GetMethod(method,
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (m != null) m.Invoke(script, null);
		}
	}
}

/// <summary>
/// Stands in for an overlay image that catches the taps meant for what it covers: while this object
/// is active, the covered canvas group takes no input.
/// </summary>
public class TapBlocker : MonoBehaviour
{
	public CanvasGroup covered;

	void OnEnable() { if (covered != null) covered.interactable = false; }

	void OnDisable() { if (covered != null) covered.interactable = true; }
}
