/*
 * Works out which next-stage upgrades of the player's selected car can be paid for with standard
 * gold, and shows their count in a popup. calculateUpgrades clears the earlier results and then
 * runs calculateFor once per upgrade type. Each of those calls adds to the shared list, the
 * counter and the top price, so showPopup and the getters reflect the latest run.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvailableUpgrades : Singleton<AvailableUpgrades>
{
    private GameObject interfaceCanvas;
    private PersistentValues _persistantValues;

    private List<BaseUpgrade.TYPE> purchasableUpgradesList = new List<BaseUpgrade.TYPE>();
    private int _puchasableAmount = 0;
    private int upgLevel = 0;
    private int upgPrice = 0;
    private int higestPrice = 0;
    /// <summary>
    /// calculateUpgrades does not reset this, so when nothing is affordable it keeps the type from
    /// an earlier run.
    /// </summary>
    private BaseUpgrade.TYPE _mostExpensive;

    public int purchasableAmount
    {
        get {return _puchasableAmount;}
    }

    public BaseUpgrade.TYPE mostExpensive
    {
        get { return _mostExpensive;}
    }

    public List<BaseUpgrade.TYPE> purchasableList
    {
        get { return purchasableUpgradesList; }
    }

    public int racessPlayed = 0;

	// Use this for initialization
	void Start ()
    {
        interfaceCanvas = GameObject.FindWithTag("MainInterfaceCanvas");
    }

    /// <summary>
    /// Check all the car values, collecting the upgrades the player can afford, their amount
    /// and the most expensive one
    /// </summary>
    public void calculateUpgrades()
    {
        purchasableUpgradesList.Clear();
        _puchasableAmount = 0;
        
        upgLevel = 0;
        upgPrice = 0;
        higestPrice = 0;

        racessPlayed = 0;
        _persistantValues = Singleton<PersistentValues>.Instance;

        calculateFor(BaseUpgrade.TYPE.BODY);
        calculateFor(BaseUpgrade.TYPE.ENGINE);
        calculateFor(BaseUpgrade.TYPE.INTAKE);
        calculateFor(BaseUpgrade.TYPE.NITRO);
        calculateFor(BaseUpgrade.TYPE.TIRES);
        calculateFor(BaseUpgrade.TYPE.TRANSMISION);
        calculateFor(BaseUpgrade.TYPE.TURBO);
    }

    private void calculateFor(BaseUpgrade.TYPE upgType)
    {
        upgLevel = _persistantValues.userSelectedCar.getPurchasedUpgradeStage(upgType);

        // A car already at its last stage is skipped; otherwise the price is read from the entry
        // one past the purchased stage.
        if (upgLevel < _persistantValues.userSelectedCar.Upgrade_values.getUpgradeStages(upgType))
        {
            upgPrice = _persistantValues.userSelectedCar.Upgrade_values.getUpgrades(upgType)[upgLevel+1].NormalCost;

            if (_persistantValues.PlayerStandarGold >= upgPrice)
            {
                purchasableUpgradesList.Add(upgType);

                // The strict comparison keeps the first type in call order when two prices tie.
                // Example: with 500 gold, ENGINE at 300 and TURBO at 450 give a count of 2 and
                // TURBO as the most expensive.
                if (upgPrice > higestPrice)
                {
                    higestPrice = upgPrice;
                    _mostExpensive = upgType;
                }

                ++_puchasableAmount;
            }
        }
    }


    public void showPopup()
    {
        if (interfaceCanvas == null)
            interfaceCanvas = GameObject.FindWithTag("MainInterfaceCanvas");
        if (interfaceCanvas != null)
        {
            MenuManager MManager = interfaceCanvas.GetComponent<MenuManager>();
            MManager.affordablePopup.showPopup(purchasableAmount);
        }
    }
}
