/*
 * Tracks timed imports of car parts and whole cars, plus the fuel refill timer, and delivers each
 * item once its delivery time has passed. Start copies the saved car list into a local list and
 * starts a coroutine that calls UpdateTimes once a second. Parts live only in the saved
 * importingParts list, which GetTimeFor removes from on arrival. Cars are polled from the local
 * copy, while the saved list keeps them until UnRegisterCar runs. Arrived items are handed to the
 * menus straight away or queued in PersistentValues.importedParts and importedCars, which
 * MainMenuController reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;

public class ImportManager : Singleton<ImportManager> {
	#region Parts
	/// <summary>
	/// One queued part upgrade. It counts as delivered once the time since purchasedDate reaches
	/// deliveryTime. Entries are matched by carName, upgType and upgradeLevel, not by date.
	/// </summary>
	[Serializable]
	public struct ImportedPart {
		public DateTime purchasedDate;
		public TimeSpan deliveryTime;
		public BaseUpgrade.TYPE upgType;
		public string carName;
		public int upgradeLevel;
		public ImportedPart(DateTime purchased, TimeSpan delivery, string carName, BaseUpgrade.TYPE part, int level) {
			this.purchasedDate = purchased;
			this.deliveryTime = delivery;
			this.carName = carName;
			this.upgType = part;
			this.upgradeLevel = level;
		}
	}
	#endregion

	#region Cars
	/// <summary>
	/// One queued car purchase. completeName is the key that UnRegisterCar and getImportedCarByName
	/// match on; carName is not used for matching.
	/// </summary>
	[Serializable]
	public struct ImportedCar {
		public DateTime purchasedDate;
		public TimeSpan deliveryTime;
		public string completeName;
		public string carName;
		public CarColor carColor;
		public ImportedCar(DateTime purchased, TimeSpan delivery, string completeName, string carName, CarColor carColor) {
			this.purchasedDate = purchased;
			this.deliveryTime = delivery;
			this.completeName = completeName;
			this.carName = carName;
			this.carColor = carColor;
		}
	}
	#endregion

	private GameObject interfaceCanvas;
	/// <summary>
	/// Local copy of the cars still being polled. A delivered car leaves this list at once but
	/// stays in the saved list.
	/// </summary>
	private List<ImportedCar> _importingCars = new List<ImportedCar>();
	private int FuelWaitTimeSeconds = 15;
	
	void Start () {
		interfaceCanvas = GameObject.FindWithTag("MainInterfaceCanvas");
		PersistentValues.Instance.playerData.importingParts = PersistentValues.Instance.playerData.importingParts;
		// The copy is made before the coroutine starts, so the first tick already sees every saved
		// car.
		_importingCars = new List<ImportedCar>(PersistentValues.Instance.playerData.importingCars);
		StartCoroutine(DelayedUpdate());
	}

	/// <summary>
	/// Ticks once a second for as long as this component's coroutines run; the one-second step is
	/// why an arrival can lag its due time by up to a second.
	/// </summary>
	IEnumerator DelayedUpdate() {
		while(true)
		{
			yield return new WaitForSeconds(1f);
			UpdateTimes();
		}
	}

	private void UpdateTimes() {
		// Backwards, as a delivered entry is removed from its list while the loop walks it.
		for(int i = PersistentValues.Instance.playerData.importingParts.Count - 1; i >= 0; i--){
			GetTimeFor(PersistentValues.Instance.playerData.importingParts[i]);
		}
		for(int i = _importingCars.Count - 1; i >= 0; i--){
			GetTimeFor(_importingCars[i]);
		}
		// Fuel is only counted up while the tank is below its limit.
		if(PersistentValues.Instance.playerData.fuelAvailable < PersistentValues.Instance.fuelTankLimit)
			GetFuelTime();
	}

	#region Register
	/// <summary>
	/// Refuses a second import of the same car, part type and level. A different level of the same
	/// part on the same car is still accepted.
	/// </summary>
	public bool RegisterImport(ImportedPart part){
		if(PersistentValues.Instance.playerData.importingParts.Exists( c => c.carName == part.carName && c.upgType == part.upgType && c.upgradeLevel == part.upgradeLevel )){
			return false;
		}
		PersistentValues.Instance.playerData.importingParts.Add(part);
		return true;
	}
	/// <summary>
	/// Removes at most one entry matching car, type and level, and returns true in either case.
	/// </summary>
	public bool UnRegisterPart(ImportedPart part)
	{
		bool found = false;
		ImportedPart impToDel = new ImportedPart();
		foreach(ImportedPart imp in PersistentValues.Instance.playerData.importingParts)
		{
			if(imp.upgType == part.upgType && imp.upgradeLevel == part.upgradeLevel && imp.carName == part.carName)
			{
				found = true;
				impToDel = imp;
				break;
			}
		}
		if(found)
		{
			PersistentValues.Instance.playerData.importingParts.Remove(impToDel);
			found = false;
		}
		return true;
	}
	public bool RegisterImport(ImportedCar car){
		// Contains uses the struct's field-by-field equality, purchase date included, so the same
		// car bought at two different times counts as two imports.
		if( PersistentValues.Instance.playerData.importingCars.Contains(car)){
			return false;
		}

		// Added to both lists so the saved data and the polling list agree.
		PersistentValues.Instance.playerData.importingCars.Add(car);
		_importingCars.Add(car);
		return true;
	}
	/// <summary>
	/// Removes every entry with the given complete name; the loops run backwards so that a removal
	/// skips no entry.
	/// </summary>
	public bool UnRegisterCar(string completeName){
		for(int i = PersistentValues.Instance.playerData.importingCars.Count - 1; i >= 0; i--)
		{
			if(PersistentValues.Instance.playerData.importingCars[i].completeName == completeName){
				PersistentValues.Instance.playerData.importingCars.Remove(PersistentValues.Instance.playerData.importingCars[i]);
			}
		}
		for(int i = _importingCars.Count - 1; i >= 0; i--)
		{
			if(_importingCars[i].completeName == completeName){
				_importingCars.Remove(_importingCars[i]);
			} 
		}
		return true;
	}
	#endregion

	#region GetUpdate
	
	/// <summary>
	/// Works out the time left as deliveryTime minus the time since purchase. For example, a
	/// one-hour delivery bought 61 minutes ago has minus one minute left, so it arrives. On arrival
	/// the part is announced, removed from the saved list and applied to its car, and the game is
	/// saved.
	/// </summary>
	private void GetTimeFor(ImportedPart part)
	{
		TimeSpan timeSpent = DateTime.Now.Subtract(part.purchasedDate);
		TimeSpan timeLeft;
		timeLeft = part.deliveryTime.Subtract(timeSpent);	
		if(timeLeft.TotalSeconds <= 0){
			PartArrivedNotification(part);
			// Removing by value drops the first equal entry, which is this part, since UpdateTimes
			// walks the list backwards.
			PersistentValues.Instance.playerData.importingParts.Remove(part);
			// Selects the part's car. When several entries share the name, the last one wins, and
			// the player's selection stays changed afterwards.
			for(int i = 0; i < PersistentValues.Instance.userAvailableCars.Count; i++){
				if(PersistentValues.Instance.userAvailableCars[i].CarName == part.carName){
					PersistentValues.Instance.setUserSelectedCar(i);
				}
			}
			// This runs after the selection loop, so userSelectedCar and userSelectedCarIndex
			// below refer to the part's car.
			PersistentValues.Instance.userSelectedCar.setPurchasedUpgradeStage(part.upgType,part.upgradeLevel);
			PersistentValues.Instance.userSelectedCar.setFittedUpgrade(part.upgType,part.upgradeLevel);
			PersistentValues.Instance.userSelectedCar.calculateFittedRating();
			// Mirrors the level into the per-car saved record, as purchased and fitted; part types
			// not listed here are only applied through the selected car.
			if(part.upgType == BaseUpgrade.TYPE.BODY){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedBody = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedBody = part.upgradeLevel;
			}else if(part.upgType == BaseUpgrade.TYPE.ENGINE){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedEngine = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedEngine = part.upgradeLevel;
			}else if(part.upgType == BaseUpgrade.TYPE.INTAKE){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedIntake = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedIntake = part.upgradeLevel;
			}else if(part.upgType == BaseUpgrade.TYPE.NITRO){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedNitro = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedNitro = part.upgradeLevel;
			}else if(part.upgType == BaseUpgrade.TYPE.TIRES){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedTires = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedTires = part.upgradeLevel;
			}else if(part.upgType == BaseUpgrade.TYPE.TRANSMISION){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedTransmition = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedTransmition = part.upgradeLevel;
			}else if(part.upgType == BaseUpgrade.TYPE.TURBO){
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].purchasedTurbo = part.upgradeLevel;
				PersistentValues.Instance.playerData.purchasedCars[PersistentValues.Instance.userSelectedCarIndex].fittedTurbo = part.upgradeLevel;
			}
			
			PersistentValues.Instance.SaveGameData();
			
			if(PersistentValues.Instance.tutorialData.isTutorial && !PersistentValues.Instance.tutorialData.boughtUpgrades){
				PersistentValues.Instance.tutorialData.boughtUpgrades = true;
			}
		}				
	}
	/// <summary>
	/// Only the local list is trimmed here; the saved importingCars list keeps the car until
	/// UnRegisterCar removes it.
	/// </summary>
	private void GetTimeFor(ImportedCar car){
		TimeSpan timeSpent = DateTime.Now.Subtract(car.purchasedDate);
		TimeSpan timeLeft;
		
		timeLeft = car.deliveryTime.Subtract(timeSpent);
		
		if(timeLeft.TotalSeconds <= 0){
			CarArrivedNotification(car);
			_importingCars.Remove(car);
		}
	}
	/// <summary>
	/// Matches on completeName. List.Find on a struct list returns a default ImportedCar, with null
	/// strings, when nothing matches.
	/// </summary>
	public ImportedCar getImportedCarByName(string carName){
		return PersistentValues.Instance.playerData.importingCars.Find(x => x.completeName.ToString() == carName);
	}
	/// <summary>
	/// The result goes negative once the car is overdue. For example, a two-hour delivery bought 30
	/// minutes ago has 1 h 30 min left.
	/// </summary>
	public TimeSpan GetTimeLeft(ImportManager.ImportedCar car){
		TimeSpan timeSpent = DateTime.Now.Subtract(car.purchasedDate);
		return car.deliveryTime.Subtract(timeSpent);
	}
	public TimeSpan GetTimeLeft(ImportedPart part){
		TimeSpan timeSpent = DateTime.Now.Subtract(part.purchasedDate);
		return part.deliveryTime.Subtract(timeSpent);
	}
	/// <summary>
	/// Compares the part type's enum name case-insensitively, so "engine" matches ENGINE. It
	/// returns the first queued part of that type for any car, or an all-default ImportedPart if
	/// none is queued.
	/// </summary>
	public ImportedPart getUpgradeByName(string name)
	{
		for(int i = 0; i < PersistentValues.Instance.playerData.importingParts.Count; i++){
			if(PersistentValues.Instance.playerData.importingParts[i].upgType.ToString().ToLower() == name.ToLower() ){
				return PersistentValues.Instance.playerData.importingParts[i];
			}
		}
		return new ImportedPart();
	}
	#endregion
	
	/// <summary>
	/// Attached straight away when the upgrades menu or the main menu is open; otherwise the part is
	/// queued in importedParts for the main menu to pick up when it opens.
	/// </summary>
	private void PartArrivedNotification (ImportedPart part)
	{
		// Set when a menu has taken the part, so it is not queued a second time.
		bool showPopup = false;
		// The canvas is looked up again here when Start did not find it.
		if(interfaceCanvas == null)
			interfaceCanvas = GameObject.FindWithTag("MainInterfaceCanvas");
		if(interfaceCanvas != null){
			MenuManager manager = interfaceCanvas.GetComponent<MenuManager>();
			if(manager != null){
				if(manager.currentMenu.GetType() == typeof(UpgradesMenuController)){
					manager.upgradesManager.attachUpgrade(part);
					showPopup = true;
				}else if(manager.currentMenu.GetType() == typeof(MainMenuController)) {
					// Queued first because checkImportedPart reads the queue and attaches every
					// part in it.
					PersistentValues.Instance.importedParts.Add(part);
					((MainMenuController)manager.currentMenu).checkImportedPart();
					showPopup = true;
				}
			}	
		}
		if(!showPopup)
			PersistentValues.Instance.importedParts.Add(part);
	}
	/// <summary>
	/// Only queued; MainMenuController passes queued cars to the garage the next time it is
	/// activated.
	/// </summary>
	private void CarArrivedNotification (ImportedCar car)
	{
		PersistentValues.Instance.importedCars.Add(car);
	}

	/// <summary>
	/// Converts the elapsed time since fuelSpentTime into whole refill units. For example, with a
	/// refill time of 600 s and 1500 s elapsed, the loop runs twice, so 2 units are added and 300 s
	/// remain.
	/// </summary>
	private void GetFuelTime() {
		TimeSpan timeSpent = (DateTime.Now - PersistentValues.Instance.playerData.fuelSpentTime);
		int secondsPassed = (int)timeSpent.TotalSeconds;
		int secondsNeded = (int)ConstantValues.FUEL_REFILL_TIME.TotalSeconds;
		if(secondsPassed >= secondsNeded){
			int quotaForFuel = 0;
			// Works out the same result as integer division and remainder.
			while(secondsPassed >= secondsNeded)
			{
				secondsPassed = secondsPassed -secondsNeded;
				quotaForFuel++;
			}
			// The leftover seconds are kept: the next period started that many seconds ago.
			PersistentValues.Instance.playerData.fuelSpentTime = DateTime.Now;
			if(secondsPassed > 0)
				PersistentValues.Instance.playerData.fuelSpentTime = PersistentValues.Instance.playerData.fuelSpentTime.AddSeconds(-secondsPassed);
			PersistentValues.Instance.playerData.fuelAvailable = PersistentValues.Instance.playerData.fuelAvailable + quotaForFuel;
			// Clamped so that a long absence cannot overfill the tank.
			if(PersistentValues.Instance.playerData.fuelAvailable > PersistentValues.Instance.fuelTankLimit)
				PersistentValues.Instance.playerData.fuelAvailable = PersistentValues.Instance.fuelTankLimit;
		}
	}

}
