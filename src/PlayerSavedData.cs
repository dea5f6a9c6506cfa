using System;
using System.Collections.Generic;

/// <summary>
/// The main save game (savedCars.txt): owned cars, imports, fuel, progress per tier and the daily
/// race streak.
/// </summary>
[Serializable]
public class PlayerSavedData
{
	/// <summary>
	/// Index of the selected car in purchasedCars.
	/// </summary>
	public int userSelectedCar;
	public List<Car> purchasedCars = new List<Car>();
	public List<ImportManager.ImportedCar> importingCars = new List<ImportManager.ImportedCar>();
	public List<ImportManager.ImportedPart> importingParts = new List<ImportManager.ImportedPart>();

	/// <summary>
	/// Chapters are 1 to 3 and follow the tiers cleared.
	/// </summary>
	public int achievedChapter = 1;
	public bool maxTierDefeated;
	/// <summary>
	/// Upgrades bought so far (TutorialData.boughtUpgrades is a separate flag).
	/// </summary>
	public int boughtUpgrades;
	public int playerXP;
	/// <summary>
	/// -1 until a train race has picked an opponent.
	/// </summary>
	public int lastTrainOpponentIndex = -1;

	public int fuelAvailable;
	public int fuelSpentInSession;
	/// <summary>
	/// Start of the current refill period; the next unit comes FUEL_REFILL_TIME after it.
	/// </summary>
	public DateTime fuelSpentTime;
	public DateTime nextRefill;
	public DateTime lastRefill;
	/// <summary>
	/// Year 1 (the default) marks a save that has never had a session.
	/// </summary>
	public DateTime lastSession;
	/// <summary>
	/// Offline minutes carried toward the next fuel unit.
	/// </summary>
	public double accumTime;

	public int dailyRacesToday;
	public int consecutiveDailyRaces;
	/// <summary>
	/// When the last daily race started; it dates dailyRacesToday and the daily cool-down.
	/// </summary>
	public DateTime lastDailyRace;

	public int tier1LadderProgress;
	public int tier2LadderProgress;
	public int tier3LadderProgress;
	public int tier1DefeatedBoss;
	public int tier2DefeatedBoss;
	public int tier3DefeatedBoss;
	public int tier4DefeatedBoss;
	public int tier5DefeatedBoss;
	public int tier1BossWins;
	public int tier2BossWins;
	public int tier3BossWins;
	public int tier4BossWins;
	public int tier5BossWins;

	public PlayerSavedData()
	{
	}
}
