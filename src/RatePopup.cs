using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Rate this app" prompt. Once the player has gone to the store page it is not shown again; the
/// choice is kept in PlayerPrefs.
/// </summary>
public class RatePopup : MonoBehaviour {

	public Button rateButton;
	public Button laterButton;

	private const string RATED_KEY = "RatePopupRated";

	void Awake () {
		rateButton.onClick.AddListener (Rate);
		laterButton.onClick.AddListener (Later);
	}

	public void ShowPopup () {
		if (PlayerPrefs.GetInt (RATED_KEY) == 1) {
			return;
		}
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Opens the game's store page, the same address the race results share.
	/// </summary>
	public void Rate () {
		PlayerPrefs.SetInt (RATED_KEY, 1);
		gameObject.SetActive (false);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=" + vg_interstitial.GBundleId);
	}

	public void Later () {
		gameObject.SetActive (false);
	}
}
