/*
 * Race tier selection menu. On activation it scrolls to the player's achieved chapter, or first
 * shows a tier-unlocked popup when a tier has just opened. It then finds and initializes the three
 * tier controllers by their child names. In the tutorial it picks the race type of the first
 * unplayed stage and highlights that button half a second later. Outside the tutorial it
 * highlights the train race buttons in every tier.
 */
using UnityEngine;

public class MainTiersController : Menu {
	
	
	public RatePopup ratePopup;
	
	private RaceMenuController _tier1Controller;
	private RaceMenuController _tier2Controller;
	private RaceMenuController _tier3Controller;
	
	private string tutRaceType;
	
	public TierUnlockedPopup tierUnlockedPopup;
	/// <summary>
	/// Callback for the tier-unlocked popup: it scrolls, selects the tier and clears the unlock
	/// flag so the popup is not shown again, then asks for a rating 1.5 seconds later.
	/// </summary>
	private void focusOnTier(){
		GetComponent<HorizontalScrollSnap>().focusOnIndex(PersistentValues.Instance.playerData.achievedChapter);	
		MatchupManager.Instance.selectedTier = PersistentValues.Instance.playerData.achievedChapter;
		PersistentValues.Instance.unlockedTier = false;
		Invoke("rateApplication", 1.5f);
	}
	private void rateApplication(){
		ratePopup.ShowPopup();
	}
	

	public override void Awake ()
	{
		base.Awake ();
		// Sets the scroll view to open on the achieved chapter from the start.
		GetComponent<HorizontalScrollSnap>().StartingScreen = PersistentValues.Instance.playerData.achievedChapter;
	}
	
	public override void OnMenuActivated ()
	{
		base.OnMenuActivated ();
		if(PersistentValues.Instance.unlockedTier){
			tierUnlockedPopup.showPopup(focusOnTier);
		}
		else{
			GetComponent<HorizontalScrollSnap>().focusOnIndexOvrr(PersistentValues.Instance.playerData.achievedChapter, true, 100f, null);
		}
		MatchupManager.Instance.selectedTier = PersistentValues.Instance.playerData.achievedChapter;
		
		// The controllers are looked up and initialized again on every activation, by child names
		// that must exist under "Tiers".
		Transform root = transform.Search("Tiers");
		_tier1Controller = root.Search("Tier 1").gameObject.GetComponent<RaceMenuController>();
		_tier1Controller.initialize();
		_tier2Controller = root.Search("Tier 2").gameObject.GetComponent<RaceMenuController>();
		_tier2Controller.initialize();
		_tier3Controller = root.Search("Tier 3").gameObject.GetComponent<RaceMenuController>();
		_tier3Controller.initialize();
		
		_tier1Controller.ProcessTutorial();
		
		// tutRaceType holds the child name of the button that PressBtnForTutorialStage highlights,
		// so it must be set before that delayed call.
		if(!PersistentValues.Instance.tutorialData.isTutorial){
			_tier1Controller.setRaceType("train");	
			Invoke("PressBtns", 0.5f);
		}else if(!PersistentValues.Instance.tutorialData.playedTrain){
			_tier1Controller.setRaceType("train");
			tutRaceType = "Train Race";
			Invoke("PressBtnForTutorialStage", 0.5f);
		}else if(!PersistentValues.Instance.tutorialData.playedCrew){
			_tier1Controller.setRaceType("crew");
			tutRaceType = "Crew Race";
			Invoke("PressBtnForTutorialStage", 0.5f);
			GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(13);
			_tier1Controller.crewButton.onClick.Invoke();
		}else if(!PersistentValues.Instance.tutorialData.playedFirstLadder || !PersistentValues.Instance.tutorialData.playedSecondLadder){
			_tier1Controller.setRaceType("ladder");
			tutRaceType = "Chain Race";
			Invoke("PressBtnForTutorialStage", 0.5f);
			if(!PersistentValues.Instance.tutorialData.showedLadderPopUp){
				GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(16);
				PersistentValues.Instance.tutorialData.showedLadderPopUp = true;
				PersistentValues.Instance.SaveGameData();
			}
		}else if(!PersistentValues.Instance.tutorialData.playedDaily){
			_tier1Controller.setRaceType("daily");
			tutRaceType = "Daily Race";
			Invoke("PressBtnForTutorialStage", 0.5f);
			GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(18);
		}else if(!PersistentValues.Instance.tutorialData.playedMission && !PersistentValues.Instance.tutorialData.showedMissionsPopUp){
			GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(19);
			PersistentValues.Instance.tutorialData.showedMissionsPopUp = true;
			PersistentValues.Instance.SaveGameData();
		}
	}
	
	/// <summary>
	/// Sets the highlight trigger on each tier's "Train Race" button.
	/// </summary>
	private void PressBtns()
	{
		_tier1Controller.transform.Search("Train Race").gameObject.GetComponent<Animator>().SetTrigger("Highlighted");
		_tier2Controller.transform.Search("Train Race").gameObject.GetComponent<Animator>().SetTrigger("Highlighted");
		_tier3Controller.transform.Search("Train Race").gameObject.GetComponent<Animator>().SetTrigger("Highlighted");
	}
	
	private void PressBtnForTutorialStage()
	{
		_tier1Controller.transform.Search(tutRaceType).gameObject.GetComponent<Animator>().SetTrigger("Highlighted");
	}
}
