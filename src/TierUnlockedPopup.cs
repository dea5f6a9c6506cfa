using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Announces the tier just unlocked (the player's achieved chapter) on the tiers menu. Closing it
/// hides it and then runs the callback given to showPopup (MainTiersController.focusOnTier).
/// </summary>
public class TierUnlockedPopup : MonoBehaviour {

	public Text tierLabel;
	public Button closeButton;

	private Action _onClosed;

	void Awake () {
		closeButton.onClick.AddListener (Close);
	}

	public void showPopup (Action onClosed) {
		_onClosed = onClosed;
		tierLabel.text = Singleton<PersistentValues>.Instance.playerData.achievedChapter.ToString ();
		gameObject.SetActive (true);
	}

	/// <summary>
	/// The callback is dropped before it runs, so it runs once per showPopup.
	/// </summary>
	public void Close () {
		Action callback = _onClosed;
		_onClosed = null;
		gameObject.SetActive (false);
		if (callback != null) {
			callback ();
		}
	}
}
