// Stands in for the publisher SDK's WelbeVel.Rateme.RatemeHandler ("rate this app" prompt): the prompt is only counted.
using UnityEngine;

namespace WelbeVel.Rateme
{
	public class RatemeHandler : MonoBehaviour
	{
		/// <summary>How many times the prompt was asked for.</summary>
		public int timesShown;

		public void ShowNow()
		{
			timesShown++;
			Debug.Log("RatemeHandler: rate prompt shown");
		}
	}
}
