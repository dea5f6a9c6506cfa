// Stands in for the publisher SDK's vg_interstitial (house-ad banner): the banner is only counted.
using UnityEngine;

public class vg_interstitial : MonoBehaviour
{
	/// <summary>The app's store id.</summary>
	public static string GBundleId = "com.example.dragracing";

	/// <summary>How many times the banner was asked for.</summary>
	public int bannersShown;

	public void showBanner()
	{
		bannersShown++;
	}
}
