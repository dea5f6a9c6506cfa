/*
 * Shows a popup with the count of affordable upgrades filled into its text. It then either opens
 * the upgrades menu on the most expensive category or simply closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewAffordableUpgradePopup : Menu {
	public LanguageComponent textContentLabel;
	public MenuManager manager;
	public UpgradesMenuController upgrades;
	public void showPopup(int affordableUpgrades){
		// With a count of zero or less, the label keeps its previous variable text.
		if (affordableUpgrades > 0) {
			textContentLabel.setVariableExpresion (affordableUpgrades.ToString());
		}
		gameObject.SetActive (true);
	}
	
	public void goNow(){
		manager.GoToUpgrades ();
		upgrades.selectUpgradeCategory (Singleton<AvailableUpgrades>.Instance.mostExpensive);
		gameObject.SetActive (false);
	}
	
	public void cancel(){
		gameObject.SetActive (false);
	}
}
