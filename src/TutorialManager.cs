using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial popups, on the scene object named "TutorialManager". ShowTutPopUp(id) shows popup id
/// (one at a time); it is hidden by its close button or when a menu is shown ("RemovePanel").
/// "Tut_01", raised on the main menu before the first car is bought, shows popup 1. Popup 6 comes
/// after the scripted enemy race and pays TUTORIAL_06_CASH for the first car, once: paying it ends
/// the enemy race step (isTutorialEnemyRace false), so a later popup 6 pays nothing.
/// </summary>
public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Indexed by popup id; ids without a popup stay empty.
	/// </summary>
	public GameObject[] tutPopUps = new GameObject[21];
	public Button[] closeButtons = new Button[0];

	public GameObject PopUpGivingFreeFuel;
	public GameObject AdvancedTrainDifficultyUnlockedPopUp;
	public GameObject ExpertTrainDifficultyUnlockedPopUp;

	private GameObject _shownPopUp;

	void Awake () {
		foreach (Button button in closeButtons) {
			button.onClick.AddListener (ClosePopUp);
		}
	}

	void OnEnable () {
		EventManager.StartListening ("Tut_01", showFirstPopUp);
		EventManager.StartListening ("RemovePanel", RemovePanel);
	}

	void OnDisable () {
		EventManager.StopListening ("Tut_01", showFirstPopUp);
		EventManager.StopListening ("RemovePanel", RemovePanel);
	}

	public void ShowTutPopUp (int id) {
		RemovePanel ();
		if (id == 6) {
			payTutorialCash ();
		}

		if (id >= 0 && id < tutPopUps.Length && tutPopUps [id] != null) {
			_shownPopUp = tutPopUps [id];
			_shownPopUp.SetActive (true);
		} else {
			Debug.LogWarning ("No tutorial popup " + id);
		}
	}

	/// <summary>
	/// Hides the tutorial popup on screen.
	/// </summary>
	public void RemovePanel () {
		if (_shownPopUp != null) {
			_shownPopUp.SetActive (false);
			_shownPopUp = null;
		}
	}

	/// <summary>
	/// Close button of the popups: hides the tutorial popup and the difficulty-unlocked notices.
	/// The free fuel popup is closed by MenuManager.refillFuelForFree, which gives the fuel.
	/// </summary>
	public void ClosePopUp () {
		RemovePanel ();
		AdvancedTrainDifficultyUnlockedPopUp.SetActive (false);
		ExpertTrainDifficultyUnlockedPopUp.SetActive (false);
	}

	private void showFirstPopUp () {
		ShowTutPopUp (1);
	}

	private void payTutorialCash () {
		PersistentValues values = Singleton<PersistentValues>.Instance;
		TutorialData data = values.tutorialData;
		if (data.isTutorial && !data.boughtCar && data.isTutorialEnemyRace) {
			data.isTutorialEnemyRace = false;
			// Saves the tutorial data with the new balance.
			values.increasePlayerStandarGold (ConstantValues.TUTORIAL_06_CASH);
		}
	}
}
