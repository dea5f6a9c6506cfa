using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fuel tank widget and the fuel rules behind it. Each direct child of this object is one
/// unit of fuel, shown while its index is below the fuel available; the optional label (which may
/// be one of the children) shows the amount. The standard tank has 10 units and the super tank 15.
/// </summary>
public class FuelContainer : MonoBehaviour
{
	public Text fuelLabel;

	int _drawnFuel = -1;

	/// <summary>
	/// Draws fuel units.
	/// </summary>
	public void Init(int fuel)
	{
		draw(fuel);
	}

	/// <summary>
	/// Spends one unit, then calls callback (which may be null). An empty tank spends nothing and
	/// doesn't call back. The second argument doesn't change the amount: callers that charge two
	/// units call this twice. Spending from a full tank starts the refill timer.
	/// </summary>
	public void spendFuel(Action callback, int n)
	{
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		PlayerSavedData data = persistentValues.playerData;
		if (data.fuelAvailable <= 0)
			return;

		if (data.fuelAvailable >= persistentValues.fuelTankLimit)
		{
			data.fuelSpentTime = DateTime.Now;
			data.accumTime = 0;
		}
		data.fuelAvailable -= 1;
		data.fuelSpentInSession += 1;
		data.nextRefill = data.fuelSpentTime.Add(ConstantValues.FUEL_REFILL_TIME);

		if (persistentValues.missionsManager != null
			&& persistentValues.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.SpendXFuel)
		{
			persistentValues.missionsManager.updateMissionStatus(true);
		}

		draw(data.fuelAvailable);
		persistentValues.SaveGameData();

		if (callback != null)
			callback();
	}

	/// <summary>
	/// Adds one unit, up to the tank limit. granted is true for fuel given by a reward or an ad,
	/// false for the refill timer, which then starts its next period.
	/// </summary>
	public void restoreFuel(bool granted)
	{
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		PlayerSavedData data = persistentValues.playerData;
		if (data.fuelAvailable < persistentValues.fuelTankLimit)
			data.fuelAvailable += 1;
		if (!granted)
		{
			data.fuelSpentTime = DateTime.Now;
			data.nextRefill = data.fuelSpentTime.Add(ConstantValues.FUEL_REFILL_TIME);
		}
		if (data.fuelAvailable >= persistentValues.fuelTankLimit)
			data.lastRefill = DateTime.Now;

		draw(data.fuelAvailable);
		persistentValues.SaveGameData();
	}

	/// <summary>
	/// Fills the tank to PersistentValues.fuelTankLimit.
	/// </summary>
	public void refillTank()
	{
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		PlayerSavedData data = persistentValues.playerData;
		data.fuelAvailable = persistentValues.fuelTankLimit;
		data.accumTime = 0;
		data.lastRefill = DateTime.Now;

		draw(data.fuelAvailable);
		persistentValues.SaveGameData();
	}

	/// <summary>
	/// Fuel also comes back from the import manager's refill timer, so the drawing follows the
	/// saved amount.
	/// </summary>
	void Update()
	{
		PlayerSavedData data = Singleton<PersistentValues>.Instance.playerData;
		if (data != null && data.fuelAvailable != _drawnFuel)
		{
			data.nextRefill = data.fuelSpentTime.Add(ConstantValues.FUEL_REFILL_TIME);
			draw(data.fuelAvailable);
		}
	}

	void draw(int fuel)
	{
		_drawnFuel = fuel;
		int i = 0;
		foreach (Transform unit in transform)
		{
			if (fuelLabel != null && unit == fuelLabel.transform)
				continue;
			unit.gameObject.SetActive(i < fuel);
			i++;
		}
		if (fuelLabel != null)
			fuelLabel.text = fuel.ToString();
	}
}
