/*
 * Records the tier and the car chosen on the selection screen, then previews that car and opens
 * the dealer menu.
 */
using UnityEngine;

public class CarDealerSelectorController : Menu {
    public MenuManager Manager;
    public Menu CarDealer;
    public SpawnerRotation carSpawn;
    public int selectedCarTier;
    public string selectedCar = "e30";
    /// <summary>
    /// Each activation resets the choice to the default car name.
    /// </summary>
    public override void OnMenuActivated()
    {
        base.OnMenuActivated();

        selectedCar = "e30";
    }

    public void setTier(int tier)
    {
        selectedCarTier = tier;
    }

    public void setCarName(string name)
    {
        selectedCar = name;
        carSpawn.showCarByName(selectedCar, false);
        Manager.ShowMenu(CarDealer);
    }
}
