// Stands in for Unity Log Viewer's Reporter: the in-game log console; here draws are only counted.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	/// <summary>GUI passes asked to draw the console.</summary>
	public int draws;

	public void OnGUIDraw()
	{
		draws++;
	}
}
