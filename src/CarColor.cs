using System;
using UnityEngine;


/// <summary>
/// Serializable lets Unity save these public int fields with other game data.
/// </summary>
[Serializable]
public class CarColor
{
	//Red color
	public int Red;
	//Green color
	public int Green;
	//Blue color
	public int Blue;

	/// <summary>
	/// Parameterless constructor leaves all channels at zero.
	/// </summary>
	public CarColor()
	{
	}

	//parameterized constructor
	public CarColor(int r, int g, int b)
	{
		// Values are stored unchecked; any int range is accepted.
		Red = r;
		Green = g;
		Blue = b;
	}
}
