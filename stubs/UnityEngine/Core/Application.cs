// Stand-in for Unity 4.6's Application, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		static string s_PersistentDataPath;

		/// <summary>$PERSISTENT_DATA_PATH, else ./persistent; created when missing, read again after Host.Reset.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
					Directory.CreateDirectory(path);
					s_PersistentDataPath = path;
				}
				return s_PersistentDataPath;
			}
		}

		internal static void Reset() { s_PersistentDataPath = null; }

		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		/// <summary>True from LoadLevel until the frame after the load.</summary>
		public static bool isLoadingLevel { get { return Engine.isLoading; } }

		/// <summary>At the end of the frame, destroys all not kept by DontDestroyOnLoad and builds the registered scene.</summary>
		public static void LoadLevel(string name)
		{
			Engine.Scene scene;
			if (Engine.scenes.TryGetValue(name, out scene)) Request(scene);
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}

		public static void LoadLevel(int index)
		{
			foreach (var scene in Engine.scenes.Values)
				if (scene.index == index)
				{
					Request(scene);
					return;
				}
			Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}

		static void Request(Engine.Scene scene)
		{
			Engine.pendingLoad = scene;
			Engine.isLoading = true;
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	/// <summary>Writes to the console: logs and warnings to standard output, errors and exceptions to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	/// <summary>Kept in playerprefs.json in persistentDataPath, read on first use and written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Ints;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, int> Ints
		{
			get
			{
				if (s_Ints == null)
					s_Ints = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
				return s_Ints;
			}
		}

		internal static void Reset() { s_Ints = null; }

		public static int GetInt(string key) { int v; return Ints.TryGetValue(key, out v) ? v : 0; }

		public static void SetInt(string key, int value)
		{
			Ints[key] = value;
			Save();
		}

		public static void Save()
		{
			if (s_Ints != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Ints));
		}
	}
}
