/*
 * Drives a car upgrade screen. For the selected part type it tracks one stage and shows one of
 * four states: the stage can be bought, it is waiting on an import, it is fitted, or it gets
 * fitted as soon as it is selected. Buying goes from a BuyWith...Money button to a confirmation
 * popup and then to buyConfirmation. That method charges currency and either records the purchase
 * or starts an import, which partImported or attachUpgrade later completes. Every change of type
 * or stage ends in OnStageChanged, which picks the panels and refreshes the title and stat
 * sliders. Purchases and fits are written both to the car object and to the saved record for that
 * car.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Fabric;

public class UpgradesMenuController : Menu {

	public MenuManager manager;

	public RatePopup ratePopup;
	/// <summary>
	/// Confirmation popups for the two currencies; each one receives the stage cost and the
	/// buyConfirmation and cancelPurchase callbacks.
	/// </summary>
	public ConfirmPurchase premiumPurchaseConfirmation,standarPurchaseConfirmation;
	public Text StageLabel;
	/// <summary>
	/// FittedUpgrade is shown only when the selected stage equals the fitted stage of the selected
	/// type.
	/// </summary>
	public GameObject FittedUpgrade, FitUpgrade;
	public ImportedPopup ImportPartPopup;
	/// <summary>
	/// ImportSticker marks an unbought stage whose part must be imported. BuyPanel is the panel for
	/// stages priced in both currencies and is looked up by name if it is not assigned.
	/// </summary>
	public GameObject ImportSticker,BuyPanel;
	public Image SelectedPartAvatar;
	public Button GoNextStageBtn, GoPreviousStageBtn;
	public statsPanelController statsPanel;
	/// <summary>
	/// The part type whose stages are being browsed; NONE is replaced by TIRES when the menu opens.
	/// </summary>
	public BaseUpgrade.TYPE selectedUpgrade;

	ScriptableCar _userSelectedCar;
	PersistentValues _persistentValues;
	private ModalWindow modalWindow;
	
	private UnityAction cancelPurchaseAction;
	private UnityAction purchaseUpgradeAction;
	private UnityAction purchaseSoftCoinAction;
	private UnityAction purchaseHardCoinAction;
	
	/// <summary>
	/// Stage being viewed for selectedUpgrade. The stage buttons stop it at -1, and at -1 no cost
	/// is read; from 0 up it indexes the list returned by getUpgrades.
	/// </summary>
	private int _selectedUpgradeStage = -1;
	
	private Text _upgradeTitle;

	/// <summary>
	/// Set by tagForceUpgrade. OnMenuActivated clears it and then applies the stored car, type and
	/// level.
	/// </summary>
	public bool hasToForceUpgrades;
	private string _forcedCarName = string.Empty;
	private BaseUpgrade.TYPE _forceUpType;
	private int _forceLevel;

	public GameObject hardCurrencyPopup, softCurrencyPopup;

	/// <summary>
	/// Currency of the pending purchase. The two Buy methods set it before the confirmation popup
	/// opens, and buyConfirmation reads it when the player confirms.
	/// </summary>
	bool _purchasedWithPremium;

	public Text _timerLabel;
	public GameObject waitingPanel;

	DateTime _purchased;
	TimeSpan _deliveryTime;

	/// <summary>
	/// actualBuyPanel is whichever of the three buy panels processBuyPanel last chose; the other
	/// states of OnStageChanged hide it.
	/// </summary>
	GameObject buyPremiumPanel,buyNormalPanel,actualBuyPanel;

	/// <summary>
	/// Lowercase name of the selected part type, set by both selectUpgradeCategory overloads and by
	/// forceUpgrade.
	/// </summary>
	string _partName = string.Empty;
	
	bool alreadyInvoked;

	/// <summary>
	/// Shows or hides the buy panel that suits the selected stage's prices. The three panels are
	/// found by name on first use and all hidden. Then one is chosen: both costs above zero gives
	/// BuyPanel, only a normal cost gives the normal-only panel, and anything else gives the
	/// premium-only panel, including both costs zero or stage -1. For example, NormalCost 500 with
	/// PremiumCost 0 picks the normal-only panel and writes "500" into its Buy Normal text.
	/// </summary>
	void processBuyPanel(bool active){
		if( buyNormalPanel == null ){
			buyNormalPanel = transform.Search("Buy OnlyNormal Panel").gameObject;
		}

		if( buyPremiumPanel == null ){
			buyPremiumPanel = transform.Search("Buy OnlyPremium Panel").gameObject;
		}

		if( BuyPanel == null ){
			BuyPanel = transform.Search("Buy Upgrade Panel").gameObject;
		}

		buyNormalPanel.SetActive(false);
		buyPremiumPanel.SetActive(false);
		BuyPanel.SetActive(false);

		// Both costs stay 0 for stage -1, which has no list entry to read.
		int normalCurrencyCost = 0, premiumCurrencyCost = 0;

		if( _selectedUpgradeStage >= 0 ){
			normalCurrencyCost = _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].NormalCost;
			premiumCurrencyCost = _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].PremiumCost;
		}

		if( normalCurrencyCost > 0 && premiumCurrencyCost > 0 ){
			actualBuyPanel = BuyPanel;
		}
		else if( normalCurrencyCost > 0 && premiumCurrencyCost <= 0 ){
			actualBuyPanel = buyNormalPanel;
		}
		else{
			actualBuyPanel = buyPremiumPanel;
		}

		// A price label is only written when its cost is above zero, so a zero price leaves the
		// earlier text in place.
		actualBuyPanel.SetActive(active);

		if( normalCurrencyCost > 0 ){
			actualBuyPanel.transform.Search("Buy Normal").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = normalCurrencyCost.ToString();
		}

		if( premiumCurrencyCost > 0 ){
			actualBuyPanel.transform.Search("Buy Premium").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = premiumCurrencyCost.ToString();
		}
	}// ends processBuyPanel

	/// <summary>
	/// Sets the screen up each time it opens. It caches the singletons and callbacks, picks the
	/// part type and starting stage, fills the stats, and then applies any pending forced upgrade.
	/// The forced upgrade runs last, so its type and stage replace the ones chosen here.
	/// </summary>
	public override void OnMenuActivated(){
		base.OnMenuActivated();

		// Default, so the state branches have a panel to hide before processBuyPanel has picked
		// one.
		actualBuyPanel = BuyPanel;
		
		_persistentValues = Singleton<PersistentValues>.Instance;
		
		cancelPurchaseAction = new UnityAction(cancelPurchase);
		purchaseUpgradeAction = new UnityAction(buyConfirmation);
		
		purchaseHardCoinAction = new UnityAction(purchaseHardCurrency);
		purchaseSoftCoinAction = new UnityAction(purchaseSoftCurrency);
		
		modalWindow = ModalWindow.Instance();
		
		// A type chosen earlier, for example through selectUpgradeCategory before opening, scrolls
		// the bottom bar to its entry. No type here maps to index 0.
		if( selectedUpgrade == BaseUpgrade.TYPE.NONE ){
			selectedUpgrade = BaseUpgrade.TYPE.TIRES;
		}
		else{
			HorizontalScrollSnap container = transform.Search("BottomPanel").gameObject.GetComponent<HorizontalScrollSnap>();

			if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
				container.focusOnIndex(1);
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
				container.focusOnIndex(2);
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
				container.focusOnIndex(3);
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
				container.focusOnIndex(4);
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
				container.focusOnIndex(5);
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
				container.focusOnIndex(6);
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
				container.focusOnIndex(7);
			}
		}
		
		_userSelectedCar = _persistentValues.userSelectedCar;

		// Start on the stage after the fitted one, unless the fitted stage has reached
		// getUpgradesAmnt. With fitted -1 and an amount of 3 the menu opens at stage 0; with
		// fitted 3 it stays at 3.
		if( _userSelectedCar.getFittedUpgradeStage(selectedUpgrade) < _userSelectedCar.Upgrade_values.getUpgradesAmnt(selectedUpgrade) ){
			_selectedUpgradeStage = _userSelectedCar.getFittedUpgradeStage(selectedUpgrade) + 1;
		}
		else{
			_selectedUpgradeStage = _userSelectedCar.getFittedUpgradeStage(selectedUpgrade);
		}

		_upgradeTitle = transform.Search("UpgradeTitle").gameObject.GetComponent<Text>();

		_userSelectedCar.calculateCarStats();
		
		statsPanel.resetBackSliders();
		statsPanel.fillCarValues(_persistentValues.userSelectedCar);
		
		calculateBackSliders();

		OnStageChanged();

		if( hasToForceUpgrades ){
			// The flag is cleared before the call because forceUpgrade returns at once while it is
			// set.
			hasToForceUpgrades = false;
			forceUpgrade(_forcedCarName, _forceUpType, _forceLevel);
		}
	}// ends OnMenuActivated

	/// <summary>
	/// Every frame, disables the next-stage button component when the selected stage is one past
	/// the purchased stage, so browsing stops at the first stage not yet bought. With purchased
	/// stage 1, the button is off at stage 2.
	/// </summary>
	public override void Update ()
	{
		base.Update ();

		if( _userSelectedCar.getPurchasedUpgradeStage(selectedUpgrade) + 1 == _selectedUpgradeStage  ){
			GoNextStageBtn.enabled = false;
		}
		else{
			GoNextStageBtn.enabled = true;
		}
	}// ends Update

	/// <summary>
	/// Moves up one stage while below getUpgradeStages for the type; at the top it only refreshes.
	/// </summary>
	public void GoNextStage(){
		if( _selectedUpgradeStage < _userSelectedCar.Upgrade_values.getUpgradeStages(selectedUpgrade) ){
			_selectedUpgradeStage += 1;
		}
		
		OnStageChanged();
	}// ends GoNextStage
	
	/// <summary>
	/// Moves down one stage, stopping at -1, and refreshes either way.
	/// </summary>
	public void GoPrevStage(){
		if( _selectedUpgradeStage > -1 ){
			_selectedUpgradeStage -= 1;	
		}
		
		OnStageChanged();
	}// ends GoPrevStage
	
	/// <summary>
	/// Makes the selected stage the fitted one, both in the car object and in the saved record
	/// field for that type. It then moves the selection to the next stage and refreshes. It does
	/// not call SaveGameData itself.
	/// </summary>
	public void fitUpgrade(){
		
		_userSelectedCar.setFittedUpgrade(selectedUpgrade, _selectedUpgradeStage);
		
		if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedBody = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedEngine = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedIntake = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedNitro = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedTires = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedTransmition = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].fittedTurbo = _selectedUpgradeStage;
		}
		
		// Same next-stage rule as on opening, now based on the stage just fitted.
		if( _userSelectedCar.getFittedUpgradeStage(selectedUpgrade) < _userSelectedCar.Upgrade_values.getUpgradesAmnt(selectedUpgrade) ){
			_selectedUpgradeStage = _userSelectedCar.getFittedUpgradeStage(selectedUpgrade) + 1;
		}
		else{
			_selectedUpgradeStage = _userSelectedCar.getFittedUpgradeStage(selectedUpgrade);
		}
		
		OnStageChanged();
		
		// Stats and rating are recomputed after the fit so the car reflects its new stage.
		_userSelectedCar.calculateCarStats();
		_userSelectedCar.calculateFittedRating();
	}// ends fitUpgrade
	
	/// <summary>
	/// Opens the soft-currency popup when normal money falls short.
	/// </summary>
	void purchaseSoftCurrency(){
		softCurrencyPopup.SetActive(true);
	}// ends purchaseSoftCurrency
	
	/// <summary>
	/// Opens the hard-currency popup when premium gold falls short.
	/// </summary>
	void purchaseHardCurrency(){
		hardCurrencyPopup.SetActive(true);
	}// ends purchaseHardCurrency
	
	/// <summary>
	/// Cancel callback for the confirmation popups; declining leaves all state unchanged.
	/// </summary>
	void cancelPurchase(){}
	
	/// <summary>
	/// Plays the click sound and marks the purchase as premium before the balance check, so
	/// buyConfirmation charges the right currency. With enough premium gold the confirmation popup
	/// opens with the stage's premium cost; otherwise the hard-currency popup opens. It relies on
	/// OnMenuActivated having built purchaseHardCoinAction.
	/// </summary>
	public void BuyWithPremiumMoney(){
		
		Fabric.EventManager.Instance.PostEvent( "DefaultClick" );
		
		_purchasedWithPremium = true;
		
		if( _persistentValues.PlayerPremiumGold >= _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].PremiumCost ){
			premiumPurchaseConfirmation.showPopup(_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].PremiumCost, buyConfirmation, cancelPurchase);
		}
		else{
			purchaseHardCoinAction();
		}
	}// ends BuyWithPremiumMoney
	
	/// <summary>
	/// Same flow as BuyWithPremiumMoney, using normal money, the normal cost and the soft-currency
	/// popup.
	/// </summary>
	public void BuyWithNormalMoney(){
		
		Fabric.EventManager.Instance.PostEvent( "DefaultClick" );
		
		_purchasedWithPremium = false;
		
		if( _persistentValues.PlayerStandarGold >= _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].NormalCost ){
			standarPurchaseConfirmation.showPopup(_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].NormalCost, buyConfirmation, cancelPurchase);
		}
		else{
			purchaseSoftCoinAction();
		}
	}// ends BuyWithNormalMoney
	
	/// <summary>
	/// Runs when the player confirms a purchase. It counts the purchase, grants XP and charges the
	/// chosen currency. It then either starts an import or records the stage as bought, and finally
	/// refreshes and saves.
	/// </summary>
	void buyConfirmation(){
		
		_persistentValues.playerData.boughtUpgrades++;

		// Only the second purchase opens the rating popup, since the counter only grows here.
		if( _persistentValues.playerData.boughtUpgrades == 2 ){
			ratePopup.ShowPopup();
		}

		// XP is a tenth of the normal cost whichever currency paid, truncated by the int cast: a
		// cost of 1255 gives 125 XP.
		int xpAmnt = (int) ( _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].NormalCost * 0.1);
		manager.increasePlayerXP(xpAmnt);
		
		if( _purchasedWithPremium ){
			_persistentValues.increasePlayerPremiumGold(-_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].PremiumCost);
		}
		else{
			_persistentValues.increasePlayerStandarGold(-_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].NormalCost);
		}
		
		// An imported part bought with normal money is not recorded as purchased yet and goes
		// through the delivery popup instead. Paying with premium skips the import and records the
		// stage at once.
		if( _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].ImportedPart && !_purchasedWithPremium ){
			showDeliverNowPopup();
		}
		else{
			Fabric.EventManager.Instance.PostEvent( "BuyUpgradeClick" );
			
			_userSelectedCar.setPurchasedUpgradeStage(selectedUpgrade, _selectedUpgradeStage);
			
			if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedBody = _selectedUpgradeStage;
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedEngine = _selectedUpgradeStage;
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedIntake = _selectedUpgradeStage;
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedNitro = _selectedUpgradeStage;
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTires = _selectedUpgradeStage;
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTransmition = _selectedUpgradeStage;
			}
			else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
				_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTurbo = _selectedUpgradeStage;
			}
		}
		
		OnStageChanged();
		// Saved after both branches, so the charge persists even while an import is pending.
		_persistentValues.SaveGameData();
	}// ends buyConfirmation
	
	/// <summary>
	/// Starts or resumes the import of the selected stage and offers to deliver it now. The
	/// delivery time is built from the stage's days, hours, minutes and seconds, so 1, 2, 0, 0
	/// gives 26 hours. When RegisterImport refuses the new part, the import already tracked for
	/// this part type is found by its lowercase type name, and its remaining time is shown instead
	/// of the full time.
	/// </summary>
	public void showDeliverNowPopup(){
		TimeSpan importDelivery = new TimeSpan(_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].DaysToImport,
		                                       _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].HoursToImport,
		                                       _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].MinutesToImport,
		                                       _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].SecondsToImport);
		
		ImportManager.ImportedPart part = new ImportManager.ImportedPart(DateTime.Now, importDelivery, _userSelectedCar.CarName, selectedUpgrade, _selectedUpgradeStage);
		
		TimeSpan timeLeft;
		int importCost = _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].ImportCost;
		
		if( !Singleton<ImportManager>.Instance.RegisterImport(part) ){
			ImportManager.ImportedPart importedPart = Singleton<ImportManager>.Instance.getUpgradeByName(selectedUpgrade.ToString().ToLower());
			timeLeft = Singleton<ImportManager>.Instance.GetTimeLeft(importedPart);
		}
		else{
			timeLeft = part.deliveryTime;
		}
		
		// The popup receives the import cost, the start date, the time left, and the partImported
		// and waitForPart callbacks.
		if( ImportPartPopup != null ){
			ImportPartPopup.showPopup(importCost, part.purchasedDate, timeLeft, partImported, waitForPart);
		}
	}// end showDeliverNowPopup
	
	/// <summary>
	/// Switches the screen to the waiting state and runs the countdown at once and then every
	/// second. calculateDeliver is invoked by its name as a string, so renaming it stops the timer.
	/// </summary>
	void waitForPart(){
		
		InvokeRepeating("calculateDeliver", 0f, 1f);
		
		ImportSticker.SetActive(false);
		actualBuyPanel.SetActive(false);
		FitUpgrade.SetActive(false);
		FittedUpgrade.SetActive(false);
		waitingPanel.SetActive(true);
		
		// Closes the import popup if it is still open.
		if( ImportPartPopup.gameObject.activeInHierarchy ){
			ImportPartPopup.gameObject.SetActive(false);
		}
	}// ends waitForPart
	
	/// <summary>
	/// Completes an import immediately. It charges ImportCost in premium gold, removes the import
	/// from ImportManager and records the stage as purchased, then refreshes and saves.
	/// </summary>
	void partImported(){
		
		Fabric.EventManager.Instance.PostEvent( "BuyUpgradeClick" );
		
		_persistentValues.increasePlayerPremiumGold(-_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].ImportCost);
		TimeSpan importDelivery = new TimeSpan(_userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].DaysToImport,
		                                       _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].HoursToImport,
		                                       _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].MinutesToImport,
		                                       _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].SecondsToImport);
		
		// A new ImportedPart with the same car, type and stage identifies the import for
		// UnRegisterPart; only its date is new.
		ImportManager.ImportedPart part = new ImportManager.ImportedPart(DateTime.Now, importDelivery, _userSelectedCar.CarName, selectedUpgrade, _selectedUpgradeStage);
		
		Singleton<ImportManager>.Instance.UnRegisterPart(part);
		
		_userSelectedCar.setPurchasedUpgradeStage(selectedUpgrade, _selectedUpgradeStage);
		
		if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedBody = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedEngine = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedIntake = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedNitro = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTires = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTransmition = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTurbo = _selectedUpgradeStage;
		}
		
		OnStageChanged();
		_persistentValues.SaveGameData();
	}// ends partImported
	
	
	// this method is invoked to force a ceratin upgrade status (this is important when player request an intake part at car selection)
	public void tagForceUpgrade( string carName, BaseUpgrade.TYPE upgType, int level ){
		_forcedCarName = carName;
		_forceUpType = upgType;
		_forceLevel = level;
		
		// The request waits until OnMenuActivated next runs.
		hasToForceUpgrades = true;
	}// ends tagForceUpgrade
	
	/// <summary>
	/// Records a delivered import as purchased for its car, even if the menu has not been opened.
	/// The car whose name matches the part becomes the selected car; with duplicate names the last
	/// match wins, and with no match the current selection stays. selectedUpgrade is not changed,
	/// so the final refresh shows whichever type was already selected.
	/// </summary>
	public void attachUpgrade( ImportManager.ImportedPart part ){
		if( _persistentValues == null ){
			_persistentValues = Singleton<PersistentValues>.Instance;
		}
		// The menu may not have opened yet this session (a part attached from the main menu).
		if( actualBuyPanel == null ){
			actualBuyPanel = BuyPanel;
		}
		
		for( int i = 0; i < _persistentValues.userAvailableCars.Count; ++i ){
			
			if( _persistentValues.userAvailableCars[i].CarName == part.carName ){
				_persistentValues.setUserSelectedCar(i);
			}
		}
		
		_userSelectedCar = _persistentValues.userSelectedCar;
		
		_userSelectedCar.setPurchasedUpgradeStage(part.upgType, part.upgradeLevel);
		
		if( part.upgType == BaseUpgrade.TYPE.BODY ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedBody = part.upgradeLevel;
		}
		else if( part.upgType == BaseUpgrade.TYPE.ENGINE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedEngine = part.upgradeLevel;
		}
		else if( part.upgType == BaseUpgrade.TYPE.INTAKE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedIntake = part.upgradeLevel;
		}
		else if( part.upgType == BaseUpgrade.TYPE.NITRO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedNitro = part.upgradeLevel;
		}
		else if( part.upgType == BaseUpgrade.TYPE.TIRES ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTires = part.upgradeLevel;
		}
		else if( part.upgType == BaseUpgrade.TYPE.TRANSMISION ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTransmition = part.upgradeLevel;
		}
		else if( part.upgType == BaseUpgrade.TYPE.TURBO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTurbo = part.upgradeLevel;
		}
		
		// Saved before the refresh, so the purchase is stored even though it came from outside the
		// buying flow.
		_persistentValues.SaveGameData();
		
		OnStageChanged();
	}// end attachUpgrade
	
	/// <summary>
	/// Sets a given car's purchased stage for a type to a level, makes that type and level the
	/// selection, and then saves and refreshes.
	/// </summary>
	void forceUpgrade( string carName, BaseUpgrade.TYPE upgType, int level ){
		
		// Returns while a forced upgrade is still pending; OnMenuActivated clears the flag before
		// it calls this method.
		if( hasToForceUpgrades ){
			return;
		}
		
		if( _persistentValues == null ){
			_persistentValues = Singleton<PersistentValues>.Instance;
		}
		
		selectedUpgrade = upgType;
		_selectedUpgradeStage = level;
		
		// When the named car is not the current one, it becomes selected and held, and then gets
		// the stage.
		if( _userSelectedCar != null ){
			if( _userSelectedCar.CarName == carName ){
				_userSelectedCar.setPurchasedUpgradeStage(selectedUpgrade, _selectedUpgradeStage);
			}
			else{
				for( int i = 0; i < _persistentValues.userAvailableCars.Count; ++i ){
					
					if( _persistentValues.userAvailableCars[i].CarName == carName ){
						_persistentValues.setUserSelectedCar(i);
					}
				}
				_userSelectedCar = _persistentValues.userSelectedCar;
				_userSelectedCar.setPurchasedUpgradeStage(selectedUpgrade, _selectedUpgradeStage);
			}
		}
		else{
			// With no car held yet, only the selection in PersistentValues and the saved record
			// change; no car object gets the purchased stage.
			for( int i = 0; i < _persistentValues.userAvailableCars.Count; ++i ){
				
				if( _persistentValues.userAvailableCars[i].CarName == carName ){
					_persistentValues.setUserSelectedCar(i);
				}
			}
		}
		
		if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedBody = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedEngine = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedIntake = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedNitro = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTires = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTransmition = _selectedUpgradeStage;
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
			_persistentValues.playerData.purchasedCars[_persistentValues.userSelectedCarIndex].purchasedTurbo = _selectedUpgradeStage;
		}
	
		_persistentValues.SaveGameData();

		_partName = upgType.ToString().ToLower();
		
		OnStageChanged();
		
	}// ends forceUpgrade
	
	/// <summary>
	/// Handler for the part buttons. The sprite's lowercase name picks the type, so sprite names
	/// must match these strings exactly, and an unknown name keeps the previous type. The stage
	/// then moves to the one after the fitted stage, as on opening. It needs _userSelectedCar,
	/// which is set when the menu opens.
	/// </summary>
	public void selectUpgradeCategory(Sprite partType){
		SelectedPartAvatar.sprite = partType;

		Fabric.EventManager.Instance.PostEvent( "DefaultClick" );

		_partName = partType.name.ToLower();

		if(_partName.Equals("engine")){
			selectedUpgrade = BaseUpgrade.TYPE.ENGINE;
		}
		else if(_partName.Equals("turbo")){
			selectedUpgrade = BaseUpgrade.TYPE.TURBO;
		}
		else if(_partName.Equals("intake")){
			selectedUpgrade = BaseUpgrade.TYPE.INTAKE;
		}
		else if(_partName.Equals("tires")){
			selectedUpgrade = BaseUpgrade.TYPE.TIRES;
		}
		else if(_partName.Equals("body")){
			selectedUpgrade = BaseUpgrade.TYPE.BODY;
		}
		else if(_partName.Equals("nitro")){
			selectedUpgrade = BaseUpgrade.TYPE.NITRO;
		}
		else if(_partName.Equals("transmission")){
			selectedUpgrade = BaseUpgrade.TYPE.TRANSMISION;
		}

		int fittedUpgradeStage = _userSelectedCar.getFittedUpgradeStage(selectedUpgrade);
		int upgradeAmnt = _userSelectedCar.Upgrade_values.getUpgradesAmnt(selectedUpgrade);
		
		if( fittedUpgradeStage < upgradeAmnt ){
			_selectedUpgradeStage = fittedUpgradeStage + 1;
		}
		else{
			_selectedUpgradeStage = fittedUpgradeStage;
		}
		
		OnStageChanged();
	}// ends selectUpgradeCategory
	
	/// <summary>
	/// Type-based variant that can run before the menu opens, because it fetches the persistent
	/// values and the car itself. It sets _partName to the same strings the sprite variant matches,
	/// then chooses the stage and refreshes the same way. NONE keeps the previous name.
	/// </summary>
	public void selectUpgradeCategory(BaseUpgrade.TYPE upgType){
		if( _persistentValues == null ){
			_persistentValues = Singleton<PersistentValues>.Instance;
		}
		
		if( _userSelectedCar == null ){
			_userSelectedCar = _persistentValues.userSelectedCar;
		}
		
		selectedUpgrade = upgType;

		if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
			_partName = "engine";
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
			_partName = "turbo";
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
			_partName = "intake";
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
			_partName = "tires";
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
			_partName = "body";
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
			_partName = "nitro";
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
			_partName = "transmission";
		}

		int fittedUpgradeStage = _userSelectedCar.getFittedUpgradeStage(selectedUpgrade);
		int upgradeAmnt = _userSelectedCar.Upgrade_values.getUpgradesAmnt(selectedUpgrade);
		
		if( fittedUpgradeStage < upgradeAmnt ){
			_selectedUpgradeStage = fittedUpgradeStage + 1;
		}
		else{
			_selectedUpgradeStage = fittedUpgradeStage;
		}
		
		OnStageChanged();
	}// ends selectUpgradeCategory
	
	/// <summary>
	/// Builds the heading from entries of the title's LanguageComponent: part title, a dash, then
	/// the stage text. Title entries by type are ENGINE 0, TURBO 1, INTAKE 2, TRANSMISION 3, TIRES
	/// 4, BODY 5 and NITRO 6. The stage text uses the fitted stage, not the selected one. Fitted -1
	/// gives entry 13; otherwise it is entry fitted+7 followed by entry 12, so fitted stage 2 reads
	/// entries 9 and 12. NONE leaves both parts empty.
	/// </summary>
	void updateTitle(){
		
		if( _upgradeTitle == null ){
			_upgradeTitle = transform.Search("UpgradeTitle").gameObject.GetComponent<Text>();
		}

		LanguageComponent lang = _upgradeTitle.gameObject.GetComponent<LanguageComponent>();
		
		string partTitle = string.Empty;
		string partStage = string.Empty;
		
		if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
			partTitle = lang.getText(5);

			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.BODY) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.BODY) + 7) + " " + lang.getText(12);
			}
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
			
			partTitle = lang.getText(0);

			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.ENGINE) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.ENGINE) + 7) + " " + lang.getText(12);
			}
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
			
			partTitle = lang.getText(2);

			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.INTAKE) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.INTAKE) + 7) + " " + lang.getText(12);
			}
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.NITRO ){
			
			partTitle = lang.getText(6);
			
			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.NITRO) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.NITRO) + 7) + " " + lang.getText(12);
			}
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
			
			partTitle = lang.getText(4);

			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.TIRES) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.TIRES) + 7) + " " + lang.getText(12);
			}
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
			
			partTitle = lang.getText(3);

			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.TRANSMISION) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.TRANSMISION) + 7) + " " + lang.getText(12);
			}
		}
		else if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
			
			partTitle = lang.getText(1);

			if( _userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.TURBO) == -1 ){
				partStage = lang.getText(13);
			}
			else{
				partStage = lang.getText(_userSelectedCar.getFittedUpgradeStage(BaseUpgrade.TYPE.TURBO) + 7) + " " + lang.getText(12);
			}
		}
		
		_upgradeTitle.text = partTitle + " - " + partStage;
	}// ends updateTitle
	
	/// <summary>
	/// Stops the countdown before closing, so it does not keep running while the menu is shut.
	/// </summary>
	public override void menuWillClose ( System.Action callback ){
		
		this.CancelInvoke("calculateDeliver");
		
		base.menuWillClose(callback);
	}// ends menu will close
	
	/// <summary>
	/// Countdown tick, invoked every second. For each importing entry that matches the selected
	/// type, it reads the time left from ImportManager, writes it as hours:minutes:seconds, and
	/// stops the invoke once it reaches zero. Fields are not padded and days are not shown, so 1 h
	/// 5 min 9 s reads 1:5:9 and 26 hours reads 2:0:0.
	/// </summary>
	void calculateDeliver(){
		if( Singleton<PersistentValues>.Instance.playerData.importingParts.Count > 0 ){
			for( int i = 0; i < Singleton<PersistentValues>.Instance.playerData.importingParts.Count; ++i ){
				if( Singleton<PersistentValues>.Instance.playerData.importingParts[i].upgType == selectedUpgrade ){
					TimeSpan leftTime;
					ImportManager.ImportedPart partInfo = Singleton<ImportManager>.Instance.getUpgradeByName(selectedUpgrade.ToString().ToLower());
					leftTime = Singleton<ImportManager>.Instance.GetTimeLeft(partInfo);
					
					if( leftTime.TotalSeconds <= 0 ){
						this.CancelInvoke("calculateDeliver");
					}
					
					_timerLabel.text = leftTime.Hours + ":" + leftTime.Minutes + ":" + leftTime.Seconds;
				}
			}
		}
	}// end calculateDeliver
	
	/// <summary>
	/// Central refresh after any change of type or stage. It updates the title and stage label,
	/// chooses one of four panel states, then refreshes the stat sliders. The order of the tests
	/// matters: an active import wins, then an unbought stage shows buying, then the fitted stage
	/// shows the fitted marker, and a bought but unfitted stage is fitted straight away.
	/// </summary>
	void OnStageChanged(){
		
		updateTitle();
		
		LanguageComponent lang = StageLabel.gameObject.GetComponent<LanguageComponent>();
		
		// Label entry 0 stands for stage -1, and every other stage uses its index plus one, so
		// stage 2 shows entry 3.
		if( _selectedUpgradeStage == -1 ){
			StageLabel.text = lang.getText(0);
		}
		else{
			StageLabel.text = lang.getText(_selectedUpgradeStage + 1);
		}
		
		ImportManager.ImportedPart upgInfo = Singleton<ImportManager>.Instance.getUpgradeByName(selectedUpgrade.ToString().ToLower());
		
		bool importingUpgrade = false;
		
		// The import record for this type counts only when it has a car name, matches the type and
		// the selected stage, and still has time left. The car name is not compared with the
		// current car.
		if( upgInfo.carName != null && upgInfo.upgType == selectedUpgrade && upgInfo.upgradeLevel == _selectedUpgradeStage ){
			if( Singleton<ImportManager>.Instance.GetTimeLeft(upgInfo).TotalSeconds > 0 ){
				importingUpgrade = true;
			}
			else{
				importingUpgrade = false;
			}
		}
		
		if( importingUpgrade ){
			_purchased = upgInfo.purchasedDate;
			_deliveryTime = upgInfo.deliveryTime;
			
			// Starting the countdown here means that returning to a stage still being imported
			// resumes its timer.
			InvokeRepeating("calculateDeliver", 0f, 1f);

			ImportSticker.SetActive(false);
			actualBuyPanel.SetActive(false);
			FitUpgrade.SetActive(false);
			FittedUpgrade.SetActive(false);
			waitingPanel.SetActive(true);
		}
		else if( _selectedUpgradeStage > _userSelectedCar.getPurchasedUpgradeStage(selectedUpgrade) ){
			
			// The sticker is shown only for unbought stages marked as imported parts.
			if( _userSelectedCar.Upgrade_values.getUpgrades(selectedUpgrade)[_selectedUpgradeStage].ImportedPart ){
				ImportSticker.SetActive(true);
			}
			else{
				ImportSticker.SetActive(false);
			}

			processBuyPanel(true);
			
			FitUpgrade.SetActive(false);
			FittedUpgrade.SetActive(false);
			waitingPanel.SetActive(false);
		}
		else if( _selectedUpgradeStage == _userSelectedCar.getFittedUpgradeStage(selectedUpgrade) ){
			ImportSticker.SetActive(false);
			actualBuyPanel.SetActive(false);
			FitUpgrade.SetActive(false);
			FittedUpgrade.SetActive(true);
			waitingPanel.SetActive(false);
		}
		else if ( _selectedUpgradeStage <= _userSelectedCar.getPurchasedUpgradeStage(selectedUpgrade) && _selectedUpgradeStage != _userSelectedCar.getFittedUpgradeStage(selectedUpgrade) ){
			ImportSticker.SetActive(false);
			actualBuyPanel.SetActive(false);
			// Selecting a bought but unfitted stage fits it at once. fitUpgrade moves the
			// selection and calls this method again, and the two lines after it run once that
			// nested refresh returns.
			fitUpgrade();
			FittedUpgrade.SetActive(false);
			waitingPanel.SetActive(false);
		}
		
		calculateBackSliders();
	}// ends OnStageChanged
	
	/// <summary>
	/// Recomputes stats, resets the sliders and fills in the car's current values, then lets
	/// statsPanel preview the selected stage for the type. ENGINE, TURBO and INTAKE all go through
	/// calculatePower with their own type; NITRO gets no preview.
	/// </summary>
	void calculateBackSliders(){
		
		_userSelectedCar.calculateCarStats();
		
		statsPanel.resetBackSliders();
		statsPanel.fillCarValues(_userSelectedCar);
		
		if( selectedUpgrade == BaseUpgrade.TYPE.ENGINE ){
			calculatePower();
		}
		
		if( selectedUpgrade == BaseUpgrade.TYPE.TURBO ){
			calculateTurbo();
		}
		
		if( selectedUpgrade == BaseUpgrade.TYPE.INTAKE ){
			calculateIntake();
		}
		
		if( selectedUpgrade == BaseUpgrade.TYPE.TIRES ){
			calculateGrip();
		}
		
		if( selectedUpgrade == BaseUpgrade.TYPE.BODY ){
			calculateWeight();
		}
		
		if( selectedUpgrade == BaseUpgrade.TYPE.TRANSMISION ){
			calculateGearbox();
		}
	}// ends calculateBackSliders
	
	/// <summary>
	/// Preview helpers pass the car and the selected stage to statsPanel; the three power helpers
	/// differ only in the type they pass.
	/// </summary>
	void calculatePower(){
		statsPanel.calculatePower(_userSelectedCar, _selectedUpgradeStage, BaseUpgrade.TYPE.ENGINE);
	}// ends calculatePower
	
	void calculateTurbo(){
		statsPanel.calculatePower(_userSelectedCar, _selectedUpgradeStage, BaseUpgrade.TYPE.TURBO);
	}// ends calculateTurbo
	
	void calculateIntake(){
		statsPanel.calculatePower(_userSelectedCar, _selectedUpgradeStage, BaseUpgrade.TYPE.INTAKE);
	}// ends calculateIntake
	
	/// <summary>
	/// Body stages preview weight, tires preview grip and transmission previews the gearbox.
	/// </summary>
	void calculateWeight(){
		statsPanel.calculateWeight(_userSelectedCar, _selectedUpgradeStage);
	}// ends calculateWeight
	
	void calculateGrip(){
		statsPanel.calculateGrip(_userSelectedCar, _selectedUpgradeStage);
	}// ends calculateGrip
	
	void calculateGearbox(){
		statsPanel.calculateGearbox(_userSelectedCar, _selectedUpgradeStage);
	}// ends calculateGearbox
	
}// ends controller
