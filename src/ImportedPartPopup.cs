/*
 * Announces an arrived part upgrade. ShowPopup stores the car, part type and level, and fills in
 * the car's large name. It shows one panel when the part is for the selected car and another when
 * it is not. Both GoNow and dismissPopup pass the stored part to the upgrades menu with
 * tagForceUpgrade.
 */
using UnityEngine;

/// <summary>
/// Imported part popup.
/// </summary>
public class ImportedPartPopup : Menu {
	public MenuManager manager;
	public UpgradesMenuController upgrades;
	public GameObject SelectedCarPanel;
	public GameObject OtherCarPanel;
	public LanguageComponent carPopUp;
	
	private int upgradeLevel;
	private string carName = string.Empty;
	private BaseUpgrade.TYPE partType = BaseUpgrade.TYPE.BODY;
	
	public void ShowPopup(string carName, BaseUpgrade.TYPE upg, int upgradeLevel){
		this.carName = carName;
		this.partType = upg;
		this.upgradeLevel = upgradeLevel;
		// Searches the tier 1, 2 and 3 lists in that order. carName must be in one of them,
		// because the result is used without a null check.
		ScriptableCar car = PersistentValues.Instance.Tier1Cars.Find(x => x.CarName == carName);
		if(car == null)
			car = PersistentValues.Instance.Tier2Cars.Find(x => x.CarName == carName);
		if(car == null)
			car = PersistentValues.Instance.Tier3Cars.Find(x => x.CarName == carName);
		this.carPopUp.setVariableExpresion(car.BaseStats.CarLargeName);
		car = null;
		if(PersistentValues.Instance.userSelectedCar.CarName == carName){
			this.SelectedCarPanel.SetActive(true);
			this.OtherCarPanel.SetActive(false);
		}else{
			this.SelectedCarPanel.SetActive(false);
			this.OtherCarPanel.SetActive(true);
		}
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Opens the upgrades menu before tagging, so the tag is set after the menu is switched.
	/// </summary>
	public void GoNow(){
		manager.GoToUpgrades();
		upgrades.tagForceUpgrade(carName, partType,upgradeLevel);
		this.gameObject.SetActive(false);
	}
	public void dismissPopup(){
		this.gameObject.SetActive(false);
		upgrades.tagForceUpgrade(carName, partType,upgradeLevel);
	}
}
