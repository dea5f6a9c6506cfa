using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar balances, on the object tagged "Top Panel". PersistentValues calls CheckGold after every
/// credit or debit; the labels are also refreshed each time the bar is shown.
/// </summary>
public class TopPanelMenu : MonoBehaviour {

	public Text cashLabel;
	public Text goldLabel;

	void OnEnable () {
		CheckGold ();
	}

	/// <summary>
	/// Shows the standard ("silver") cash and the premium gold balances.
	/// </summary>
	public void CheckGold () {
		PersistentValues values = Singleton<PersistentValues>.Instance;
		cashLabel.text = values.PlayerStandarGold.ToString ();
		goldLabel.text = values.PlayerPremiumGold.ToString ();
	}
}
