using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The "no fuel" menu (MenuManager.showNoFuelPopup). Shows the tank, the time to the next free unit
/// and the gold price of a full refill, which is bought through MenuManager.purchaseTankRefill and
/// its confirm popup.
/// </summary>
public class FuelPopup : Menu {

	public MenuManager manager;
	public int refillCost = 5;

	public Text fuelLabel;
	public Text nextFuelLabel;
	public Text refillCostLabel;
	public Button refillButton;
	public Button closeButton;

	public override void Awake () {
		refillButton.onClick.AddListener (buyRefill);
		closeButton.onClick.AddListener (close);
		base.Awake ();
	}

	public override void OnMenuActivated () {
		base.OnMenuActivated ();
		refresh ();
	}

	public override void Update () {
		base.Update ();
		if (IsOpen) {
			refresh ();
		}
	}

	public void buyRefill () {
		manager.purchaseTankRefill (refillCost);
	}

	public void close () {
		manager.GoBack ();
	}

	/// <summary>
	/// The next unit is due at nextRefill less the banked minutes, as MenuManager.checkRefill counts
	/// it; a full tank shows no countdown.
	/// </summary>
	private void refresh () {
		PersistentValues values = Singleton<PersistentValues>.Instance;
		fuelLabel.text = values.playerData.fuelAvailable + "/" + values.fuelTankLimit;
		refillCostLabel.text = refillCost.ToString ();

		if (values.playerData.fuelAvailable >= values.fuelTankLimit) {
			nextFuelLabel.text = string.Empty;
			return;
		}
		TimeSpan left = values.playerData.nextRefill.AddMinutes (-values.playerData.accumTime).Subtract (DateTime.Now);
		if (left.TotalSeconds < 0) {
			left = TimeSpan.Zero;
		}
		nextFuelLabel.text = ((int)left.TotalMinutes).ToString ("00") + ":" + left.Seconds.ToString ("00");
	}
}
