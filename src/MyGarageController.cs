/*
 * Keeps a list of car entries in step with the three tier car lists each time the menu is enabled,
 * and reorders those entries on request. For every car it looks for a child entry with the same
 * carName. A match is refreshed in place; otherwise a new entry is made from the prefab, filled,
 * configured and recorded in carsButtonsList. Sort reads the direction and category from the
 * OrderWayToggle and turns the list order into sibling order. newCarArrived adds an imported car
 * to the player's owned cars and selects it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MyGarageController : Menu{
	public GameObject carsLayout, carButton;
	public OrderWayToggle orderWay;
	private RectTransform _carsLayoutHolder;
	public struct carFields{
		public string carName;
		public int carTier;
		public int carScore;

		public carFields(string carName, int carTier, int carScore){
			this.carName = carName;
			this.carTier = carTier;
			this.carScore = carScore;
		}
	};
	public List<carFields> carsFields = new List<carFields>();

	public List<GameObject> carsButtonsList = new List<GameObject>();
	/// <summary>
	/// The three loops below do the same work for Tier1Cars, Tier2Cars and Tier3Cars in that order,
	/// so entries are created tier by tier. The layout holder found here is the one Sort toggles,
	/// so Sort needs this method to have run at least once.
	/// </summary>
	private void createButtons(){
		_carsLayoutHolder = transform.Search ("Cars List") as RectTransform;

		GameObject tempButton;
		MyCarButton tempCarButton;
		foreach (ScriptableCar iteratingCar in Singleton<PersistentValues>.Instance.Tier1Cars) {
			// This flag is true when a matching button already exists, and then no new button is
			// made.
			bool buttonExists = false;
			// The children are fetched again for every car, so entries created for earlier cars in
			// this same pass are found too. A car that appears twice therefore gets only one
			// entry. Each pass over the children also resets every entry's selection bars against
			// userSelectedCar, not only the matching entry.
			foreach(MyCarButton currentButton in carsLayout.GetComponentsInChildren<MyCarButton>()){
				tempCarButton = currentButton.GetComponent<MyCarButton>();
				if (iteratingCar.CarName.Equals(currentButton.carName)){
					buttonExists = true;
					if(tempCarButton != null){
						// The fields are written before Configure because Configure parses the
						// tier and score text and looks ownership up by carName.
						tempCarButton.CarNameField.text = iteratingCar.BaseStats.CarLargeName;
						tempCarButton.CarTierField.text = iteratingCar.Tier.ToString();
						tempCarButton.CarScoreField.text = iteratingCar.FittedRating.ToString();
						tempCarButton.carMark = iteratingCar.BaseStats.Mark;
						tempCarButton.carName= iteratingCar.CarName;
						tempCarButton.Configure();
					}
				}
				if (Singleton<PersistentValues>.Instance.userSelectedCar.CarName.Equals(currentButton.carName)){
					if(tempCarButton != null){
						tempCarButton.makeSelected();
				}
				}else{
					if(tempCarButton != null){
						tempCarButton.makeSelected(false);
					}
				}
			}

			if (!buttonExists){
				tempButton = Instantiate (carButton) as GameObject;
				// Assigning transform.parent keeps the world scale, so the local scale is set back
				// to 1 to undo any scaling from the new parent.
				tempButton.transform.parent = carsLayout.transform;
				tempButton.transform.localScale = new Vector3(1,1,1);
				tempCarButton = tempButton.GetComponent<MyCarButton>();
				if(tempCarButton != null){
					tempCarButton.CarNameField.text = iteratingCar.BaseStats.CarLargeName;
					tempCarButton.CarTierField.text = iteratingCar.Tier.ToString();
					tempCarButton.CarScoreField.text = iteratingCar.FittedRating.ToString();
					tempCarButton.carMark = iteratingCar.BaseStats.Mark;
					tempCarButton.carName= iteratingCar.CarName;
					tempCarButton.Configure();
					tempCarButton.makeSelected(Singleton<PersistentValues>.Instance.userSelectedCar.CarName.Equals(iteratingCar.CarName));
				}
				// Only newly made entries go into carsButtonsList. Entries that were already
				// children are not added again here.
				carsButtonsList.Add(tempButton);
			}
		}
		foreach (ScriptableCar iteratingCar in Singleton<PersistentValues>.Instance.Tier2Cars) {
			bool buttonExists = false;
			foreach(MyCarButton currentButton in carsLayout.GetComponentsInChildren<MyCarButton>()){
				tempCarButton = currentButton.GetComponent<MyCarButton>();
				if (iteratingCar.CarName.Equals(currentButton.carName)){
					buttonExists = true;
					if(tempCarButton != null){
						tempCarButton.CarNameField.text = iteratingCar.BaseStats.CarLargeName;
						tempCarButton.CarTierField.text = iteratingCar.Tier.ToString();
						tempCarButton.CarScoreField.text = iteratingCar.FittedRating.ToString();
						tempCarButton.carMark = iteratingCar.BaseStats.Mark;
						tempCarButton.carName= iteratingCar.CarName;
						tempCarButton.Configure();
					}
				}
				if (Singleton<PersistentValues>.Instance.userSelectedCar.CarName.Equals(currentButton.carName)){
					if(tempCarButton != null){
						tempCarButton.makeSelected();
					}
				}else{
					if(tempCarButton != null){
						tempCarButton.makeSelected(false);
					}
				}
			}
			
			if (!buttonExists){
				tempButton = Instantiate (carButton) as GameObject;
				tempButton.transform.parent = carsLayout.transform;
				tempButton.transform.localScale = new Vector3(1,1,1);
				tempCarButton = tempButton.GetComponent<MyCarButton>();
				if(tempCarButton != null){
					tempCarButton.CarNameField.text = iteratingCar.BaseStats.CarLargeName;
					tempCarButton.CarTierField.text = iteratingCar.Tier.ToString();
					tempCarButton.CarScoreField.text = iteratingCar.FittedRating.ToString();
					tempCarButton.carMark = iteratingCar.BaseStats.Mark;
					tempCarButton.carName= iteratingCar.CarName;
					tempCarButton.Configure();
					tempCarButton.makeSelected(Singleton<PersistentValues>.Instance.userSelectedCar.CarName.Equals(iteratingCar.CarName));
				}
				carsButtonsList.Add(tempButton);
			}
		}

		foreach (ScriptableCar iteratingCar in Singleton<PersistentValues>.Instance.Tier3Cars) {
			bool buttonExists = false;
			foreach(MyCarButton currentButton in carsLayout.GetComponentsInChildren<MyCarButton>()){
				tempCarButton = currentButton.GetComponent<MyCarButton>();
				if (iteratingCar.CarName.Equals(currentButton.carName)){
					buttonExists = true;
					if(tempCarButton != null){
						tempCarButton.CarNameField.text = iteratingCar.BaseStats.CarLargeName;
						tempCarButton.CarTierField.text = iteratingCar.Tier.ToString();
						tempCarButton.CarScoreField.text = iteratingCar.FittedRating.ToString();
						tempCarButton.carMark = iteratingCar.BaseStats.Mark;
						tempCarButton.carName= iteratingCar.CarName;
						tempCarButton.Configure();
					}
				}
				if (Singleton<PersistentValues>.Instance.userSelectedCar.CarName.Equals(currentButton.carName)){
					if(tempCarButton != null){
						tempCarButton.makeSelected();
					}
				}else{
					if(tempCarButton != null){
						tempCarButton.makeSelected(false);
					}
				}
			}
			
			if (!buttonExists){
				tempButton = Instantiate (carButton) as GameObject;
				tempButton.transform.parent = carsLayout.transform;
				tempButton.transform.localScale = new Vector3(1,1,1);
				tempCarButton = tempButton.GetComponent<MyCarButton>();
				if(tempCarButton != null){
					tempCarButton.CarNameField.text = iteratingCar.BaseStats.CarLargeName;
					tempCarButton.CarTierField.text = iteratingCar.Tier.ToString();
					tempCarButton.CarScoreField.text = iteratingCar.FittedRating.ToString();
					tempCarButton.carMark = iteratingCar.BaseStats.Mark;
					tempCarButton.carName= iteratingCar.CarName;
					tempCarButton.Configure();
					tempCarButton.makeSelected(Singleton<PersistentValues>.Instance.userSelectedCar.CarName.Equals(iteratingCar.CarName));
				}
				carsButtonsList.Add(tempButton);
			}
		}


		
	}
	void OnEnable(){
		createButtons();
	}
	/// <summary>
	/// Ordering by tier parses the tier text as an integer, and ordering by name compares the
	/// display name text. OrderBy and OrderByDescending are stable, so entries with equal keys keep
	/// their previous relative order. For example, tiers 2, 1, 3 sorted upward give 1, 2, 3.
	/// </summary>
	public void Sort(){
		if (orderWay.orderByTier) {
			if(orderWay.toggleUp){
				carsButtonsList = carsButtonsList.OrderBy(x => int.Parse(x.GetComponent<MyCarButton>().CarTierField.text)).ToList();
			}else{
				carsButtonsList = carsButtonsList.OrderByDescending(x => int.Parse(x.GetComponent<MyCarButton>().CarTierField.text)).ToList();

			}
		}else{
			if(orderWay.toggleUp){
				carsButtonsList = carsButtonsList.OrderBy(x => x.GetComponent<MyCarButton>().CarNameField.text).ToList();
			}else{
				carsButtonsList = carsButtonsList.OrderByDescending(x => x.GetComponent<MyCarButton>().CarNameField.text).ToList();
			}
		}
		// Moving each entry to the end in list order leaves the siblings in that same order, so in
		// the 1, 2, 3 example the tier 3 entry ends last. Children that are not in carsButtonsList
		// end up ahead of the sorted ones.
		foreach (GameObject carButton in carsButtonsList) {
			carButton.transform.SetAsLastSibling();
		}

		// Turning the holder off and on again makes its layout rebuild with the new sibling order.
		_carsLayoutHolder.gameObject.SetActive(false);
		_carsLayoutHolder.gameObject.SetActive(true);
	}

	/// <summary>
	/// Registers an imported car as owned, drops its saved import, appends it to the available cars
	/// and makes it the selected car.
	/// </summary>
	public void newCarArrived(ImportManager.ImportedCar importedCar){
		// The asset path is built from the import's completeName under Cars/standard in a
		// Resources folder.
		ScriptableCar scriptedCar = Resources.Load ("Cars/standard/" + importedCar.completeName) as ScriptableCar;
		scriptedCar.Purchased = true;

		Singleton<PersistentValues>.Instance.userAvailableCars.Add (scriptedCar);

		// The player data record gets the imported color through its constructor, and the same
		// color is also added to its purchased colors.
		Car tempCar = new Car (scriptedCar.name, scriptedCar.CarName, importedCar.carColor);
		tempCar.purchasedColors.Add (importedCar.carColor);

		Singleton<PersistentValues>.Instance.playerData.purchasedCars.Add (tempCar);
		Singleton<ImportManager>.Instance.UnRegisterCar (importedCar.completeName);
		// Add appends to the end, so Count - 1 is the index of the car just added. The same index
		// is passed to configureCar.
		Singleton<PersistentValues>.Instance.setUserSelectedCar (Singleton<PersistentValues>.Instance.userAvailableCars.Count - 1);
		
		if(Singleton<PersistentValues>.Instance.userAvailableCars.Count > 0){
			Singleton<PersistentValues>.Instance.configureCar(Singleton<PersistentValues>.Instance.userAvailableCars.Count - 1);
		}
	}
}
