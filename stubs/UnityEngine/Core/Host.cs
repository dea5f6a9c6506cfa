// Stand-in for the Unity player loop: scenes, frames, messages, coroutines and Invoke (Host is not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>What the Unity player does: registers and loads scenes, runs frames, quits and pauses.</summary>
	public static class Host
	{
		/// <summary>Game seconds per frame before Time.timeScale.</summary>
		public static float FrameTime = 1f / 30f;

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			Engine.scenes[name] = new Engine.Scene { name = name, index = buildIndex, build = build };
		}

		/// <summary>Builds the scene now, as the player's first load; Awake/OnEnable follow the builder.</summary>
		public static void StartScene(string name)
		{
			Engine.Scene scene;
			if (!Engine.scenes.TryGetValue(name, out scene))
				throw new ArgumentException("No scene registered as '" + name + "'.");
			Engine.pendingLoad = null;
			Engine.Load(scene);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Engine.Frame();
		}

		/// <summary>Runs the frames that cover this many unscaled seconds; realTime also sleeps so the clock keeps pace.</summary>
		public static void Advance(float seconds, bool realTime = false)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			var clock = Stopwatch.StartNew();
			for (int i = 0; i < n; i++)
			{
				Engine.Frame();
				int wait = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (realTime && wait > 0) Thread.Sleep(wait);
			}
		}

		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

		/// <summary>Forgets every object, scene, loaded asset, in-memory PlayerPrefs and the clock, sending no messages.</summary>
		public static void Reset()
		{
			foreach (var go in Engine.objects)
				Engine.Forget(go);
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.deferred.Clear();
			Engine.deferDepth = 0;
			Engine.destroys.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.scenes.Clear();
			Engine.pendingLoad = null;
			Engine.isLoading = false;
			Engine.loadedLevel = 0;
			Engine.loadedLevelName = "";
			Engine.frame = 0;
			Engine.time = 0;
			Engine.deltaTime = 0;
			Engine.timeScale = 1;
			FrameTime = 1f / 30f;
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
		}

		/// <summary>Live scene objects, active or not, in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects { get { return Engine.objects.ToArray(); } }
	}

	internal static class Engine
	{
		internal sealed class Scene
		{
			internal string name;
			internal int index;
			internal Action build;
		}

		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal bool dead;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		internal static int deferDepth;
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();
		internal static Scene pendingLoad;
		internal static bool isLoading;
		internal static int loadedLevel;
		internal static string loadedLevelName = "";
		internal static int frame;
		internal static double time;
		internal static float deltaTime, timeScale = 1;

		const double Eps = 1e-5;

		/// <summary>
		/// One frame: clock, Start, Update, Invoke, coroutines, animators, OnGUI; at its end the due
		/// Destroys, then a requested level load.
		/// </summary>
		internal static void Frame()
		{
			frame++;
			if (pendingLoad == null) isLoading = false;
			deltaTime = Host.FrameTime * timeScale;
			time += deltaTime;
			var list = behaviours.ToArray();
			foreach (var b in list)
			{
				var mb = b as MonoBehaviour;
				if (mb != null && !mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled)
				{
					mb.m_Started = true;
					Send(mb, "Start");
				}
			}
			foreach (var b in list)
				if (b is MonoBehaviour && ((MonoBehaviour)b).m_Started && b.isActiveAndEnabled) Send((MonoBehaviour)b, "Update");
			RunInvokes();
			foreach (var co in coroutines.ToArray())
				if (!co.m_Done && co.m_Frame != frame && Ready(co)) Step(co);
			coroutines.RemoveAll(c => c.m_Done);
			foreach (var b in behaviours.ToArray())
				if (b is Animator && b.isActiveAndEnabled) ((Animator)b).Step();
			foreach (var b in behaviours.ToArray())
				if (b is MonoBehaviour && ((MonoBehaviour)b).m_Started && b.isActiveAndEnabled) Send((MonoBehaviour)b, "OnGUI");
			foreach (var d in destroys.ToArray())
				if (time + Eps >= d.Value)
				{
					destroys.Remove(d);
					Object.DestroyNow(d.Key);
				}
			if (pendingLoad != null)
			{
				var scene = pendingLoad;
				pendingLoad = null;
				Load(scene);
			}
		}

		/// <summary>Destroys every root not kept by DontDestroyOnLoad, then builds the scene with deferred Awake/OnEnable.</summary>
		internal static void Load(Scene scene)
		{
			isLoading = true;
			foreach (var go in objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Keep) go.DestroyTree();
			loadedLevel = scene.index;
			loadedLevelName = scene.name;
			deferDepth++;
			try
			{
				scene.build();
			}
			finally
			{
				deferDepth--;
			}
			Flush();
		}

		/// <summary>Awake then OnEnable, in creation order, to the deferred scripts whose objects are active.</summary>
		internal static void Flush()
		{
			if (deferDepth > 0) return;
			var list = deferred.ToArray();
			deferred.Clear();
			foreach (var mb in list)
			{
				mb.m_Pending = false;
				mb.Refresh();
			}
		}

		internal static void Forget(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (var c in go.m_Components) c.m_Destroyed = true;
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (var b in behaviours.ToArray())
				if (b is MonoBehaviour && !b.m_Destroyed && b.gameObject.activeInHierarchy) Send((MonoBehaviour)b, message, args);
		}

		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		/// <summary>The most-derived declaration (any visibility) of a script method, or null.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			return s_Methods[key] = found;
		}

		/// <summary>Calls the script's message method if it has one; what it throws is logged, as Unity does.</summary>
		internal static bool Send(MonoBehaviour mb, string message, params object[] args)
		{
			var m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null) return false;
			Call(m, mb, args);
			return true;
		}

		internal static object Call(MethodInfo m, object target, params object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.m_Frame = frame;
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || co.m_Done)
			{
				co.m_Done = true;
				return;
			}
			co.m_Wait = co.m_Routine.Current;
			if (co.m_Wait is WaitForSeconds) co.m_Until = time + ((WaitForSeconds)co.m_Wait).m_Seconds;
		}

		/// <summary>null or any other value waits one frame; WaitForSeconds, Coroutine and WWW wait for what they stand for.</summary>
		static bool Ready(Coroutine co)
		{
			if (co.m_Wait is WaitForSeconds) return time + Eps >= co.m_Until;
			if (co.m_Wait is Coroutine) return ((Coroutine)co.m_Wait).m_Done;
			if (co.m_Wait is WWW) return ((WWW)co.m_Wait).isDone;
			return true;
		}

		/// <summary>Ends the script's coroutines; when it is destroyed, its Invokes too.</summary>
		internal static void Stop(MonoBehaviour mb, bool destroyed)
		{
			foreach (var co in coroutines)
				if (ReferenceEquals(co.m_Owner, mb)) co.m_Done = true;
			if (destroyed) CancelInvoke(mb, null);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = time + delay, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (var i in invokes)
				if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.dead = true;
			invokes.RemoveAll(i => i.dead);
		}

		/// <summary>Due Invokes run once a frame, on active or inactive objects alike, until cancelled or destroyed.</summary>
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.dead || time + Eps < i.due) continue;
				if (i.rate > 0) i.due += i.rate;
				else i.dead = true;
				var m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					i.dead = true;
				}
				else Call(m, i.owner);
			}
			invokes.RemoveAll(i => i.dead);
		}
	}
}
