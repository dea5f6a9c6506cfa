// Stands in for the publisher SDK's AdsHandler (interstitial ads): an ad is requested, none is ever shown.
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
	private static AdsHandler _instance;

	/// <summary>How many ads were requested.</summary>
	public int requestedAds;

	/// <summary>The scene's handler, else one made on demand and kept across scene loads.</summary>
	public static AdsHandler Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<AdsHandler>();
			}
			if (_instance == null)
			{
				GameObject holder = new GameObject("AdsHandler");
				DontDestroyOnLoad(holder);
				_instance = holder.AddComponent<AdsHandler>();
			}
			return _instance;
		}
	}

	public void LoadAd()
	{
		requestedAds++;
		Debug.Log("AdsHandler: ad requested (no ads in this build)");
	}
}
