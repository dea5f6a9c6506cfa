/*
 * Drives the dealer screen for one car. On activation it finds the selected car, shows at most one
 * of the buy, importing or drive panels, and fills in stats and prices. Buying asks for
 * confirmation, takes normal or premium gold, registers a timed import and starts a one-second
 * timer that counts down on the label until the drive panel replaces it. Paying the import cost in
 * premium gold skips the wait, adds the car to the player's cars and selects it. Closing the menu
 * cancels the timer.
 */
using UnityEngine;
using System;
using Fabric;

public class ShowRoom : Menu {

	public Color defaultCarColor;
	public UnityEngine.UI.Text carScoreLabel;

	public MenuManager manager;
	public SpawnerRotation carSpawn;
	public CarDealerSelectorController selector;
	/// <summary>
	/// The car this screen is about; the buy, import and drive actions all read it.
	/// </summary>
	private ScriptableCar showingCar;

	private Color _carColor = ConstantValues.CAR_COLOR_LIST[ConstantValues.DEFAULT_CAR_COLOR_NUMBER];

	public GameObject BuyBothIncomePanel;
	public GameObject BuyOnlyPremiumPanel;
	public GameObject BuyOnlyNormalPanel;
	public GameObject ImportingPanel;
	public GameObject DriveCarPanel;

	public UnityEngine.UI.Text importingTimeLabel;
	public UnityEngine.UI.Text normalPriceField, premiumPriceField;

	public statsPanelController statsPanel;
	public ImportedPopup importCarPopup;

	/// <summary>
	/// Set just before the confirmation popup opens, so MakeCarPurchased knows which currency to
	/// charge.
	/// </summary>
	private bool _premiumPurchased = false;
	private ModalWindow modalWindow;
	private UnityEngine.Events.UnityAction purchaseCarAction;
	private UnityEngine.Events.UnityAction cancelPurchaseAction;

	private TimeSpan timeToDeliver;
	private ImportManager.ImportedCar importingCar;

	public override void OnMenuActivated() {
		base.OnMenuActivated();

		modalWindow = ModalWindow.Instance ();
		purchaseCarAction = new UnityEngine.Events.UnityAction (MakeCarPurchased);
		cancelPurchaseAction = new UnityEngine.Events.UnityAction (doNothing);

		// The selector's tier names the list searched, in the tutorial too for a car of tier 2 or 3.
		if (!PersistentValues.Instance.tutorialData.isTutorial || selector.selectedCarTier != 1) {
			// A tier outside 1 to 3 leaves showingCar holding what it held before this activation.
			if (selector.selectedCarTier == 1) {
				showingCar = PersistentValues.Instance.Tier1Cars.Find (x => x.CarName == selector.selectedCar);
			}
			else if (selector.selectedCarTier == 2) {
				showingCar = PersistentValues.Instance.Tier2Cars.Find (x => x.CarName == selector.selectedCar);
			}  
			else if (selector.selectedCarTier == 3) {
				showingCar = PersistentValues.Instance.Tier3Cars.Find (x => x.CarName == selector.selectedCar);
			}  
		} else {
			showingCar = PersistentValues.Instance.Tier1Cars.Find (x => x.CarName == selector.selectedCar);
		}

		// All five panels start hidden, and the checks below turn on at most one. An unowned car
		// with no pending import and both costs zero shows none of them.
		BuyBothIncomePanel.SetActive (false);
		BuyOnlyNormalPanel.SetActive (false);
		BuyOnlyPremiumPanel.SetActive (false);
		ImportingPanel.SetActive (false);
		DriveCarPanel.SetActive (false);

		if (PersistentValues.Instance.userAvailableCars.Find(a => a.CarName == showingCar.CarName) == null) {
			//Check other cases
			ImportManager.ImportedCar importCar = ImportManager.Instance.getImportedCarByName(showingCar.name);
			// The code treats a non-null carName as a pending import. That case takes precedence
			// over the buy panels and restarts the per-second countdown.
			if (importCar.carName != null) {
				ImportingPanel.SetActive(true);
				InvokeRepeating ("updateImportTimer", 1.0f, 1.0f);
			}
			else if (showingCar.NormalCost > 0 && showingCar.PremiumCost > 0) {
				BuyBothIncomePanel.SetActive(true);
			}
			else if (showingCar.NormalCost > 0 && showingCar.PremiumCost == 0) {
				BuyOnlyNormalPanel.SetActive(true);
			}
			else if (showingCar.NormalCost == 0 && showingCar.PremiumCost > 0) {
				BuyOnlyPremiumPanel.SetActive(true);
			}
		} else {
			DriveCarPanel.SetActive(true);
		}

		// The chosen color resets to the inspector default on each activation, so a color picked
		// for an earlier car does not carry over.
		_carColor = defaultCarColor;

		if (showingCar != null) {
			fillCarValues ();
		}
	}

	private void fillCarValues() {
		statsPanel.fillCarValues (showingCar);

		normalPriceField.text = "" + showingCar.NormalCost;
		premiumPriceField.text = "" + showingCar.PremiumCost;

		carScoreLabel.text = "" + showingCar.FittedRating;

	}

	/// <summary>
	/// Expects three comma-separated integers, each passed straight in as a Color component, and a
	/// part that is not an integer makes int.Parse throw. Any other count keeps the current color,
	/// and the spawner is recolored either way.
	/// </summary>
	public void setCarColor(string color) {
		string[] carColor = color.Split (',');
		if (carColor != null && carColor.Length == 3) {
			_carColor = new Color (int.Parse (carColor [0]), int.Parse (carColor [1]), int.Parse (carColor [2]));
		}

		carSpawn.setCarColor (_carColor);
	}

	public void buyCarWithNormal() {
		// A car costing exactly the player's gold can be bought. The No button runs doNothing.
		// With too little gold, an OK-only notice appears instead.
		if (showingCar.NormalCost <= PersistentValues.Instance.PlayerStandarGold) {
			_premiumPurchased = false;
			modalWindow.ShowPopup ("Buy Car", "Do you want to buy this car?",
			                     cancelPurchaseAction,
			                     purchaseCarAction,
			                     "No",
			                     "Yes!");
		}
		else {
			modalWindow.ShowPopup ("Buy Car", "Not Enough Money",
			                     null,
			                     null,
			                     string.Empty,
			                     "OK");
		}
	}

	public void buyCarWithPremium() {
		if (showingCar.PremiumCost <= PersistentValues.Instance.PlayerPremiumGold) {
			_premiumPurchased = true;
			modalWindow.ShowPopup ("Buy Car", "Do you want to buy this car?",
			                     cancelPurchaseAction,
			                     purchaseCarAction,
			                     "No",
			                     "Yes!");
		}
		else {
			modalWindow.ShowPopup ("Buy Car", "Not Enough Money",
			                     null,
			                     null,
			                     string.Empty,
			                     "OK");
		}
	}

	/// <summary>
	/// Runs from the popup's Yes button. Charges the currency chosen by the buy call before it,
	/// swaps the buy panels for the importing panel and starts the countdown. It then records an
	/// import starting now, built from the car's day, hour, minute and second fields, with the
	/// chosen color truncated to integer components.
	/// </summary>
	private void MakeCarPurchased() {
		if(_premiumPurchased) {
			PersistentValues.Instance.increasePlayerPremiumGold(-showingCar.PremiumCost);
		}
		else {
			PersistentValues.Instance.increasePlayerStandarGold(-showingCar.NormalCost);
		}

		BuyBothIncomePanel.SetActive (false);
		BuyOnlyNormalPanel.SetActive (false);
		BuyOnlyPremiumPanel.SetActive (false);
		ImportingPanel.SetActive (true);
		InvokeRepeating ("updateImportTimer", 1.0f, 1.0f);

		TimeSpan importTime = new TimeSpan (showingCar.DaysToImport, showingCar.HoursToImport, showingCar.MinutesToImport, showingCar.SecondsToImport);
		CarColor carCol = new CarColor ((int) _carColor.r,(int) _carColor.g,(int)  _carColor.b);
		ImportManager.ImportedCar carImport = new ImportManager.ImportedCar (System.DateTime.Now, importTime, showingCar.name, showingCar.BaseStats.CarLargeName, carCol);

		ImportManager.Instance.RegisterImport (carImport);

		// Offers delivery right away for ImportCost; accepting goes through deliverNow.
		importCarPopup.showPopup(showingCar.ImportCost, DateTime.Now, importTime, deliverNow, null);
	}


	public void showImporCarPopup(){

		// Reopens the same offer for an import already running, using its stored purchase time and
		// duration.
		ImportManager.ImportedCar importCar = ImportManager.Instance.getImportedCarByName(showingCar.name);


		importCarPopup.showPopup(showingCar.ImportCost, importCar.purchasedDate, importCar.deliveryTime, deliverNow, null);
	}

	private void deliverNow(){
		// Import costs are paid in premium gold only, and a price equal to the balance is
		// accepted.
		if (showingCar.ImportCost > PersistentValues.Instance.PlayerPremiumGold) {
			modalWindow.ShowPopup ("Importar Coche", "No tienes suficiente dinero",
			                     null,
			                     null,
			                     string.Empty,
			                     "ACEPTAR");
		}
		else {
			modalWindow.ShowPopup ("Importar Coche", "Esta accion costara\n " + showingCar.ImportCost + " de oro.",
			                     null,
			                     confirmImport,
			                     string.Empty,
			                     "ACEPTAR");
		}
	}

	private void confirmImport(){
		PersistentValues.Instance.increasePlayerPremiumGold(-showingCar.ImportCost);

		// The owned car is the asset loaded from Cars/standard under the car's asset name, marked
		// purchased before it joins the available list.
		ScriptableCar carGenerate =  Resources.Load ("Cars/standard/" + showingCar.name) as ScriptableCar;
		carGenerate.Purchased = true;
		PersistentValues.Instance.userAvailableCars.Add (carGenerate);
		Car finishedCar = new Car (showingCar.name, showingCar.CarName, new CarColor ((int)_carColor.r, (int)_carColor.g, (int)_carColor.b));
		PersistentValues.Instance.playerData.purchasedCars.Add (finishedCar);
		// Delivered now: the pending import goes, so the car does not arrive a second time.
		ImportManager.Instance.UnRegisterCar (showingCar.name);

		// The car was just appended, so the last index selects it.
		PersistentValues.Instance.setUserSelectedCar (PersistentValues.Instance.userAvailableCars.Count - 1);

		BuyBothIncomePanel.SetActive (false);
		BuyOnlyNormalPanel.SetActive (false);
		BuyOnlyPremiumPanel.SetActive (false);
		ImportingPanel.SetActive (false);
		DriveCarPanel.SetActive(true);

		manager.GoBack ();
	}

	public void DriveCar() {
		// Selects the owned car with the same asset name and hands it to the spawner as a player
		// car. With several matches, each is handed over in turn and the last stays selected.
		for (int i = 0; i < PersistentValues.Instance.userAvailableCars.Count; i++) {
			if (PersistentValues.Instance.userAvailableCars[i].name == showingCar.name) {
				PersistentValues.Instance.setUserSelectedCar(i);
				manager.spawner.putCarOnSpawner(i, true);
			}
		}
		manager.GoToMainMenu();
	}

	private void doNothing() {
	}

	private void updateImportTimer() {

		// The import is re-read on each tick. Once it is gone, the tick does nothing, but the
		// repeating call keeps running.
		importingCar = ImportManager.Instance.getImportedCarByName(showingCar.name);
		if (importingCar.carName != null) {
			timeToDeliver = ImportManager.Instance.GetTimeLeft (importingCar);
			// At zero or less, the countdown stops and the drive panel replaces the importing one.
			if (timeToDeliver.TotalSeconds <= 0) {
				CancelInvoke("updateImportTimer");
				ImportingPanel.SetActive (false);
				DriveCarPanel.SetActive (true);
			}
			else {
				// Fields are not zero-padded: 1 day, 2 hours, 3 minutes and 4 seconds shows as 1d
				// 2:3:4, and the same time under a day shows as 2:3:4.
				if (timeToDeliver.Days > 0) {
					importingTimeLabel.text = timeToDeliver.Days + "d " + timeToDeliver.Hours + ":" + timeToDeliver.Minutes + ":" + timeToDeliver.Seconds;
				}
				else {
					importingTimeLabel.text = timeToDeliver.Hours + ":" + timeToDeliver.Minutes + ":" + timeToDeliver.Seconds;
				}
			}
		}
	}

	public override void menuWillClose(Action callback){
		// Stops the per-second timer so the label is not updated after the menu closes.
		CancelInvoke("updateImportTimer");
		base.menuWillClose (callback);
	}
}
