using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarDealerController : Menu
{
    public SpawnerRotation carSpot;
    public GameObject confirmationPopup;
    public Text SelectedCarTitle;
    public Text PowerAmnt;
    public Text WeightAmnt;
    public Text GripAmnt;
    public Text GearboxAmnt;
    public Slider PowerBar;
    public Slider WeightBar;
    public Slider GripBar;
    public Slider GearboxBar;
    public GameObject BuyPanel;
    public GameObject DrivePanel;

    private int _selectedTier = 0;
    private int _showingCar = 0;

    private PersistentValues _persistentValues;
    private ScriptableCar _scriptableCar;

    private List<ScriptableCar> carsInTier = new List<ScriptableCar>();
    private string carBougthWith = "NONE";

    /// <summary>
    /// Opens on tier 1 and shows its first car.
    /// </summary>
    public override void OnMenuActivated()
    {
        base.OnMenuActivated();

        _persistentValues = Singleton<PersistentValues>.Instance;

        // SelectCarTier returns early if tier 1 was already selected, so this call does not reset
        // the list.
        SelectCarTier(1);
        _showingCar = 0;

        // Needed when the tier was unchanged and SelectCarTier did not show its first car;
        // carsInTier must not be empty.
        carSpot.showCarByName(carsInTier[_showingCar].CarName, false);

        checkPurchasedCar();
    }

    /// <summary>
    /// Matches by asset name and selects every matching index, so a duplicate entry leaves the last
    /// match selected.
    /// </summary>
    public void DriveCar()
    {
        for (int i = 0; i < _persistentValues.userAvailableCars.Count; i++)
        {
            if (_persistentValues.userAvailableCars[i].name == carsInTier[_showingCar].name)
            {
                _persistentValues.setUserSelectedCar(i);
                _persistentValues.userSelectedCar = _persistentValues.userAvailableCars[i];
            }
        }
    }

    private void updateCarStats(bool isOwned = false)
    {
        // Stats come from the asset loaded by name under Cars/standard, and the buy methods read
        // their costs from it too.
        _scriptableCar = Resources.Load("Cars/standard/" + carsInTier[_showingCar].name) as ScriptableCar;

        SelectedCarTitle.text = _scriptableCar.CarName;
        PowerBar.value = _scriptableCar.BaseStats.BasePower;
        WeightBar.value = _scriptableCar.BaseStats.BaseWeigth;
        // Grip is stored as a small fraction and scaled by 1000 for the bar, so 0.85 shows as 850.
        GripBar.value = _scriptableCar.BaseStats.BaseGrip * 1000;
        GearboxBar.value = _scriptableCar.BaseStats.BaseTransmition;

        PowerAmnt.text = PowerBar.value.ToString();
        WeightAmnt.text = WeightBar.value.ToString();
        GripAmnt.text = GripBar.value.ToString();
        GearboxAmnt.text = GearboxBar.value.ToString();
    }

    /// <summary>
    /// Looks if the selected car is something purchased or not despñaying the correct buttons and values
    /// </summary>
    private void checkPurchasedCar()
    {
        bool carPurchased = false;

        foreach (ScriptableCar sc in _persistentValues.userAvailableCars)
        {
            if (sc.name == carsInTier[_showingCar].name)
            {
                carPurchased = true;
                break;
            }
        }

        if (carPurchased)
        {
            BuyPanel.SetActive(false);
            DrivePanel.SetActive(true);
        }
        else
        {
            BuyPanel.SetActive(true);
            DrivePanel.SetActive(false);
        }

        updateCarStats(carPurchased);
    }

    /// <summary>
    /// Selects the Tier of Cars to buy
    /// </summary>
    /// <param name="tier"></param>
    public void SelectCarTier(int tier)
    {
        // Check if is the same as the current tier
        if (_selectedTier == tier)
        {
            return;
        }

        _selectedTier = tier;

        // Sets the listo of available cars in this tier
        if (tier == 1)
            carsInTier = _persistentValues.Tier1Cars;
        else if (tier == 2)
            carsInTier = _persistentValues.Tier2Cars;
        else if (tier == 3)
            carsInTier = _persistentValues.Tier3Cars;

        // Sets in the car place
        _showingCar = 0;
        carSpot.showCarByName(carsInTier[_showingCar].CarName, false);

        checkPurchasedCar();
    }

    /// <summary>
    /// Shows the Next Car
    /// </summary>
    public void ShowNextCar()
    {
        if (_showingCar < carsInTier.Count - 1)
        {
            _showingCar ++;
            carSpot.showCarByName(carsInTier[_showingCar].CarName, false);
            
            checkPurchasedCar();
        }
    }

    /// <summary>
    /// Shows the previous car
    /// </summary>
    public void ShowPreviousCar()
    {
        if (_showingCar > 0)
        {
            _showingCar --;
            carSpot.showCarByName(carsInTier[_showingCar].CarName, false);

            checkPurchasedCar();
        }
    }

    /// <summary>
    /// Sets the car bougth with Premium money reducing the correct pertinent money
    /// </summary>
    public void BuyWithPremium(MenuManager menuManager)
    {
        // Without enough premium gold nothing happens and no popup opens.
        if (_scriptableCar.PremiumCost <= _persistentValues.PlayerPremiumGold)
        {
            carBougthWith = "PREMIUM";

            ConfirmationPopup popup = confirmationPopup.GetComponent<ConfirmationPopup>();
            popup.confirmCallback = MakeCarPurchased;

            menuManager.ShowPopup(popup);
        }
    }


    /// <summary>
    /// Sets the car bougth with Normal money reducing the correct pertinent money
    /// </summary>
    public void BuyWithNormal(MenuManager menuManager)
    {
        // The cost is checked here, not on confirmation, so the balance could change before the
        // popup is confirmed.
        if (_scriptableCar.NormalCost <= _persistentValues.PlayerStandarGold)
        {
            carBougthWith = "NORMAL";

            ConfirmationPopup popup = confirmationPopup.GetComponent<ConfirmationPopup>();
            popup.confirmCallback = MakeCarPurchased;
            
            menuManager.ShowPopup(popup);
        }
    }

    /// <summary>
    /// Withdraws the money for the car and adds it to the player's cars
    /// </summary>
    private void MakeCarPurchased()
    {
        if (carBougthWith == "NORMAL")
        {
            _persistentValues.increasePlayerStandarGold(-_scriptableCar.NormalCost);
        }
        else if (carBougthWith == "PREMIUM")
        {
            _persistentValues.increasePlayerPremiumGold(-_scriptableCar.PremiumCost);
        }

        ScriptableCar car = Resources.Load("Cars/standard/" + carsInTier[_showingCar].name) as ScriptableCar;
        // Marks the loaded car asset as purchased, then adds it to the player's cars and a white
        // Car entry to the save data.
        car.Purchased = true;
        _persistentValues.userAvailableCars.Add(car);

        Car cPurchased = new Car(carsInTier[_showingCar].name, carsInTier[_showingCar].CarName, new CarColor(255,255,255));
        _persistentValues.playerData.purchasedCars.Add(cPurchased);

        if(_persistentValues.userAvailableCars.Count > 0)
        {
            // Configures the car just added, which is always the last entry.
            _persistentValues.configureCar(_persistentValues.userAvailableCars.Count - 1);
        }

        // Refreshes the panels so the Drive panel replaces Buy.
        checkPurchasedCar();
    }
}
