/*
 * Fills one garage list entry from values its caller writes into its text fields and carName, then
 * marks the entry as owned or not owned by looking the name up in the player's available cars.
 * Clicking an owned entry selects that car, puts it on the spawner and leaves the menu, and the
 * two bars show which entry is current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class MyCarButton : MonoBehaviour {

	public Text CarNameField, CarTierField, CarScoreField;
	public Image carImage, tierFieldBG;
	public Sprite tier1Sprite, tier2Sprite, tier3Sprite;
	public string carName = string.Empty;
	public int carTier = 1;
	public int carScore = 100;
	public int carMark = 1;
	public GameObject topSelectedBar, bottomSelectedBar;

	private MenuManager manager;
	private PersistentValues _persistantValues;
	public Sprite[] marks;
	public Sprite carNotBoughtImage;
	
	/// <summary>
	/// Call this only after CarTierField and CarScoreField hold integer text and carName is set.
	/// Both fields go through int.Parse, which throws on any other text, and the ownership lookup
	/// matches on carName. It also caches the singleton and menu manager that OnButtonClicked uses.
	/// </summary>
	public void Configure(){
		_persistantValues = Singleton<PersistentValues>.Instance;
		GameObject mainCanvas = GameObject.FindGameObjectWithTag("MainInterfaceCanvas");
		if (mainCanvas != null) {
			manager = mainCanvas.GetComponent<MenuManager>();
		}

		carTier = int.Parse(CarTierField.text);
		carScore = int.Parse(CarScoreField.text);
		// A tier other than 1, 2 or 3 leaves the background sprite as it was.
		if (carTier == 1) {
			tierFieldBG.sprite = tier1Sprite;
		} else if (carTier == 2) {
			tierFieldBG.sprite = tier2Sprite;
		} else if (carTier == 3) {
			tierFieldBG.sprite = tier3Sprite;
		} 

		ScriptableCar userAvailableCar = Singleton<PersistentValues>.Instance.userAvailableCars.Find (x => x.CarName == carName);
		if(userAvailableCar != null) {
			GetComponent<Button>().interactable = true;
			// Runs only for cars the player owns. A car never shown on the garage spot (an imported
			// car that arrived) has no image file yet and falls back to its mark sprite.
			Sprite carSprite = null;
			string imagePath = Application.persistentDataPath + "/" + CarNameField.text +".png";
			if (File.Exists(imagePath)) {
				byte[] fileData = File.ReadAllBytes(imagePath);
				// LoadImage replaces the starting 256 by 128 size with the PNG's own size. The
				// pivot of (0, 0) is the bottom left corner.
				Texture2D tex = new Texture2D(256, 128);
				tex.LoadImage (fileData);
				carSprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0, 0));
			}
			if(carSprite == null){
			carImage.overrideSprite = marks[carMark];
			}else{
				carImage.overrideSprite = carSprite;
			}
		} else {
			carImage.overrideSprite = carNotBoughtImage;
			CarScoreField.text = "n/a";
			GetComponent<Button>().interactable = false;
		}
	}



	/// <summary>
	/// Scans the cars by name. On a match it stores that index as the selected car and puts the
	/// same index on the spawner. The menu goes back whether or not a match was found.
	/// </summary>
	public void OnButtonClicked(){
		for (int i=0; i < _persistantValues.userAvailableCars.Count;i++){
			if (_persistantValues.userAvailableCars[i].CarName == carName){
				_persistantValues.setUserSelectedCar(i);

				manager.spawner.putCarOnSpawner(i, true);
			}
		}
		manager.GoBack();
	}

	public void makeSelected(bool isOn = true){
		topSelectedBar.SetActive(isOn);
		bottomSelectedBar.SetActive(isOn);
	}
}
