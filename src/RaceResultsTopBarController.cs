using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Top bar of the race results screen, beside RaceResultsController: the cash and gold balances,
/// with the cash counting up when a payout is shown, and the fuel tank that a restart spends from.
/// </summary>
public class RaceResultsTopBarController : MonoBehaviour {

	public Text cashLabel;
	public Text goldLabel;
	public FuelContainer fuelTank;
	public GameObject noFuelMessage;
	/// <summary>
	/// Seconds a count-up lasts.
	/// </summary>
	public float countTime = 1.5f;

	private int _countFrom;
	private int _countTo;
	private float _elapsed;
	private bool _counting;

	void Start () {
		PersistentValues values = Singleton<PersistentValues>.Instance;
		fuelTank.Init (values.playerData.fuelAvailable);
		goldLabel.text = values.PlayerPremiumGold.ToString ();
		if (!_counting) {
			cashLabel.text = values.PlayerStandarGold.ToString ();
		}
	}

	/// <summary>
	/// Counts the cash label up from one balance to the other over countTime.
	/// </summary>
	public void showCashAcreditation (int from, int to) {
		_countFrom = from;
		_countTo = to;
		_elapsed = 0;
		_counting = true;
		cashLabel.text = from.ToString ();
		goldLabel.text = Singleton<PersistentValues>.Instance.PlayerPremiumGold.ToString ();
	}

	void Update () {
		if (!_counting) {
			return;
		}
		_elapsed += Time.deltaTime;
		float t = countTime > 0 ? Mathf.Clamp (_elapsed / countTime, 0f, 1f) : 1f;
		cashLabel.text = Mathf.RoundToInt (_countFrom + (_countTo - _countFrom) * t).ToString ();
		if (t >= 1f) {
			_counting = false;
		}
	}

	/// <summary>
	/// Spends the fuel of a restart (two units for a crew race above tier 1, one otherwise) and
	/// then calls onSpent. Without enough fuel nothing is spent, onSpent is not called and the
	/// no-fuel message shows.
	/// </summary>
	public void spendFuel (Action onSpent) {
		MatchupManager matchup = Singleton<MatchupManager>.Instance;
		int cost = (matchup.raceType == MatchupManager.RaceType.CREW && matchup.selectedTier >= 2) ? 2 : 1;

		if (Singleton<PersistentValues>.Instance.playerData.fuelAvailable < cost) {
			noFuelMessage.SetActive (true);
			return;
		}
		for (int i = 1; i < cost; i++) {
			fuelTank.spendFuel (null, 0);
		}
		fuelTank.spendFuel (onSpent, 0);
	}
}
