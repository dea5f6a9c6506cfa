using UnityEngine;

/// <summary>
/// Imported car arrived popup.
/// </summary>
public class ImportedCarArrivedPopup : Menu {
	public LanguageComponent textContent;
	[SerializeField] private MenuManager _manager;
	[SerializeField] private MyGarageController _garage;
	[SerializeField] private CarDealerShoowRoom _showRoom;
	private ImportManager.ImportedCar _car;
	
	/// <summary>
	/// The car name must be set before defaultText so the message is built with it.
	/// </summary>
	public void showPopup(ImportManager.ImportedCar car){
		_car = car;
		this.textContent.setVariableExpresion(car.carName);
		this.textContent.defaultText();
		this.gameObject.SetActive(true);
	}
	
	public void noAction(){
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Flags the showroom to rebuild before opening the garage, so the new car is listed. The car
	/// was already added by MainMenuController before this popup showed.
	/// </summary>
	public void yesAction(){
		this.gameObject.SetActive(false);
		_showRoom.needToReinit = true;
		_manager.GoToGarage();
	}
	
	public void shareAction(){
		this.gameObject.SetActive(false);
	}
}
