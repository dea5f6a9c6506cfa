using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. It registers the scenes, starts one, and reads the
/// player's commands from the arguments or, when there are none, from standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "mainInterfaceScene";
		List<string> commands = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i].StartsWith("--scene=")) scene = args[i].Substring(8);
			else commands.Add(args[i]);
		}

		Scenes.Register();
		Host.StartScene(scene);
		// The player's first frame: Start runs before the first command.
		Commands.Frame();

		foreach (string line in commands.Count > 0 ? commands : ReadInput())
			if (!Commands.Run(line)) return 0;

		Commands.Frame();
		return 0;
	}

	static IEnumerable<string> ReadInput()
	{
		string line;
		while ((line = Console.ReadLine()) != null) yield return line;
	}
}

/// <summary>
/// The player's commands: click, call, wait, show, quit (see design.md, "The start"), and for
/// checks set, pause and resume.
/// Objects are named by name, tag or a path ("Tier 1/Go Race": an object Go Race below one named
/// Tier 1).
/// </summary>
public static class Commands
{
	static TextWriter Out { get { return Console.Out; } }

	/// <summary>Runs one command line; false after quit.</summary>
	public static bool Run(string line)
	{
		line = (line ?? "").Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		List<string> words = Split(line);
		string verb = words[0].ToLowerInvariant();
		List<string> rest = words.Skip(1).ToList();
		try
		{
			switch (verb)
			{
				case "quit":
					Host.Quit();
					Out.WriteLine("quit");
					return false;
				case "wait":
					float seconds = rest.Count == 0 ? 1f : float.Parse(rest[0], CultureInfo.InvariantCulture);
					Host.Advance(seconds, true);
					break;
				case "show":
					Out.Write(Show(rest.Count == 0 ? null : Resolve(string.Join(" ", rest), null)));
					break;
				case "click":
					Click(string.Join(" ", rest));
					Frame();
					break;
				case "call":
					Call(rest);
					Frame();
					break;
				case "set":
					SetMember(rest);
					break;
				case "pause":
					Host.Pause(true);
					break;
				case "resume":
					Host.Pause(false);
					break;
				default:
					throw new ArgumentException("unknown command (click, call, wait, show, set, pause, resume, quit)");
			}
		}
		catch (Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Out.WriteLine("error: " + line + ": " + e.GetType().Name + ": " + e.Message);
		}
		return true;
	}

	/// <summary>Runs one frame; an exception in a game script is printed, as Unity logs it and goes on.</summary>
	public static void Frame()
	{
		try { Host.RunFrames(1); }
		catch (Exception e) { Out.WriteLine("error in frame: " + e.GetType().Name + ": " + e.Message); }
	}

	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder cur = null;
		bool quoted = false;
		foreach (char ch in line)
		{
			if (ch == '"') { quoted = !quoted; if (cur == null) cur = new StringBuilder(); continue; }
			if (char.IsWhiteSpace(ch) && !quoted)
			{
				if (cur != null) { words.Add(cur.ToString()); cur = null; }
				continue;
			}
			(cur = cur ?? new StringBuilder()).Append(ch);
		}
		if (cur != null) words.Add(cur.ToString());
		return words;
	}

	/// <summary>
	/// Active objects matching name, tag or path, in creation order; those below near come
	/// first. Inactive objects are used only when allowInactive and no active one matches.
	/// </summary>
	public static List<GameObject> Matches(string spec, GameObject near = null, bool allowInactive = false)
	{
		List<GameObject> all = Host.AllObjects.Where(o => o != null && Named(o, spec)).ToList();
		List<GameObject> found = all.Where(o => o.activeInHierarchy).ToList();
		if (found.Count == 0 && allowInactive) found = all;
		if (near != null)
			found = found.OrderBy(o => Below(o, near) ? 0 : 1).ToList();
		return found;
	}

	static bool Named(GameObject o, string spec)
	{
		if (o.name == spec) return true;
		if (spec.Contains("/")) return PathMatches(o, spec.Split('/'));
		try { return o.tag == spec; } catch { return false; }
	}

	/// <summary>"A/B/C": the object is named C and has ancestors named B and, above it, A (not necessarily its parents).</summary>
	static bool PathMatches(GameObject o, string[] parts)
	{
		if (o.name != parts[parts.Length - 1]) return false;
		int i = parts.Length - 2;
		for (Transform t = o.transform.parent; t != null && i >= 0; t = t.parent)
			if (t.name == parts[i]) i--;
		return i < 0;
	}

	static bool Below(GameObject o, GameObject root)
	{
		for (Transform t = o.transform; t != null; t = t.parent)
			if (t == root.transform) return true;
		return false;
	}

	static GameObject Resolve(string spec, Func<GameObject, bool> usable, bool allowInactive = false)
	{
		List<GameObject> found = Matches(spec, null, allowInactive);
		if (usable != null && found.Any(usable)) found = found.Where(usable).ToList();
		if (found.Count == 0)
		{
			bool inactive = Host.AllObjects.Any(o => o != null && Named(o, spec));
			throw new ArgumentException("no active object \"" + spec + "\"" + (inactive ? " (it exists but is not active)" : ""));
		}
		if (found.Count > 1)
			Out.WriteLine("note: " + found.Count + " objects match \"" + spec + "\"; using " + SceneKit.PathOf(found[0]));
		return found[0];
	}

	/// <summary>
	/// The player taps a button (its onClick listeners run) or a toggle (it switches). The object is
	/// named as anywhere, or by the text of a label on the button ("click GO RACE").
	/// </summary>
	public static void Click(string spec)
	{
		Func<GameObject, bool> control = o => o.GetComponent<Button>() != null || o.GetComponent<Toggle>() != null;
		GameObject go;
		if (Matches(spec).Count > 0) go = Resolve(spec, control);
		else
		{
			// "Tier 1/GO RACE": a label reading GO RACE below Tier 1.
			string[] parts = spec.Split('/');
			string caption = parts[parts.Length - 1];
			go = Host.AllObjects.Where(o => o != null && o.activeInHierarchy && o.GetComponent<Text>() != null
					&& string.Equals(o.GetComponent<Text>().text, caption, StringComparison.OrdinalIgnoreCase)
					&& PathMatches(o, parts.Take(parts.Length - 1).Concat(new[] { o.name }).ToArray()))
				.Select(o => Above(o, control)).FirstOrDefault(o => o != null);
			if (go == null) throw new ArgumentException("no active object or button label \"" + spec + "\"");
		}
		Button button = go.GetComponent<Button>();
		Toggle toggle = go.GetComponent<Toggle>();
		if (button == null && toggle == null)
		{
			button = go.GetComponentsInChildren<Button>().FirstOrDefault();
			if (button == null) throw new ArgumentException(SceneKit.PathOf(go) + " has no Button or Toggle");
		}
		Selectable s = button != null ? (Selectable)button : toggle;
		string why = Blocked(s);
		if (why != null)
		{
			Out.WriteLine(SceneKit.PathOf(s.gameObject) + " is not interactable (" + why + "); nothing happens");
			return;
		}
		Out.WriteLine("click " + SceneKit.PathOf(s.gameObject));
		if (button != null) button.onClick.Invoke();
		else toggle.isOn = !toggle.isOn;
	}

	static GameObject Above(GameObject o, Func<GameObject, bool> test)
	{
		for (Transform t = o.transform; t != null; t = t.parent)
			if (test(t.gameObject)) return t.gameObject;
		return null;
	}

	static Selectable Control(GameObject o)
	{
		return o.GetComponent<Button>() != null ? (Selectable)o.GetComponent<Button>() : o.GetComponent<Toggle>();
	}

	/// <summary>The texts of a control's own labels (its direct children), as " \"A\" \"B\"".</summary>
	static string Caption(GameObject o)
	{
		string caption = "";
		foreach (Transform t in o.transform)
		{
			Text text = t.GetComponent<Text>();
			if (text != null && t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text)) caption += " \"" + text.text + "\"";
		}
		return caption;
	}

	/// <summary>Why a tap would not reach the control, or null: disabled, not interactable, or under a non-interactable canvas group (a menu still opening, or covered by a popup).</summary>
	static string Blocked(Selectable s)
	{
		if (!s.gameObject.activeInHierarchy) return "not active";
		if (!s.enabled) return "component disabled";
		if (!s.interactable) return "interactable is off";
		if (!s.IsInteractable()) return "its menu is not open or is covered";
		return null;
	}

	/// <summary>call &lt;object&gt; &lt;method&gt; [argument]: an object name may have spaces; the first split that names an object with that method wins.</summary>
	static void Call(List<string> words)
	{
		if (words.Count < 2) throw new ArgumentException("usage: call <object> <method> [argument]");
		for (int k = 1; k < words.Count; k++)
		{
			string spec = string.Join(" ", words.Take(k));
			string method = words[k];
			string[] args = words.Skip(k + 1).ToArray();
			GameObject go = Matches(spec).FirstOrDefault(o => o.GetComponents<Component>().Any(c => HasMethod(c, method)));
			if (go == null) continue;
			Component target = go.GetComponents<Component>().First(c => HasMethod(c, method));
			object result = Invoke(target, method, args, go);
			Out.WriteLine("call " + SceneKit.PathOf(go) + " " + target.GetType().Name + "." + method
				+ (result != null ? " -> " + result : ""));
			return;
		}
		throw new ArgumentException("no active object with a public method in \"" + string.Join(" ", words) + "\"");
	}

	/// <summary>set &lt;object&gt; &lt;field or property[.member...]&gt; &lt;value&gt;: what an inspector edit or a debug menu does.</summary>
	static void SetMember(List<string> words)
	{
		for (int k = 1; k + 1 < words.Count; k++)
		{
			string spec = string.Join(" ", words.Take(k));
			string member = words[k];
			foreach (GameObject go in Matches(spec, null, true))
				foreach (Component c in go.GetComponents<Component>())
				{
					// "a.b.c": the members a and b lead to the object whose c is set.
					string[] chain = member.Split('.');
					object owner = c;
					for (int i = 0; i < chain.Length - 1 && owner != null; i++)
						owner = MemberType(owner, chain[i]) == null ? null : SceneKit.Get(owner, chain[i]);
					Type type = owner == null ? null : MemberType(owner, chain[chain.Length - 1]);
					if (type == null) continue;
					object value = Parse(string.Join(" ", words.Skip(k + 1)), type, go);
					SceneKit.Set(owner, chain[chain.Length - 1], value);
					Out.WriteLine("set " + SceneKit.PathOf(go) + " " + c.GetType().Name + "." + member + " = " + value);
					return;
				}
		}
		throw new ArgumentException("usage: set <object> <field> <value>; no such object and member");
	}

	static Type MemberType(object o, string member)
	{
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(member, all | BindingFlags.DeclaredOnly);
			if (f != null) return f.FieldType;
			PropertyInfo p = t.GetProperty(member, all | BindingFlags.DeclaredOnly);
			if (p != null) return p.PropertyType;
		}
		return null;
	}

	static bool HasMethod(Component c, string method)
	{
		return c != null && c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Any(m => m.Name == method);
	}

	/// <summary>
	/// Runs target.method with the words parsed to its parameter types; words may be given as one
	/// argument with spaces or one a parameter. "@self" stands for context.
	/// </summary>
	public static object Invoke(Component target, string method, string[] words, GameObject context)
	{
		List<string[]> shapes = new List<string[]> { words };
		if (words.Length > 1) shapes.Insert(0, new[] { string.Join(" ", words) });
		IEnumerable<MethodInfo> methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m.Name == method)
			.OrderBy(m => m.GetParameters().Any(p => p.ParameterType == typeof(string)) ? 1 : 0);
		string failure = "no overload of " + method + " takes " + words.Length + " argument(s)";
		foreach (string[] given in shapes)
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (given.Length > ps.Length || ps.Skip(given.Length).Any(p => !p.IsOptional)) continue;
				object[] values = new object[ps.Length];
				try
				{
					for (int i = 0; i < ps.Length; i++)
						values[i] = i < given.Length ? Parse(given[i], ps[i].ParameterType, context) : ps[i].DefaultValue;
				}
				catch (Exception e) { failure = e.Message; continue; }
				return m.Invoke(target, values);
			}
		throw new ArgumentException(failure);
	}

	static object Parse(string word, Type type, GameObject context)
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		if (type == typeof(string)) return word;
		if (type == typeof(int)) return int.Parse(word, inv);
		if (type == typeof(float)) return float.Parse(word, inv);
		if (type == typeof(double)) return double.Parse(word, inv);
		if (type == typeof(bool))
		{
			string w = word.ToLowerInvariant();
			if (w == "true" || w == "1" || w == "on" || w == "yes") return true;
			if (w == "false" || w == "0" || w == "off" || w == "no") return false;
			throw new FormatException("\"" + word + "\" is not a bool");
		}
		if (type.IsEnum) return Enum.Parse(type, word, true);
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = word == "@self" ? context
				: Matches(word, context, true).FirstOrDefault(o => type == typeof(GameObject) || o.GetComponent(type) != null);
			if (go == null) throw new ArgumentException("no object \"" + word + "\" with a " + type.Name);
			return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
		}
		throw new ArgumentException("cannot pass \"" + word + "\" as " + type.Name);
	}

	/// <summary>
	/// What is on screen: the open menus, then every active label (with its path), toggle, slider
	/// and button, below root when given.
	/// </summary>
	public static string Show(GameObject root = null)
	{
		StringBuilder sb = new StringBuilder();
		List<GameObject> live = Host.AllObjects.Where(o => o != null && o.activeInHierarchy && (root == null || Below(o, root))).ToList();
		List<string> menus = new List<string>();
		foreach (GameObject o in live)
			foreach (Menu m in o.GetComponents<Menu>())
				menus.Add(o.name + " (" + m.GetType().Name + (m.animator == null || m.IsOpen ? "" : ", not open") + ")");
		sb.AppendLine("menus: " + (menus.Count == 0 ? "none" : string.Join(", ", menus)));
		foreach (GameObject o in live)
		{
			string path = SceneKit.PathOf(o);
			foreach (Component c in o.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled && !(c is Button)) continue;
				if (c is Text)
				{
					if (o.transform.parent != null && Control(o.transform.parent.gameObject) != null) continue;
					string text = ((Text)c).text;
					if (!string.IsNullOrEmpty(text)) sb.AppendLine("  " + path + ": \"" + text.Replace("\n", "\\n") + "\"");
				}
				else if (c is Toggle)
					sb.AppendLine("  " + path + " [toggle " + (((Toggle)c).isOn ? "on" : "off") + (Blocked((Toggle)c) == null ? "" : ", " + Blocked((Toggle)c)) + "]" + Caption(o));
				else if (c is Slider)
				{
					Slider s = (Slider)c;
					sb.AppendLine("  " + path + " [slider " + s.value.ToString(CultureInfo.InvariantCulture) + " of " + s.minValue.ToString(CultureInfo.InvariantCulture) + ".." + s.maxValue.ToString(CultureInfo.InvariantCulture) + "]");
				}
				else if (c is Renderer && o.transform.parent != null && o.transform.parent.name == "Mesh")
				{
					// A car body on screen: its paint and decal.
					Material m = ((Renderer)c).sharedMaterials.FirstOrDefault(x => x != null);
					Texture decal = m == null || !m.HasProperty("_DecalTex") ? null : m.GetTexture("_DecalTex");
					if (m != null) sb.AppendLine("  " + path + " [car paint " + m.color + ", decal " + (decal == null ? "none" : decal.name) + "]");
				}
				else if (c is Button)
				{
					string why = Blocked((Button)c);
					sb.AppendLine("  " + path + " [button" + (why == null ? "" : ", " + why) + "]" + Caption(o));
				}
			}
		}
		return sb.ToString();
	}
}
