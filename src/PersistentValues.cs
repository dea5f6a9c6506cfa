/*
 * Holds game-wide state for as long as the singleton lives: player save data, mission and tutorial
 * data, race figures, and the player's cars. On Awake it loads the three save files, trying each
 * primary file, then its backup, then a new default. It then sorts the standard car resources into
 * tiers and rebuilds the owned cars in the same order as the saved purchase list. Most changes to
 * cars, decals, colors and currency update playerData and then call SaveGameData, which writes
 * each data set to its primary file and then to its backup. Saves also run on quit and on pause,
 * while currency balances live in Unibiller rather than in playerData.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PersistentValues : Singleton<PersistentValues>
{
	/// <summary>
	/// Set, together with haveToLogError, only when the primary player save cannot be read.
	/// </summary>
	public string errorMessage = string.Empty;
	public bool isBGMMuted;
	public bool isSoundMuted;
	public int fuelTankLimit = 10;
	public int dontShowDoubleRaces;
	public CurrentEnviroment currentEnviroment;
	public bool haveToLogError;
	public int racesPlayedThisSession = 0;
	public bool doubleRewardGiven = false;
	public bool hasToGiveXP;
	public int xpToGive;
	public string PlayerName = string.Empty;
	public TutorialData tutorialData;
	public bool moneyForTesting = false;
	public bool firstRun;
	public int racesWonInRow = 0;
	public bool nitroUsed = false;
	public bool allPerfectShifts = true;
	public bool lastShiftWasPerfect = false;
	public int perfectShifts = 0;
	public bool unlockedTier = false;
	public bool comingFromPostRace = false;
	public bool loosedAgainstCrewBoss = false;
	ScriptableCar _userSelectedCar;
    /// <summary>
    /// Setting a non-null car recalculates its stats at once; a null value is stored with no
    /// calculation, so readers must check for null.
    /// </summary>
    public ScriptableCar userSelectedCar { get { return _userSelectedCar; } set { _userSelectedCar = value; if(_userSelectedCar == null) return; _userSelectedCar.calculateCarStats();} }
	public ScriptableCar enemyCar;

	public List<ImportManager.ImportedPart> importedParts = new List<ImportManager.ImportedPart>();
	public List<ImportManager.ImportedCar> importedCars = new List<ImportManager.ImportedCar>();

	public List<ScriptableCar> userAvailableCars = new List<ScriptableCar>();
	public List<ScriptableCar> Tier1Cars = new List<ScriptableCar>();
	public List<ScriptableCar> Tier2Cars = new List<ScriptableCar>();
	public List<ScriptableCar> Tier3Cars = new List<ScriptableCar>();

	/// <summary>
	/// Read from Unibiller's "gold" balance on every access rather than from playerData; the cast
	/// to int drops any fractional part.
	/// </summary>
	public int PlayerPremiumGold { get { return (int)Unibiller.GetCurrencyBalance("gold"); } }
	
	/// <summary>
	/// Works like the premium balance but reads the "silver" currency.
	/// </summary>
	public int PlayerStandarGold { get { return (int)Unibiller.GetCurrencyBalance("silver"); } }

	public bool ReadyForGame;
	public float player100Time;
	public float player60Time;
	public float playerLastVelocity;
	public float playerTime;
	public float enemy100Time;
	public float enemy60Time;
	public float enemyLastVelocity;
	public float enemyTime;
	public int selectedCrewTier;
	public bool goBackToCrewRace;
	/// <summary>
	/// Readable from outside but set only inside this class, by LoadSavedData, Awake and
	/// setUserSelectedCar; it indexes userAvailableCars.
	/// </summary>
	int _userSelectedCarIndex; public int userSelectedCarIndex { get { return _userSelectedCarIndex; } }
	public PlayerSavedData playerData;

	//Mission Tracking Vars
	public int GoodShiftCounter;
	public int PerfectShiftCounter;
	public bool hasPerfecStart;
	public DailyMissionManager missionsManager;
	
	public bool comingFromGameplay;
	public int previousStandardMoney;
	public int previousGoldMoney;
	
	public bool offeredAdFuelRefill;


	Dictionary<string, Color> carColors = new Dictionary<string, Color>();
	
	void Awake()
	{
		ImportManager impMgr = Singleton<ImportManager>.Instance;
		
		// Loading must come first, because the mission setup and the car loop below both read
		// playerData.
		LoadSavedData();
		
		if (missionsManager != null)
		{
			// Missions are set up for the chapter stored in the loaded save.
			missionsManager.initialize(playerData.achievedChapter);
		}
		
		//load all the available cars for this save file/account
		ScriptableCar[] cars = Resources.LoadAll<ScriptableCar>("Cars/standard");

		for (int i = 0; i < cars.Length; i++)
		{
			// The tier comes from the first of "t1", "t2", "t3" found anywhere in the asset name,
			// checked in that order. A name containing none of them goes into no tier list.
			if (cars[i].name.IndexOf("t1") > -1)
			{
				Tier1Cars.Add(cars[i]);
			}
			else if (cars[i].name.IndexOf("t2") > -1)
			{
				Tier2Cars.Add(cars[i]);
			}
			else if (cars[i].name.IndexOf("t3") > -1)
			{
				Tier3Cars.Add(cars[i]);
			}
		}

		// userAvailableCars is filled in the same order as purchasedCars, so index i means the
		// same car in both lists; configureCar depends on this. A saved car that is no longer
		// among the resources is dropped from the save, and the selected index follows its car.
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			// Resources.Load returns null when no asset under Cars/standard has the saved
			// CompleteName, and that sends the entry into the removal branch.
			ScriptableCar car = Resources.Load<ScriptableCar>("Cars/standard/" + playerData.purchasedCars[i].CompleteName);
			if (car == null)
			{
				// Example: with the selected index at 3 and the car at 1 missing, the index
				// becomes 2 and still names the same car. If the selected car itself is missing,
				// the index is kept and so names the car that followed it.
				if (i < _userSelectedCarIndex)
					_userSelectedCarIndex--;
				// Decrementing i after the removal makes the loop visit the entry that shifted
				// into slot i.
				playerData.purchasedCars.RemoveAt(i--);
				continue;
			}
			userAvailableCars.Add(car);
			configureCar(i);
		}

		if (userAvailableCars.Count == 0)
		{
			for (int i = 0; i < playerData.purchasedCars.Count; i++)
			{
				userAvailableCars.Add(Resources.Load<ScriptableCar>("Cars/standard/" + playerData.purchasedCars[i].CompleteName));
				configureCar(i);
			}
		}

		// Clamps an index left past the end by removed cars; for example, index 4 with only 3 cars
		// loaded falls back to 0.
		if (_userSelectedCarIndex >= userAvailableCars.Count)
			_userSelectedCarIndex = 0;

		// Assigning through the property recalculates the selected car's stats.
		if (userAvailableCars.Count == 0)
			userSelectedCar = null;
		else
			userSelectedCar = userAvailableCars[_userSelectedCarIndex];
		
		if(userSelectedCar != null)
			userSelectedCar.calculateFittedRating();

		// Set only at the end, once the car lists and the selection are built.
		ReadyForGame = true;
	}

	public void SaveGameData()
	{
		if (playerData != null)
		{
			// Copies the live selection into the save object so the written file records the
			// current car.
			playerData.userSelectedCar = _userSelectedCarIndex;
			bool isError = false;
			try
			{
				// The primary file is written first, and the backup below is written only if this
				// succeeded, so a failed primary write leaves the previous backup as it was.
				Serializer.SaveSerializableObjectToFile<PlayerSavedData>(playerData, Application.persistentDataPath + "/savedCars.txt");
			}
			catch (Exception ex)
			{
				Debug.LogError("Loading Player Data Exception: " + ex.Message);
				isError = true;
			}

			if (!isError)
			{
				// This backup write is outside the try, so an exception from it reaches the
				// caller.
				Serializer.SaveSerializableObjectToFile<PlayerSavedData>(playerData, Application.persistentDataPath + "/BackupSavedCars.txt");
			}
		}

		// Missions and then tutorial data follow the same primary-then-backup pattern, each with
		// its own error flag.
		if (missionsManager != null)
		{
			bool isError = false;
			try
			{
                Serializer.SaveSerializableObjectToFile<DailyMissionManager>(missionsManager, Application.persistentDataPath + "/missions.txt");
			}
			catch (Exception ex)
			{
				Debug.LogError("Loading Missions Data Exception: " + ex.Message);
				isError = true;
			}

			if (!isError)
			{
                Serializer.SaveSerializableObjectToFile<DailyMissionManager>(missionsManager, Application.persistentDataPath + "/BackupMissions.txt");
			}
		}

		if (tutorialData != null)
		{
			bool isError = false;
			try
			{
                Serializer.SaveSerializableObjectToFile<TutorialData>(tutorialData, Application.persistentDataPath + "/tutorial.txt");
			}
			catch (Exception ex)
			{
				Debug.LogError("Loading Tutorial Data Exception: " + ex.Message);
				isError = true;
			}

			if (!isError)
			{
                Serializer.SaveSerializableObjectToFile<TutorialData>(tutorialData, Application.persistentDataPath + "/BackupTutorial.txt");
			}
		}
	}

	/// <summary>
	/// Each of the three data sets is read from its primary file, then from its backup if that
	/// throws, and last is replaced by a new default object written to the primary file. A null
	/// result from the loader is treated the same as both files failing.
	/// </summary>
	void LoadSavedData()
	{
		try
		{
			playerData = Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(Application.persistentDataPath + "/savedCars.txt");
		}
		catch (Exception ex)
		{
			// Only the player data path records haveToLogError and errorMessage; mission and
			// tutorial failures are only logged.
			haveToLogError = true;
			errorMessage = "Error Loading Saved Data, trying to restore Backup: " + ex.Message;
			Debug.LogError("Error Loading Saved Data, trying to restore Backup: " + ex.Message);
			try
			{
				playerData = Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(Application.persistentDataPath + "/BackupSavedCars.txt");
			}
			catch (Exception ex2)
			{
				Debug.LogError("Backup Data is Corrupted, Creating a new one " + ex2.Message);
				// firstRun is set only when player data falls back to a new object, not when
				// missions or tutorial data do.
				firstRun = true;
				playerData = new PlayerSavedData();
				Serializer.SaveSerializableObjectToFile<PlayerSavedData>(playerData, Application.persistentDataPath + "/savedCars.txt");
			}
		}

        if (playerData == null)
        {
            firstRun = true;
            playerData = new PlayerSavedData();
            Serializer.SaveSerializableObjectToFile<PlayerSavedData>(playerData, Application.persistentDataPath + "/savedCars.txt");
        }

        try
        {
            missionsManager = Serializer.LoadSerializableObjectFromFile<DailyMissionManager>(Application.persistentDataPath + "/missions.txt");
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Loading Missions Data, trying to restore Backup: " + ex.Message);
            try
            {
                missionsManager = Serializer.LoadSerializableObjectFromFile<DailyMissionManager>(Application.persistentDataPath + "/BackupMissions.txt");
            }
            catch (Exception ex2)
            {
                Debug.LogError("Backup Missions Data is Corrupted, creating a new one: " + ex2.Message);
                missionsManager = new DailyMissionManager();
                Serializer.SaveSerializableObjectToFile<DailyMissionManager>(missionsManager, Application.persistentDataPath + "/missions.txt");
            }
        }

        if (missionsManager == null)
        {
            missionsManager = new DailyMissionManager();
            Serializer.SaveSerializableObjectToFile<DailyMissionManager>(missionsManager, Application.persistentDataPath + "/missions.txt");
        }

        try
        {
            tutorialData = Serializer.LoadSerializableObjectFromFile<TutorialData>(Application.persistentDataPath + "/tutorial.txt");
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Loading Tutorial Data, trying to restore Backup: " + ex.Message);
            try
            {
                tutorialData = Serializer.LoadSerializableObjectFromFile<TutorialData>(Application.persistentDataPath + "/BackupTutorial.txt");
            }
            catch (Exception ex2)
            {
                Debug.LogError("Backup Tutorial Data is Corrupted, Creating a new one: " + ex2.Message);
                tutorialData = new TutorialData();
                Serializer.SaveSerializableObjectToFile<TutorialData>(tutorialData, Application.persistentDataPath + "/tutorial.txt");
            }
        }

        if (tutorialData == null)
        {
            tutorialData = new TutorialData();
            Serializer.SaveSerializableObjectToFile<TutorialData>(tutorialData, Application.persistentDataPath + "/tutorial.txt");
        }

		// playerData is non-null here on every path above, so the saved index is read directly;
		// Awake clamps it later.
		_userSelectedCarIndex = playerData.userSelectedCar;
	}

	/// <summary>
	/// This rewrites both the primary and the backup files with defaults and makes them the
	/// in-memory playerData, missionsManager and tutorialData, so a later save keeps the reset.
	/// </summary>
	public void resetSavedData()
	{
		PlayerSavedData newSavedData = new PlayerSavedData();
		Serializer.SaveSerializableObjectToFile<PlayerSavedData>(newSavedData, Application.persistentDataPath + "/savedCars.txt");
		Serializer.SaveSerializableObjectToFile<PlayerSavedData>(newSavedData, Application.persistentDataPath + "/BackupSavedCars.txt");

		DailyMissionManager newMissionsManager = new DailyMissionManager();
		Serializer.SaveSerializableObjectToFile<DailyMissionManager>(newMissionsManager, Application.persistentDataPath + "/missions.txt");
		Serializer.SaveSerializableObjectToFile<DailyMissionManager>(newMissionsManager, Application.persistentDataPath + "/BackupMissions.txt");

		TutorialData newTutorial = new TutorialData();
		Serializer.SaveSerializableObjectToFile<TutorialData>(newTutorial, Application.persistentDataPath + "/tutorial.txt");
        Serializer.SaveSerializableObjectToFile<TutorialData>(newTutorial, Application.persistentDataPath + "/BackupTutorial.txt");

		playerData = newSavedData;
		missionsManager = newMissionsManager;
		tutorialData = newTutorial;
	}

	public void restoreDataBackUp()
	{
		// There is no try here, so a failed load goes to the caller. After loading, SaveGameData
		// writes the restored data to both the primary and the backup files. It also writes the
		// current selected index into the restored playerData, replacing the index read from the
		// backup.
		playerData = Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(Application.persistentDataPath + "/BackupSavedCars.txt");
		missionsManager = Serializer.LoadSerializableObjectFromFile<DailyMissionManager>(Application.persistentDataPath + "/BackupMissions.txt");
		tutorialData = Serializer.LoadSerializableObjectFromFile<TutorialData>(Application.persistentDataPath + "/BackupTutorial.txt");
		SaveGameData();
	}

	public void increasePlayerStandarGold(int amount)
	{
		// Positive amounts are credited; zero and negative amounts debit the absolute value, so
		// -50 debits 50 silver.
		if (amount > 0)
			Unibiller.CreditBalance("silver", amount);
		else
			Unibiller.DebitBalance("silver", amount * -1);

		// The top panel is found by tag and refreshed only if one is in the scene; the save runs
		// either way.
		GameObject topPanel = GameObject.FindWithTag("Top Panel");
		if (topPanel != null)
		{
			TopPanelMenu topPanelMenu = topPanel.GetComponent<TopPanelMenu>();
			topPanelMenu.CheckGold();
		}
		SaveGameData();
	}

	public void increasePlayerPremiumGold(int amount)
	{
		// Uses the same sign rule as the standard currency, applied to "gold".
		if (amount > 0)
			Unibiller.CreditBalance("gold", amount);
		else
			Unibiller.DebitBalance("gold", amount * -1);

		GameObject topPanel = GameObject.FindWithTag("Top Panel");
		if (topPanel != null)
		{
			TopPanelMenu topPanelMenu = topPanel.GetComponent<TopPanelMenu>();
			topPanelMenu.CheckGold();
		}
		SaveGameData();
	}

	public void setUserSelectedCar(int index)
	{
		// An index outside userAvailableCars throws here, before the stored index or the save data
		// change.
		userSelectedCar = userAvailableCars [index];
		// The private index and the saved value are kept equal, so the next save and the next load
		// pick the same car.
		playerData.userSelectedCar = _userSelectedCarIndex = index;
		Singleton<PersistentValues>.Instance.SaveGameData();
	}

	/// <summary>
	/// Every purchased car whose ModelName matches gets the decal. Nothing is saved here; the
	/// change reaches disk with the next SaveGameData call.
	/// </summary>
	public void makeDecalPurchased(string carName, string decal)
	{
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			if (playerData.purchasedCars[i].ModelName == carName)
				playerData.purchasedCars[i].purchasedDecals.Add(decal);
		}
	}
	
	/// <summary>
	/// Returns true as soon as any car with a matching ModelName lists the decal. Returns false if
	/// none does, including when no car matches.
	/// </summary>
	public bool isDecalPurchased(string carName, string decal)
	{
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			if (playerData.purchasedCars[i].ModelName == carName)
				foreach(string d in playerData.purchasedCars[i].purchasedDecals)
				{
					if(d == decal)
						return true;
				}
		}
		return false;
	}

	/// <summary>
	/// Sets the fitted decal on every matching car, then saves.
	/// </summary>
	public void setCarDecal(string carName, string decal)
	{
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			if (playerData.purchasedCars[i].ModelName == carName)
				playerData.purchasedCars[i].fittedDecal = decal;
		}
		Singleton<PersistentValues>.Instance.SaveGameData();
	}
	
	/// <summary>
	/// Returns the decal of the first matching car, or "None" when no car has that ModelName.
	/// </summary>
	public string getCarDecal(string carName)
	{
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			if (playerData.purchasedCars[i].ModelName == carName)
				return playerData.purchasedCars[i].fittedDecal;
		}
		return "None";
	}
	
	/// <summary>
	/// color may be on either scale, 0 to 1 or 0 to 255; it is saved on the 0 to 255 scale.
	/// </summary>
	public void setCarColor(string carName, Color color)
	{
		// After conversion the channels are treated as 0 to 1 and scaled, so (1, 0.2, 0) is stored
		// as (255, 51, 0).
		color = ColorUtilities.convert_if_255_format(color);
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			if (playerData.purchasedCars[i].ModelName == carName)
				playerData.purchasedCars[i].carColor = new CarColor(Mathf.RoundToInt(color.r * 255),Mathf.RoundToInt(color.g * 255),Mathf.RoundToInt(color.b * 255));
		}
		Singleton<PersistentValues>.Instance.SaveGameData();
	}
	
	/// <summary>
	/// Builds a Color from the stored Red, Green and Blue as they are, and Unity's three-argument
	/// constructor gives alpha 1. With no matching car, it returns the default entry of the
	/// constant color list.
	/// </summary>
	public Color getCarColor(string carName)
	{
		for (int i = 0; i < playerData.purchasedCars.Count; i++)
		{
			if (playerData.purchasedCars[i].ModelName == carName)
				return new Color(playerData.purchasedCars[i].carColor.Red,playerData.purchasedCars[i].carColor.Green,playerData.purchasedCars[i].carColor.Blue);
		}
		return ConstantValues.CAR_COLOR_LIST[ConstantValues.DEFAULT_CAR_COLOR_NUMBER];
	}

	/// <summary>
	/// index must be valid in both userAvailableCars and playerData.purchasedCars, and both entries
	/// must describe the same car, which Awake's loading order provides. Purchased stages for all
	/// seven upgrade types are applied first, then the fitted upgrade for each type.
	/// </summary>
	public void configureCar(int index)
	{
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.BODY, playerData.purchasedCars[index].purchasedBody);
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.ENGINE, playerData.purchasedCars[index].purchasedEngine);
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.INTAKE, playerData.purchasedCars[index].purchasedIntake);
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.NITRO, playerData.purchasedCars[index].purchasedNitro);
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.TIRES, playerData.purchasedCars[index].purchasedTires);
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.TRANSMISION, playerData.purchasedCars[index].purchasedTransmition);
		userAvailableCars[index].setPurchasedUpgradeStage(BaseUpgrade.TYPE.TURBO, playerData.purchasedCars[index].purchasedTurbo);

		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.BODY, playerData.purchasedCars[index].fittedBody);
		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.ENGINE, playerData.purchasedCars[index].fittedEngine);
		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.INTAKE, playerData.purchasedCars[index].fittedIntake);
		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.NITRO, playerData.purchasedCars[index].fittedNitro);
		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.TIRES, playerData.purchasedCars[index].fittedTires);
		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.TRANSMISION, playerData.purchasedCars[index].fittedTransmition);
		userAvailableCars[index].setFittedUpgrade(BaseUpgrade.TYPE.TURBO, playerData.purchasedCars[index].fittedTurbo);
	}

	void OnApplicationQuit()
	{
		SaveGameData();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Saves only when the application is being paused, not when it resumes.
		if (pauseStatus)
		{
			SaveGameData();
		}
	}

	/// <summary>
	/// Reloads the standard cars and sorts them with the same first-match rule as Awake, adding to
	/// whatever the tier lists already hold.
	/// </summary>
	public void ForceTierLoading()
	{
		ScriptableCar[] cars = Resources.LoadAll<ScriptableCar>("Cars/standard");
		
		for (int i = 0; i < cars.Length; i++)
		{
			if (cars[i].name.IndexOf("t1") > -1)
			{
				Tier1Cars.Add(cars[i]);
			}
			else if (cars[i].name.IndexOf("t2") > -1)
			{
				Tier2Cars.Add(cars[i]);
			}
			else if (cars[i].name.IndexOf("t3") > -1)
			{
				Tier3Cars.Add(cars[i]);
			}
		}
	}

	/// <summary>
	/// GARAGE is 0 and the rest follow as 1 to 4, so a new currentEnviroment field starts as
	/// GARAGE.
	/// </summary>
	public enum CurrentEnviroment
	{
		GARAGE = 0,
		CARDEALER,
		RIO,
		TOKYO,
		DUBAI
	}
}
