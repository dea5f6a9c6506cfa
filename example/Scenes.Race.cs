using UnityEngine;
using static SceneKit;

/// <summary>GamePlay Tokio: the race.</summary>
public static partial class Scenes
{
	static void GamePlay()
	{
		Obj("Track", null, false);
	}
}
