/*
 * Previews and sells paint colours for the player's selected car. Each time the menu is enabled,
 * it finds that car among the purchased cars and previews its saved colour through setCarColor.
 * setCarColor parses an "r,g,b" string into defaultCarColor and shows the cost panel when that
 * colour is not owned. checkPurchase offers the colour for a fixed 100, and buyColor adds it to
 * the car's owned list. menuWillClose keeps and saves an owned colour, or reverts to the saved
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using SmartLocalization;

public class CustomizePaintMenu : Menu {

	public ConfirmPurchase standarPurchaseConfirm;
	public SpawnerRotation carSpawn;

	public Color defaultCarColor;

	public MenuManager manager;
	public Menu buyCurrencyMenu;

	private GameObject costPanel;
	private PersistentValues _persistentValues;
	private Car selectedCar;
	private CarColor _carPreviousColor;

	private ModalWindow modalWindow;
	
	private UnityEngine.Events.UnityAction purchaseMoneyAction;
	private UnityEngine.Events.UnityAction purchaseColorAction;

	public GameObject purchaseSoftPopup;
	
	void OnEnable () {
			if (modalWindow == null)
			{
					modalWindow = ModalWindow.Instance();
			}
			purchaseMoneyAction = new UnityEngine.Events.UnityAction(goToStore);
			purchaseColorAction = new UnityEngine.Events.UnityAction(buyColor);
			_persistentValues = PersistentValues.Instance;
			// The child must keep the name Cost Panel for this lookup to find it.
			costPanel = Extensions.Search(transform, "Cost Panel").gameObject;

			if (selectedCar == null || selectedCar.ModelName != _persistentValues.userSelectedCar.CarName)
			{
					foreach (Car car in _persistentValues.playerData.purchasedCars)
					{
							if (_persistentValues.userSelectedCar.CarName == car.ModelName)
							{
									selectedCar = car;
									break;
							}
					}
			}

			// Rebuilds the saved colour as text, such as "12,39,75", and previews it.
			setCarColor("" + selectedCar.carColor.Red + "," + selectedCar.carColor.Green + "," + selectedCar.carColor.Blue);
	}

	public void setCarColor(string color) {
			if (_persistentValues == null)
			{
					_persistentValues = PersistentValues.Instance;
			}
			string[] colorData = color.Split(',');
			// Input that does not split into exactly three parts leaves defaultCarColor unchanged.
			// int.Parse throws on any part that is not a whole number, so the float channels
			// buyColor passes must hold whole values such as 12.
			if (colorData != null && colorData.Length == 3) {
					defaultCarColor = new Color (int.Parse (colorData [0]), int.Parse (colorData [1]), int.Parse (colorData [2]));
			}

			foreach (Car car in _persistentValues.playerData.purchasedCars)
			{
					if (_persistentValues.userSelectedCar.CarName == car.ModelName)
					{
							selectedCar = car;
							// Keeps the car's stored colour so that menuWillClose can revert an
							// unbought preview.
							_carPreviousColor = selectedCar.carColor;
							break;
					}
			}
        
			costPanel.SetActive(!checkColor());
			carSpawn.setCarColor(defaultCarColor);

			Fabric.EventManager.Instance.PostEvent("DefaultClick");
	}

	public override void menuWillClose(System.Action callback) {
			base.menuWillClose (callback);

			// Changes are kept only when the previewed colour is owned. In that case the colour is
			// saved and a ChangeColorMission daily mission is advanced, even if the colour did not
			// change.
			if (!checkColor())
			{
					carSpawn.setCarColor(new Color(_carPreviousColor.Red, _carPreviousColor.Green, _carPreviousColor.Blue));
			}
			else
			{
					carSpawn.setCarColor(defaultCarColor);
					PersistentValues.Instance.setCarColor(PersistentValues.Instance.userSelectedCar.CarName, defaultCarColor);
					if (PersistentValues.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.ChangeColorMission)
					{
							PersistentValues.Instance.missionsManager.updateMissionStatus(true);
					}
			}
	}

	private bool checkColor()
	{
			// Channels are truncated to int and compared one by one against each owned colour.
			CarColor carcolor = new CarColor((int)defaultCarColor.r, (int)defaultCarColor.g, (int)defaultCarColor.b);

			foreach (CarColor purchasedColor in selectedCar.purchasedColors)
			{
					if (purchasedColor.Red == carcolor.Red
							&& purchasedColor.Green == carcolor.Green
							&& purchasedColor.Blue == carcolor.Blue)
					{
							return true;
					}
			}
			return false;
	}

	public void checkPurchase()
	{
			Fabric.EventManager.Instance.PostEvent("DefaultClick");
			// The price is fixed at 100 here and again in buyColor, so both places must change
			// together.
			if (PersistentValues.Instance.PlayerStandarGold >= 100)
			{
					standarPurchaseConfirm.showPopup(100, buyColor, DoNothing);
			}
			else
			{
					purchaseMoneyAction();
			}
	}
	
	private void buyColor()
	{
			// Adds the colour only if it is not already owned. It then re-runs setCarColor so the
			// cost panel hides, deducts 100 and saves.
			if (!selectedCar.purchasedColors.Contains(new CarColor((int)defaultCarColor.r, (int)defaultCarColor.g, (int)defaultCarColor.b)))
			{
					selectedCar.purchasedColors.Add(new CarColor((int)defaultCarColor.r, (int)defaultCarColor.g, (int)defaultCarColor.b));
			}

			setCarColor(defaultCarColor.r + "," + defaultCarColor.g + "," + defaultCarColor.b);
			PersistentValues.Instance.increasePlayerStandarGold(-100);
			PersistentValues.Instance.SaveGameData();
	}
	
	private void DoNothing()
	{
			Debug.Log(string.Empty);
	}

	private void goToStore()
	{
		purchaseSoftPopup.SetActive(true);
	}

}
