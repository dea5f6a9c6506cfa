/*
 * Main garage menu. On each activation it puts the selected car on display and works out which
 * popups to show: stats, upgrades, tutorial, fuel, XP, data error and imported items. It then
 * hands queued imported cars to the garage and queued parts to the upgrades manager.
 * checkImportedPart can also be called from ImportManager while this menu is current. It relies on
 * _persistentValues, which is only set in OnMenuActivated.
 */
using UnityEngine;

public class MainMenuController : Menu {
	public SpawnerRotation spawnerRotation;
	public MenuManager manager;
	private GameObject carModel;
	private PersistentValues _persistentValues;

	public statsPanelController statsPanel;
    public GameObject WatchAdFuelPopUp;

	bool _showedImportedPopup = false;
 
	public void ModifySoftIncome(int amnt)
	{
		_persistentValues.increasePlayerStandarGold(amnt);
	}
	public void ModifyHardIncome(int amnt)
	{
		_persistentValues.increasePlayerPremiumGold(amnt);
	}

	public override void OnMenuActivated ()
	{
		_showedImportedPopup = false;
		_persistentValues = PersistentValues.Instance;
		_persistentValues.currentEnviroment = PersistentValues.CurrentEnviroment.GARAGE;
		spawnerRotation.putCarOnSpawner(_persistentValues.userSelectedCarIndex, true);
		// Stats are hidden only during the tutorial before the first car is bought.
		if(!PersistentValues.Instance.tutorialData.isTutorial || (PersistentValues.Instance.tutorialData.isTutorial && PersistentValues.Instance.tutorialData.boughtCar))
		{
			statsPanel.fillCarValues(_persistentValues.userSelectedCar);
			if(!statsPanel.gameObject.activeInHierarchy)
				statsPanel.gameObject.SetActive(true);
		}else{
			statsPanel.gameObject.SetActive(false);
		}
		// The upgrades popup is considered only after at least three races, and shown only when
		// something can be bought.
		if(AvailableUpgrades.Instance.racessPlayed >= 3){
			AvailableUpgrades.Instance.calculateUpgrades();
			if(AvailableUpgrades.Instance.purchasableAmount > 0)
				AvailableUpgrades.Instance.showPopup();
		}
		
		// Only the first unfinished tutorial step shows its popup, in the order train, crew, then
		// upgrades. The upgrades popup is flagged and saved so it shows once.
		if(PersistentValues.Instance.tutorialData.isTutorial && PersistentValues.Instance.tutorialData.boughtCar){
			if(!PersistentValues.Instance.tutorialData.playedTrain){
				GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(9);
			
			}else if(!PersistentValues.Instance.tutorialData.playedCrew){
				GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(12);
			}else if(!PersistentValues.Instance.tutorialData.boughtUpgrades && !PersistentValues.Instance.tutorialData.showedUpgradesPopUp){
				GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(14);
				PersistentValues.Instance.tutorialData.showedUpgradesPopUp = true;
				PersistentValues.Instance.SaveGameData();
			}
		}
		
        // The first time fuel reaches zero, a single free refill popup is shown and flagged. After
        // that, fuel of 1 or less always shows the ad popup, and 2 or 3 shows it half the time.
        if (_persistentValues.playerData.fuelAvailable <= 3) {
            if (!_persistentValues.tutorialData.gaveFreeFuelRefill) {
                if (_persistentValues.playerData.fuelAvailable <= 0) {
                    Debug.Log("Giving free fuel");
                    PersistentValues.Instance.tutorialData.gaveFreeFuelRefill = true;
                    PersistentValues.Instance.SaveGameData();
                    GameObject.Find("TutorialManager").GetComponent<TutorialManager>().PopUpGivingFreeFuel.SetActive(true);
                }
            } else {
                if (_persistentValues.playerData.fuelAvailable <= 1) {
                    Debug.Log("FUEL: " + _persistentValues.playerData.fuelAvailable + ", MUST show POP UP!");
                    WatchAdFuelPopUp.SetActive(true);
                } else {
                    // The upper bound of the int overload is exclusive, so this is 0 or 1.
                    int randomChoice = Random.Range(0, 2);
                    if (randomChoice == 0) {
                        Debug.Log("Random Success! Showing POP UP!");
                        WatchAdFuelPopUp.SetActive(true);
                    } else {
                        Debug.Log("Random Failed! Not Showing POP UP!");
                    }
                }
            }

        }

		// XP is handed over once and then cleared, so a later activation does not grant it again.
		if(_persistentValues.hasToGiveXP){
			manager.increasePlayerXP(_persistentValues.xpToGive);
			_persistentValues.hasToGiveXP = false;
			_persistentValues.xpToGive = 0;
		}
		if(_persistentValues.haveToLogError){
			ModalWindow.Instance().ShowPopup("Data Corruption", _persistentValues.errorMessage,null,null,"OK", "Ok");	
		}
		
		// Every queued car goes to the garage, but only the first is announced. The flag set here
		// keeps the part popup from appearing in the same activation.
		if(_persistentValues.importedCars.Count >= 1){
			for(int i = 0; i < _persistentValues.importedCars.Count; i++){
				manager.garageManager.newCarArrived(_persistentValues.importedCars[i]);
			}
			_showedImportedPopup = true;
			ImportManager.ImportedCar firstCar = _persistentValues.importedCars[0];
			_persistentValues.importedCars.Clear();
			manager.importedCarPopup.showPopup(firstCar);
		}
		checkImportedPart();
	}
	
	/// <summary>
	/// Attaches every queued part. The queue is only cleared, and the first part announced, when no
	/// car popup was shown. Otherwise the parts stay queued for a later check.
	/// </summary>
	public void checkImportedPart(){
		if(_persistentValues.importedParts.Count >= 1){
			for(int i = 0; i < _persistentValues.importedParts.Count; i++){
				manager.upgradesManager.attachUpgrade(_persistentValues.importedParts[i]);
			}
			if(!_showedImportedPopup)
			{
				ImportManager.ImportedPart firstPart = _persistentValues.importedParts[0];
				_persistentValues.importedParts.Clear();
			 	manager.importedPartPopup.ShowPopup(firstPart.carName, firstPart.upgType, firstPart.upgradeLevel);			
			}
		}			
	}
}
