/*
 * Runs the front-end menus and the fuel tank. Menu screens are kept in a history list whose last
 * entry is the current screen. ShowMenu closes the current screen and waits for its close
 * animation, through OnAnimationEnded, before OnMenuAnimated opens the target and sets the garage
 * and top bar to match it. GoBack drops the current screen and shows whatever is now last in the
 * list. The GoTo methods rebuild that list from scratch, so Back retraces a fixed path such as
 * splash, main menu, then the target. Fuel runs in a set order: Start, onBillerReady or
 * triggerSuperTank picks the standard or super tank and sets _fuelContainer, then checkLastSession
 * works out the fuel earned while away, and StartRace spends a unit before routing the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public MyGarageController garageManager;

    public UpgradesMenuController upgradesManager;

    public RatePopup ratePopup;

    public FuelPopup fuelPopup;

    /// <summary>
    /// Shown by the parameterless refillTank when the player's premium gold is below the stored
    /// refill cost.
    /// </summary>
    public GameObject hardCurrencyShop;

    public ImportedPartPopup importedPartPopup;

    public ImportedCarArrivedPopup importedCarPopup;

    public NewAffordableUpgradePopup affordablePopup;

    /// <summary>
    /// Every GoTo rebuild puts this screen first in the history, inactive and closed.
    /// </summary>
    public Menu SplashScreen;

    /// <summary>
    /// OnMenuAnimated opens or closes this bar to match each target menu's HidesTopBar flag.
    /// </summary>
    public Menu TopProfileBar;

    public Menu MainMenu;

    public Menu TieredRaceMenu;

    public Menu CrewRaceMenuTier1;

    public Menu CrewRaceMenuTier2;

    public Menu CrewRaceMenuTier3;

    public Menu UpgradesMenu;

    public Menu PlayerGarage;

    public Menu NewCarDealer;

    public Menu NewCarDealerSelector;

    public DailyRewardMissionController DailyRewards;

    public GameObject OptionsMenu;

    public GameObject Garage;

    public GameObject CarDealer_ShowRoom;

    public SpawnerRotation spawner;

    /// <summary>
    /// Only the parent object of the chosen tank is active. The other tank's parent is hidden.
    /// </summary>
    [SerializeField]
    private FuelContainer _standarFuelTank;

    [SerializeField]
    private FuelContainer _superFuelTank;

    /// <summary>
    /// Points at whichever tank was chosen last. It stays null until a tank selection runs, and
    /// checkLastSession and every fuel method call into it.
    /// </summary>
    [HideInInspector]
    public FuelContainer _fuelContainer;

    /// <summary>
    /// Navigation history. ShowMenu and showSplash only add a menu if it is not already present.
    /// submitBack removes the current menu and shows the entry that is then last.
    /// </summary>
    private List<Menu> _menuPool = new List<Menu>();

    private Menu _currentMenu;

    /// <summary>
    /// Wraps FuelPointSpent. Start assigns it only on the normal path and on the tutorial path once
    /// a car is bought or the enemy-race stage is over.
    /// </summary>
    private UnityEngine.Events.UnityAction fuelPointSpent;

    private PersistentValues _persistantValues;

    public PlayerXPSystem _playerXpSystem;

    /// <summary>
    /// Holds the target between ShowMenu and OnMenuAnimated, because the swap may wait for the old
    /// menu's close animation.
    /// </summary>
    private Menu _menuToShow;

    public ConfirmPurchase premiumPurchaseConfirm;

    /// <summary>
    /// Stored by purchaseTankRefill so the confirm callback, which takes no arguments, knows the
    /// price.
    /// </summary>
    private int purchaseTankRefillCost = 0;

    /// <summary>
    /// Only ever set to true in this class. After the first StartRace, later calls skip spending
    /// and invoke the delegate directly.
    /// </summary>
    private bool fuelPaid=false;

    public GameObject WatchAdFuelPopUp;

    public Menu currentMenu
    {
        get
        {
            return _currentMenu;
        }
    }

    public void increasePlayerXP(int xp)
    {
        _playerXpSystem.increasePlayerXp(xp);
    }

    /// <summary>
    /// Picks the tank from the purchase count. A count above zero sets a limit of 15 and shows the
    /// super tank; otherwise the limit is 10 and the standard tank is shown.
    /// </summary>
    public void triggerSuperTank()
    {
        if (Unibiller.GetPurchaseCount("kings.supertank") > 0)
        {
            _persistantValues.fuelTankLimit = 15;
            _standarFuelTank.gameObject.transform.parent.gameObject.SetActive(false);
            _superFuelTank.gameObject.transform.parent.gameObject.SetActive(true);
            _fuelContainer = _superFuelTank;
        }
        else
        {
            _persistantValues.fuelTankLimit = 10;
            _standarFuelTank.gameObject.transform.parent.gameObject.SetActive(true);
            _superFuelTank.gameObject.transform.parent.gameObject.SetActive(false);
            _fuelContainer = _standarFuelTank;
        }

        // Must come after _fuelContainer is assigned, because checkLastSession initialises that
        // container with the recalculated fuel.
        checkLastSession();
    }

    /// <summary>
    /// Same tank choice as triggerSuperTank, but only a SUCCESS state may choose the super tank.
    /// Any other state falls back to the standard tank, so fuel is still initialised.
    /// </summary>
    void onBillerReady(UnibillState state)
    {
        if (state == UnibillState.SUCCESS)
        {
            if (Unibiller.GetPurchaseCount("kings.supertank") > 0)
            {
                _persistantValues.fuelTankLimit = 15;
                _standarFuelTank.gameObject.transform.parent.gameObject.SetActive(false);
                _superFuelTank.gameObject.transform.parent.gameObject.SetActive(true);
                _fuelContainer = _superFuelTank;
            }
            else
            {
                _persistantValues.fuelTankLimit = 10;
                _standarFuelTank.gameObject.transform.parent.gameObject.SetActive(true);
                _superFuelTank.gameObject.transform.parent.gameObject.SetActive(false);
                _fuelContainer = _standarFuelTank;
            }
        }
        else
        {
            _persistantValues.fuelTankLimit = 10;
            _standarFuelTank.gameObject.transform.parent.gameObject.SetActive(true);
            _superFuelTank.gameObject.transform.parent.gameObject.SetActive(false);
            _fuelContainer = _standarFuelTank;
        }

        checkLastSession();
    }

    // Use this for initialization
    public void Start()
    {
        // Sets the global time scale to the after-gameplay constant when the menu scene starts.
        Time.timeScale = ConstantValues.AFTER_GAMEPLAY_DELTATIME;
        _persistantValues = Singleton<PersistentValues>.Instance;

        // If the biller is not initialised yet, the standard tank is chosen right away so fuel is
        // available. Otherwise the tank choice is left to onBillerReady or triggerSuperTank.
        if (!Unibiller.Initialised)
        {
            _persistantValues.fuelTankLimit = 10;
            _standarFuelTank.gameObject.transform.parent.gameObject.SetActive(true);
            _superFuelTank.gameObject.transform.parent.gameObject.SetActive(false);
            _fuelContainer = _standarFuelTank;
            checkLastSession();
        }

        // Outside the tutorial, a fresh launch shows the splash. Returning from a race goes
        // straight to the main menu, and the flag is cleared so the next launch shows the splash
        // again.
        if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
        {
            fuelPointSpent = new UnityEngine.Events.UnityAction(FuelPointSpent);

            if (SplashScreen == null || TopProfileBar == null)
            {
                Debug.LogError("Please Verify Menu Settings on Menu Manager");
            }

            if (!Singleton<PersistentValues>.Instance.comingFromGameplay)
            {
                showSplash();
            }
            else if (Singleton<PersistentValues>.Instance.comingFromGameplay)
            {
                Singleton<PersistentValues>.Instance.comingFromGameplay = false;
                MainMenuFromGameplay();
            }
        }
        else
        {
            // Inside the tutorial, the normal flow runs only once a car is bought or before the
            // enemy-race stage.
            if (Singleton<PersistentValues>.Instance.tutorialData.boughtCar || !Singleton<PersistentValues>.Instance.tutorialData.isTutorialEnemyRace)
            {
                fuelPointSpent = new UnityEngine.Events.UnityAction(FuelPointSpent);

                if (SplashScreen == null || TopProfileBar == null)
                {
                    Debug.LogError("Please Verify Menu Settings on Menu Manager");
                }

                if (!Singleton<PersistentValues>.Instance.comingFromGameplay)
                {
                    showSplash();
                }
                else if (Singleton<PersistentValues>.Instance.comingFromGameplay)
                {
                    Singleton<PersistentValues>.Instance.comingFromGameplay = false;
                    MainMenuFromGameplay();
                    // MainMenuFromGameplay has just made MainMenu both the current menu and the
                    // last history entry, so these lines force that one screen visible and set its
                    // Animator's IsOpen bool.
                    this._currentMenu.gameObject.SetActive(true);
                    this._menuPool[this._menuPool.Count - 1].gameObject.SetActive(true);
                    this._menuPool[this._menuPool.Count - 1].gameObject.GetComponent<Animator>().SetBool("IsOpen", true);
                    this._currentMenu.IsOpen = true;
                }

            }
            else
            {
                // In the enemy-race stage with no car bought, the player is sent to the tier-1
                // dealer and tutorial popup 6 is shown.
                if (Singleton<PersistentValues>.Instance.tutorialData.isTutorialEnemyRace)
                {
                    this.GoToCarDealerShowRoom(1);
                    GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(6);

                }
            }
        }
    }

    /// <summary>
    /// A missing splash screen is only logged. Otherwise it is added to the history once and
    /// opened, and when its animation ends activateGarage shows the garage.
    /// </summary>
    public void showSplash()
    {
        if (SplashScreen == null)
        {
            Debug.LogError("Splash Menu not Setted On Menu Manager");
        }

        if (!_menuPool.Contains(SplashScreen))
        {
            _menuPool.Add(SplashScreen);
        }

        _currentMenu = SplashScreen;
        _currentMenu.gameObject.SetActive(true);
        _currentMenu.IsOpen = true;
        _currentMenu.OnAnimationEnded = activateGarage;
    }

    /// <summary>
    /// Clears the callback first so it fires once per assignment, then shows the garage object. It
    /// is also called directly by every GoTo rebuild.
    /// </summary>
    void activateGarage()
    {
        if (_currentMenu != null)
        {
            _currentMenu.OnAnimationEnded = null;
        }

        Garage.SetActive(true);
    }

    /// <summary>
    /// Animation-end callback set by GoToCarDealerShowRoom. It clears itself, then shows the
    /// showroom object.
    /// </summary>
    void activateCarDealerShowRoom() {
        _currentMenu.OnAnimationEnded = null;
        CarDealer_ShowRoom.SetActive(true);
    }


    /// <summary>
    /// Two-phase switch. A null menu is only logged, not rejected. If a menu is open, it is told to
    /// close and the swap waits for its close animation; with no current menu the swap happens at
    /// once.
    /// </summary>
    public void ShowMenu(Menu menu)
    {
        
        Fabric.EventManager.Instance.PostEvent("DefaultClick", Fabric.EventAction.PlaySound);
        if (menu == null)
        {
            Debug.LogError("Invalid Menu Given");
        }

        this._menuToShow = menu;

        // The main menu turns the car and garage display on right away, before the
        // animation-driven swap.
        if (this._menuToShow == MainMenu)
        {
            this.spawnerActive(true);
        }

        if (!_menuPool.Contains(menu))
        {
            _menuPool.Add(menu);
        }

        if (_currentMenu != null)
        {
            _currentMenu.IsOpen = false;
            _currentMenu.OnAnimationEnded = OnMenuAnimated;
        }
        else
        {
            OnMenuAnimated();
        }

        // During the tutorial every menu change fires RemovePanel.
        if(Singleton<PersistentValues>.Instance.tutorialData.isTutorial){
            EventManager.TriggerEvent("RemovePanel");

        }


    }

    /// <summary>
    /// Hides the old screen and makes the target current and open. It then shows the garage display
    /// unless the target has HidesGarage set. The top bar changes only when its state differs from
    /// what the target wants: an open bar with a HidesTopBar target is closed and deactivated, and
    /// a closed bar with a target that keeps it is opened.
    /// </summary>
    void OnMenuAnimated()
    {
            _menuToShow.OnAnimationEnded = null;
            if (_currentMenu != null)
            {
                _currentMenu.gameObject.SetActive(false);
            }
            _currentMenu = _menuToShow;
        
            _currentMenu.gameObject.SetActive(true);
            _currentMenu.IsOpen = true;
        

            spawnerActive(!_currentMenu.HidesGarage);
            

            if (TopProfileBar != null)
            {
                if (TopProfileBar.IsOpen)
                {
                    if (_menuToShow.HidesTopBar)
                    {
                        TopProfileBar.IsOpen = false;
                        TopProfileBar.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!_menuToShow.HidesTopBar)
                    {
                        TopProfileBar.gameObject.SetActive(true);
                        TopProfileBar.IsOpen = true;
                    }
                }
            }

            
            _currentMenu.gameObject.SetActive(true);
            _currentMenu.IsOpen = true;

    }

    /// <summary>
    /// Does nothing until ReadyForGame is set. It then drops all history and leaves just splash and
    /// main menu, so Back from the main menu returns to the splash entry.
    /// </summary>
    public void GoToMainMenu()
    {
        if (!Singleton<PersistentValues>.Instance.ReadyForGame)
        {
            return;
        }
        if (_currentMenu != null)
        {
            _currentMenu.IsOpen = false;
            _currentMenu.gameObject.SetActive(false);
        }

        _menuPool.Clear();

        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(true);
        MainMenu.IsOpen = true;
        _currentMenu = MainMenu;

        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;

        activateGarage();

        // Tutorial branching. Before the enemy-race stage with no car, it fires Tut_01; in that
        // stage with no car, it sends the player to the tier-1 dealer.
        if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
        {
            if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorialEnemyRace)
            {
                if (!Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
                {

                    EventManager.TriggerEvent("Tut_01");
                }
               
            }
            else {
                if (!Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
                {
                    this.GoToCarDealerShowRoom(1);

                }
            }
        }
    }

    /// <summary>
    /// Same rebuild as GoToMainMenu but with no ReadyForGame guard and no tutorial branching. Start
    /// uses it when coming back from a race.
    /// </summary>
    public void MainMenuFromGameplay()
    {
        _menuPool.Clear();
        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(true);
        MainMenu.IsOpen = true;
        _currentMenu = MainMenu;

        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;

        activateGarage();
    }

    /// <summary>
    /// Tier 2 and 3 pick their own menus, and any other value keeps tier 1. The history becomes
    /// splash, main, tier menu, then the crew menu, so Back lands on the tier menu.
    /// </summary>
    public void GoToCrewRaceMenu(int tier)
    {
        if (!Singleton<PersistentValues>.Instance.ReadyForGame)
        {
            return;
        }
        Menu target = CrewRaceMenuTier1;

        if (tier == 1)
        {
            target = CrewRaceMenuTier1;
        }
        else if (tier == 2)
        {
            target = CrewRaceMenuTier2;
        }
        else if (tier == 3)
        {
            target = CrewRaceMenuTier3;
        }

        _menuPool.Clear();
        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(false);
        MainMenu.IsOpen = false;

        _menuPool.Add(TieredRaceMenu);
        TieredRaceMenu.gameObject.SetActive(false);
        TieredRaceMenu.IsOpen = false;

        _menuPool.Add(target);
        target.gameObject.SetActive(true);
        target.IsOpen = true;
        _currentMenu = target;

        TopProfileBar.gameObject.SetActive(true);
        // Unlike the other rebuilds, the top bar object is activated but left in its closed state.
        TopProfileBar.IsOpen = false;

        activateGarage();
    }

    public void GoToTierMenu()
    {
        if (!Singleton<PersistentValues>.Instance.ReadyForGame)
        {
            return;
        }
        _menuPool.Clear();
        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(false);
        MainMenu.IsOpen = false;

        _menuPool.Add(TieredRaceMenu);
        TieredRaceMenu.gameObject.SetActive(true);
        TieredRaceMenu.IsOpen = true;
        _currentMenu = TieredRaceMenu;

        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;

        activateGarage();
    }

    /// <summary>
    /// Like GoToTierMenu, but the daily rewards screen sits on top and starts panning from the
    /// player's count of consecutive daily races.
    /// </summary>
    public void GoToTierMenuAndDailyRewards()
    {
        if (!Singleton<PersistentValues>.Instance.ReadyForGame)
        {
            return;
        }
        _menuPool.Clear();
        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(false);
        MainMenu.IsOpen = false;

        _menuPool.Add(TieredRaceMenu);
        TieredRaceMenu.gameObject.SetActive(false);
        TieredRaceMenu.IsOpen = false;

        _menuPool.Add(DailyRewards);
        DailyRewards.gameObject.SetActive(true);
        DailyRewards.IsOpen = true;
        _currentMenu = DailyRewards;
        DailyRewards.startPanning(_persistantValues.playerData.consecutiveDailyRaces);

        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;

        activateGarage();
    }

    /// <summary>
    /// Asks the current menu to close and passes submitBack to run afterwards. In the tutorial the
    /// new-car dealer cannot be left before a car is bought; popup 20 is shown instead.
    /// </summary>
    public void GoBack()
    {
        Fabric.EventManager.Instance.PostEvent("DefaultClick", Fabric.EventAction.PlaySound);

        if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
        {
            _currentMenu.menuWillClose(submitBack);
        }
        else
        {
            if (_currentMenu != NewCarDealer)
            {
                _currentMenu.menuWillClose(submitBack);
            }
            else
            {
                if (!Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
                {
                    GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(20);
                }
                else
                {
                    _currentMenu.menuWillClose(submitBack);
                }
            }
        }
    }

    /// <summary>
    /// Relies on at least one entry remaining after the removal. For example, history splash, main
    /// with main current leaves splash, which is then shown through ShowMenu.
    /// </summary>
    private void submitBack()
    {
        if (_menuPool.Contains(_currentMenu))
        {
            _menuPool.Remove(_currentMenu);
        }

        ShowMenu(_menuPool[_menuPool.Count - 1]);
    }

    /// <summary>
    /// Overlays the popup on the current menu and gives it the top bar. The history and the current
    /// menu stay unchanged.
    /// </summary>
    public void ShowPopup(PopupScreen popup)
    {
        popup.TopBarMenu = TopProfileBar;

        popup.OverMenu(_currentMenu);
        popup.gameObject.SetActive(true);
        popup.IsOpen = true;
    }

    /// <summary>
    /// Closes the current menu and the top bar, then loads the loading-screen scene by name.
    /// </summary>
    public void LoadIngame()
    {
        _currentMenu.IsOpen = false;
        TopProfileBar.IsOpen = false;
        Application.LoadLevel("LoadingScreenScene");
    }

    /// <summary>
    /// Restores fuel earned since the last session, then records now as the new session start and
    /// resets the per-session spend.
    /// </summary>
    public void checkLastSession()
    {
        // Snapshot used below so this pass cannot take a non-empty tank down to zero.
        int originalFuelValue = _persistantValues.playerData.fuelAvailable;
        //To init it first time
        if (_persistantValues.playerData.lastSession.Year == 1)
        {
            _persistantValues.playerData.fuelAvailable = _persistantValues.fuelTankLimit;
        }
        else
        {
            // Elapsed minutes as a double, so fractions count toward accumTime.
            double timeDif = DateTime.Now.Subtract(_persistantValues.playerData.lastSession).TotalMinutes;

            // Below one full interval, the time is only banked and the fuel stays the same.
            if ((timeDif + _persistantValues.playerData.accumTime) < ConstantValues.MINUTES_FOR_FUEL_REFILL)
            {
                _persistantValues.playerData.accumTime += timeDif;
            }
            else
            {
                timeDif += _persistantValues.playerData.accumTime;
                _persistantValues.playerData.accumTime = timeDif % ConstantValues.MINUTES_FOR_FUEL_REFILL;
                // Elapsed minutes plus carried time are divided by MINUTES_FOR_FUEL_REFILL with
                // integer division, so a partial interval earns nothing yet. The fuel spent this
                // session is then subtracted. For example, if the interval is 30, 70 minutes with
                // 2 fuel spent gives 70/30 - 2 = 0 units, and the 10 leftover minutes are banked
                // in accumTime for the next unit.
                int result = ((int)timeDif / ConstantValues.MINUTES_FOR_FUEL_REFILL) - _persistantValues.playerData.fuelSpentInSession;
                result += _persistantValues.playerData.fuelAvailable;
                // Adds the stored fuel and clamps it to 0 through the tank limit. For example,
                // with a limit of 10, 8 stored and 5 earned, 13 is clamped to 10.
                _persistantValues.playerData.fuelAvailable = Mathf.Clamp(result, 0, _persistantValues.fuelTankLimit);
            }
        }

        _persistantValues.playerData.lastSession = DateTime.Now;
        _persistantValues.playerData.fuelSpentInSession = 0;
        // If the result reached zero while the player had fuel before, the earlier amount is
        // restored.
        if (_persistantValues.playerData.fuelAvailable <= 0 && originalFuelValue > 0)
        {
            _persistantValues.playerData.fuelAvailable = originalFuelValue;
        }
        _fuelContainer.Init(_persistantValues.playerData.fuelAvailable);
        // A full tank gets no banked time, and the refill clock restarts from now.
        if (_persistantValues.playerData.fuelAvailable >= _persistantValues.fuelTankLimit)
        {
            _persistantValues.playerData.accumTime = 0;
            _persistantValues.playerData.lastRefill = DateTime.Now;
        }
    }

    /// <summary>
    /// Stores the cost for the confirm callback, then shows the confirm popup with refillTank as
    /// the confirm action and no cancel action.
    /// </summary>
    public void purchaseTankRefill(int cost)
    {
        purchaseTankRefillCost = cost;
        premiumPurchaseConfirm.showPopup(cost, refillTank, null);
    }

    /// <summary>
    /// Charges the stored cost and fills the tank if the gold covers it; otherwise it opens the
    /// hard-currency shop. Either way the watch-ad fuel popup is closed.
    /// </summary>
    private void refillTank()
    {
        if (_persistantValues.PlayerPremiumGold >= purchaseTankRefillCost)
        {

            _persistantValues.increasePlayerPremiumGold(-purchaseTankRefillCost);
            _fuelContainer.refillTank();
        }
        else
        {
            hardCurrencyShop.SetActive(true);
        }
        if (WatchAdFuelPopUp.activeInHierarchy)
            WatchAdFuelPopUp.SetActive(false);
    }

    /// <summary>
    /// Fills the tank without any charge. refillFuelForFree uses it.
    /// </summary>
    public void debugRefillTank()
    {
        _fuelContainer.refillTank();
    }

    public void spendFuelPoint()
    {
        _fuelContainer.spendFuel(null,0);
    }

    /// <summary>
    /// Restores one unit per iteration and clears the banked time each time. Zero or a negative
    /// amount does nothing.
    /// </summary>
    public void refillTank(int amnt)
    {
        for (int i = 0; i < amnt; i++)
        {
            _persistantValues.playerData.accumTime = 0;
            _fuelContainer.restoreFuel(true);
        }
    }

    /// <summary>
    /// The fuel popup is pushed as a menu, so it joins the history and Back leaves it.
    /// </summary>
    public void showNoFuelPopup()
    {
        ShowMenu(fuelPopup);
    }

    /// <summary>
    /// The first call spends one fuel unit and passes FuelPointSpent as the callback. Later calls
    /// skip spending and invoke the stored delegate.
    /// </summary>
    public void StartRace()
    {
        if (!fuelPaid)
        {
            _fuelContainer.spendFuel(FuelPointSpent,1);
            fuelPaid = true;
        }
        else
        {
            fuelPointSpent();
        }
    }

    /// <summary>
    /// Restores one unit when the tank is not full and nextRefill, moved earlier by the banked
    /// minutes, has passed. The banked time is then cleared.
    /// </summary>
    private void checkRefill()
    {
        if (_persistantValues.playerData.fuelAvailable < _persistantValues.fuelTankLimit && _persistantValues.playerData.nextRefill.AddMinutes(-_persistantValues.playerData.accumTime) <= DateTime.Now)
        {
            _persistantValues.playerData.accumTime = 0;
            // update fuel container
            _fuelContainer.restoreFuel(false);

        }
    }

    /// <summary>
    /// Routes the player after fuel is paid. Crew races open the menu for the selected tier, so
    /// tiers outside 1 to 3 do nothing. Ladder, training and daily races load gameplay, and other
    /// race types do nothing.
    /// </summary>
    private void FuelPointSpent()
    {
        if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.CREW)
        {
            if (Singleton<MatchupManager>.Instance.selectedTier == 1)
            {
                ShowMenu(CrewRaceMenuTier1);
            }
            else if (Singleton<MatchupManager>.Instance.selectedTier == 2)
            {
                ShowMenu(CrewRaceMenuTier2);
            }
            else if (Singleton<MatchupManager>.Instance.selectedTier == 3)
            {
                ShowMenu(CrewRaceMenuTier3);
            }
        }

        if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.LADDER ||
        Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.TRAIN ||
        Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY)
        {
            LoadIngame();
        }



    }

    public void showOptions()
    {
        if (OptionsMenu != null)
        {
            OptionsMenu.SetActive(true);
        }
    }

    public void hideOptions()
    {
        if (OptionsMenu != null)
        {
            OptionsMenu.SetActive(false);
        }
    }

    public void GoToUpgrades()
    {
        if (!Singleton<PersistentValues>.Instance.ReadyForGame)
        {
            return;
        }
        Debug.Log(_currentMenu.GetType().ToString());
        // Compares exact types, so a subclass of the showroom is not force-closed here.
        if (_currentMenu.GetType()==typeof(CarDealerShoowRoom)) {
            ((CarDealerShoowRoom)_currentMenu).forceClose();
        }

        _currentMenu.IsOpen = false;
        _currentMenu.gameObject.SetActive(false);

        _menuPool.Clear();

        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(false);
        MainMenu.IsOpen = false;

        _menuPool.Add(UpgradesMenu);
        UpgradesMenu.gameObject.SetActive(true);
        UpgradesMenu.IsOpen = true;
        _currentMenu = UpgradesMenu;

        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;

        activateGarage();
    }

    /// <summary>
    /// Rebuilds the history as splash, main, player garage, with the usual ReadyForGame guard.
    /// </summary>
    public void GoToGarage()
    {
        if (!Singleton<PersistentValues>.Instance.ReadyForGame)
        {
            return;
        }

        _currentMenu.IsOpen = false;
        _currentMenu.gameObject.SetActive(false);

        _menuPool.Clear();

        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(false);
        MainMenu.IsOpen = false;

        _menuPool.Add(PlayerGarage);
        PlayerGarage.gameObject.SetActive(true);
        PlayerGarage.IsOpen = true;
        _currentMenu = PlayerGarage;

        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;

        activateGarage();
    }

    /// <summary>
    /// Has no ReadyForGame guard, so the tutorial can call it from Start. It builds the history as
    /// splash, main, dealer, lists cars for the given tier, and shows the showroom once the
    /// dealer's open animation ends.
    /// </summary>
    public void GoToCarDealerShowRoom(int forTier=1)
    {
        if (_currentMenu != null)
        {
            _currentMenu.IsOpen = false;
            _currentMenu.gameObject.SetActive(false);
        }

        _menuPool.Clear();

        _menuPool.Add(SplashScreen);
        SplashScreen.gameObject.SetActive(false);
        SplashScreen.IsOpen = false;

        _menuPool.Add(MainMenu);
        MainMenu.gameObject.SetActive(false);
        MainMenu.IsOpen = false;

        _menuPool.Add(NewCarDealer);
        NewCarDealer.gameObject.SetActive(true);
        NewCarDealer.IsOpen = true;
        this._currentMenu = NewCarDealer;

        
        _currentMenu.gameObject.SetActive(true);
        _currentMenu.IsOpen = true;

        _currentMenu.OnAnimationEnded = activateCarDealerShowRoom;

        NewCarDealer.GetComponent<CarDealerShoowRoom>().listByTier(forTier);
        TopProfileBar.gameObject.SetActive(true);
        TopProfileBar.IsOpen = true;
    }

    /// <summary>
    /// Moves the displayed car between the CarModel and NotShowed layers. If no car is displayed,
    /// it places the user's selected car on the spawner whatever the flag is. The garage mesh
    /// switches between Default and NotShowed.
    /// </summary>
    public void spawnerActive(bool active)
    {
        if (spawner.showingCar != null)
        {
            CullingLayers.setLayerRecursively(spawner.showingCar, active ? CullingLayers.CarModel : CullingLayers.NotShowed);
        }
        else
        {
            spawner.putCarOnSpawner(_persistantValues.userSelectedCarIndex, true);
        }

        CullingLayers.setLayerRecursively(spawner.garageMesh, active ? CullingLayers.Default : CullingLayers.NotShowed);
    }

    /// <summary>
    /// Hides the tutorial's free-fuel popup, then refills the tank at no cost.
    /// </summary>
    public void refillFuelForFree() {
        GameObject.Find("TutorialManager").GetComponent<TutorialManager>().PopUpGivingFreeFuel.SetActive(false);
        debugRefillTank();
    }


}
