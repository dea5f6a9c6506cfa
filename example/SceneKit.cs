using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders use in place of Unity's editor: objects by path, components,
/// serialized values set by name, and "autowire", which fills unset serialized references with
/// child objects named after the field.
/// </summary>
public static class SceneKit
{
	const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// The object at "a/b/c" below root, missing parts created. With no root, a one-part path is a new
	/// scene root, and the first part of a longer path names an existing root when there is one.
	/// </summary>
	public static GameObject Obj(string path, GameObject root = null, bool ui = true)
	{
		GameObject cur = root;
		string[] parts = path.Split('/');
		if (cur == null && parts.Length > 1)
			cur = Host.AllObjects.LastOrDefault(o => o != null && o.name == parts[0] && o.transform.parent == null);
		foreach (string part in cur != null && root == null ? parts.Skip(1) : parts)
		{
			GameObject next = cur == null ? null : ChildNamed(cur, part);
			if (next == null)
			{
				next = new GameObject(part);
				if (ui) Ui(next);
				if (cur != null) next.transform.SetParent(cur.transform, false);
			}
			cur = next;
		}
		return cur;
	}

	/// <summary>Direct child by name, inactive ones included.</summary>
	public static GameObject ChildNamed(GameObject parent, string name) { return Find(parent, name); }

	/// <summary>The object at a path below root, or null; inactive objects included (Transform.Find).</summary>
	public static GameObject Find(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		return t == null ? null : t.gameObject;
	}

	/// <summary>Gives the object a RectTransform, as every object under a canvas has.</summary>
	public static GameObject Ui(GameObject go)
	{
		if (go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
		return go;
	}

	public static T Add<T>(this GameObject go) where T : Component { return (T)Add(go, typeof(T)); }

	/// <summary>The object's component of that type, added when missing.</summary>
	public static Component Add(GameObject go, Type type)
	{
		Component c = go.GetComponent(type);
		return c != null ? c : go.AddComponent(type);
	}

	public static T Comp<T>(GameObject root, string path) where T : Component { return Obj(path, root).Add<T>(); }

	/// <summary>A menu panel: Animator, CanvasGroup and RectTransform, as Menu expects.</summary>
	public static T Menu<T>(GameObject root, string path) where T : Component
	{
		GameObject go = Obj(path, root);
		go.Add<Animator>();
		go.Add<CanvasGroup>();
		return go.Add<T>();
	}

	/// <summary>A menu that code shows with SetActive alone: without an Animator, Menu leaves its canvas group as it is.</summary>
	public static T PopupMenu<T>(GameObject root, string path) where T : Component
	{
		GameObject go = Obj(path, root);
		go.Add<CanvasGroup>();
		return go.Add<T>();
	}

	public static Text Label(GameObject root, string path, string text = "")
	{
		Text t = Comp<Text>(root, path);
		t.text = text;
		return t;
	}

	/// <summary>A button with a child "Text" caption; onClick gets the given action.</summary>
	public static Button Button(GameObject root, string path, string caption, UnityEngine.Events.UnityAction onClick = null)
	{
		Button b = Comp<Button>(root, path);
		Label(b.gameObject, "Text", caption ?? "");
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Toggle Toggle(GameObject root, string path, bool on, UnityEngine.Events.UnityAction<bool> changed = null)
	{
		Toggle t = Comp<Toggle>(root, path);
		t.isOn = on;
		if (changed != null) t.onValueChanged.AddListener(changed);
		return t;
	}

	/// <summary>
	/// A template object kept below an inactive holder, the way a prefab sits outside the scene:
	/// Instantiate copies it, and the copy comes alive where the game puts it.
	/// </summary>
	public static GameObject Template(string name)
	{
		GameObject holder = Host.AllObjects.FirstOrDefault(o => o.name == "Prefabs" && o.transform.parent == null);
		if (holder == null) { holder = new GameObject("Prefabs"); holder.SetActive(false); }
		return Obj(name, holder);
	}

	/// <summary>Binds a button (or toggle) event to a method by name, like a listener set in the editor; it survives Instantiate.</summary>
	public static EventCall Bind(Component ui, Component target, string method, string argument = null)
	{
		EventCall call = ui.gameObject.AddComponent<EventCall>();
		call.target = target;
		call.method = method;
		call.argument = argument;
		return call;
	}

	public static void Set(object target, string member, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(member, Inst | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
			PropertyInfo p = t.GetProperty(member, Inst | BindingFlags.DeclaredOnly);
			if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
		}
		throw new MissingMemberException(target.GetType().Name, member);
	}

	public static object Get(object target, string member)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(member, Inst | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
			PropertyInfo p = t.GetProperty(member, Inst | BindingFlags.DeclaredOnly);
			if (p != null && p.CanRead) return p.GetValue(target);
		}
		throw new MissingMemberException(target.GetType().Name, member);
	}

	/// <summary>Serialized fields as Unity sees them: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
	public static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
					&& !f.IsDefined(typeof(HideInInspector), true) && !f.Name.Contains("<"))
					yield return f;
	}

	static bool IsSceneRef(Type t)
	{
		return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
			&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour));
	}

	static Type ElementType(Type t)
	{
		if (t.IsArray) return t.GetElementType();
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
		return null;
	}

	/// <summary>
	/// Fills the component's unset serialized references to scene objects (GameObject, Transform, a
	/// component) with a child named after the field carrying that component; a Menu child also gets
	/// Animator, CanvasGroup and RectTransform, a Button a child Text. Null strings become "" and null
	/// arrays and lists of scene references empty, as Unity's serializer leaves them; the arrays and lists named in
	/// nonEmpty get one element. New children are autowired in turn, depth levels down.
	/// </summary>
	public static void Autowire(Component c, int depth = 2, params string[] nonEmpty)
	{
		foreach (FieldInfo f in SerializedFields(c.GetType()))
		{
			object value = f.GetValue(c);
			Type ft = f.FieldType;
			Type et = ElementType(ft);
			if (ft == typeof(string))
			{
				if (value == null) f.SetValue(c, "");
			}
			else if (IsSceneRef(ft))
			{
				if (value as UnityEngine.Object == null) f.SetValue(c, Make(c.gameObject, f.Name, ft, depth));
			}
			else if (et != null)
			{
				IList list = value as IList;
				bool fill = nonEmpty.Contains(f.Name);
				if (!IsSceneRef(et) || (list != null && (list.Count > 0 || !fill))) continue;
				if (ft.IsArray)
				{
					Array a = Array.CreateInstance(et, fill ? 1 : 0);
					if (fill) a.SetValue(Make(c.gameObject, f.Name, et, depth), 0);
					f.SetValue(c, a);
				}
				else
				{
					IList l = list ?? (IList)Activator.CreateInstance(ft);
					if (fill) l.Add(Make(c.gameObject, f.Name, et, depth));
					f.SetValue(c, l);
				}
			}
		}
	}

	/// <summary>Components whose unset references are meant to stay unset (plug-ins with optional parts); set by the scene builders.</summary>
	public static Func<Component, bool> Leave = c => false;

	/// <summary>When set (environment AUTOWIRE_LOG), each reference autowire fills is printed.</summary>
	public static bool LogAutowire = Environment.GetEnvironmentVariable("AUTOWIRE_LOG") != null;

	static UnityEngine.Object Make(GameObject parent, string name, Type type, int depth)
	{
		GameObject go = Obj(name, parent);
		if (LogAutowire) Console.WriteLine("autowire: " + PathOf(go) + " (" + type.Name + ")");
		if (type == typeof(GameObject)) return go;
		if (type == typeof(Transform)) return go.transform;
		if (typeof(Menu).IsAssignableFrom(type)) { go.Add<Animator>(); go.Add<CanvasGroup>(); }
		Component comp = Add(go, type);
		if (comp is Button) Label(go, "Text");
		if (depth > 1 && comp is MonoBehaviour && !Leave(comp)) Autowire(comp, depth - 1);
		return comp;
	}

	/// <summary>"Canvas/Menu/Label": the object's names from the scene root down.</summary>
	public static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}

/// <summary>
/// A listener set in the editor: on Awake it adds a call of target.method(argument) to the Button's
/// onClick or the Toggle's onValueChanged of its object. Being serialized fields, it is copied by
/// Instantiate with references inside the copy pointing at the copy.
/// </summary>
public class EventCall : MonoBehaviour
{
	public Component target;
	public string method = "";
	public string argument;

	void Awake()
	{
		Button b = GetComponent<Button>();
		if (b != null) b.onClick.AddListener(Invoke);
		Toggle t = GetComponent<Toggle>();
		if (t != null && b == null) t.onValueChanged.AddListener(on => Invoke());
	}

	public void Invoke()
	{
		if (target == null) return;
		Commands.Invoke(target, method, argument == null ? new string[0] : new[] { argument }, gameObject);
	}
}
