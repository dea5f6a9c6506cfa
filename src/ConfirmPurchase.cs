using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// "Buy for price?" popup. Callers check the funds first; the confirm callback does the debit.
/// Either button hides the popup before its callback runs, so the callback may open another popup.
/// </summary>
public class ConfirmPurchase : MonoBehaviour {

	public Text priceLabel;
	public Button yesButton;
	public Button noButton;

	private Action _onConfirm;
	private Action _onCancel;

	void Awake () {
		yesButton.onClick.AddListener (Confirm);
		noButton.onClick.AddListener (Cancel);
	}

	/// <summary>
	/// Either callback may be null.
	/// </summary>
	public void showPopup (int price, Action onConfirm, Action onCancel) {
		_onConfirm = onConfirm;
		_onCancel = onCancel;
		priceLabel.text = price.ToString ();
		gameObject.SetActive (true);
	}

	public void Confirm () {
		close (_onConfirm);
	}

	public void Cancel () {
		close (_onCancel);
	}

	/// <summary>
	/// Both callbacks are dropped before the chosen one runs, so a second tap cannot pay twice.
	/// </summary>
	private void close (Action callback) {
		_onConfirm = null;
		_onCancel = null;
		gameObject.SetActive (false);
		if (callback != null) {
			callback ();
		}
	}
}
