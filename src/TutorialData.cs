using System;

/// <summary>
/// Saved tutorial progress. A new game starts in the tutorial with the scripted enemy race
/// (isTutorial and isTutorialEnemyRace true); every other step starts false.
/// </summary>
[Serializable]
public class TutorialData
{
	public bool isTutorial = true;
	public bool isTutorialEnemyRace = true;
	public bool boughtCar;
	public bool boughtUpgrades;
	public bool gaveFreeFuelRefill;
	public bool playedTrain;
	public bool playedCrew;
	public bool playedFirstLadder;
	public bool playedSecondLadder;
	public bool playedDaily;
	public bool playedMission;
	public bool showedLadderPopUp;
	public bool showedMissionsPopUp;
	public bool showedTrainPopUp;
	public bool showedUpgradesPopUp;
	public bool tier1advancedEnabled;
	public bool tier1advancedShowed;
	public bool tier1expertEnabled;
	public bool tier1expertShowed;

	public TutorialData()
	{
	}
}
