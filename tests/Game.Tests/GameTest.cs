using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own save folder and a fresh engine stand-in, and builds its scenes through the
/// start's builders.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir;

	protected GameTest()
	{
		SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
		Host.Reset();
		Scenes.Register();
	}

	/// <summary>Starts a scene as the player does, then runs its first frames.</summary>
	protected void Start(string scene = "mainInterfaceScene", int frames = 5)
	{
		Host.StartScene(scene);
		Host.RunFrames(frames);
	}

	/// <summary>Runs the start's commands and returns what they printed.</summary>
	protected static string Run(params string[] lines)
	{
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { foreach (string line in lines) Commands.Run(line); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	protected static PersistentValues Values { get { return Singleton<PersistentValues>.Instance; } }

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}
}
