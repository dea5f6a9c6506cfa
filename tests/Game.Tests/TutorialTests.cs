/*
 * Follows a new player through the tutorial by tapping menus and running races, then checks the
 * flags in Values.tutorialData and what is on screen. Modes turns the tier-1 race menu into a
 * short string and Popups turns the TutorialManager's popups into an id array, so assertions can
 * compare them; Race runs one mode's race and returns to the menus. The first test starts from a
 * fresh save and walks the modes in unlock order; the second starts from a save with one boss
 * beaten.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorial (J21), followed through its races.</summary>
public class TutorialTests : RaceMenuTest
{
	/// <summary>The tier-1 modes on screen, "(locked)" when shown but not tappable.</summary>
	static string Modes()
	{
		GameObject race = Tier(1).gameObject;
		// The fixed name order sets the output order, and hidden modes are left out: an active but
		// non-interactable Train and an active Crew give "Train(locked) Crew".
		return string.Join(" ", new[] { "Train Race", "Crew Race", "Chain Race", "Daily Race", "Mission Race" }
			.Select(n => SceneKit.Find(race, n)).Where(o => o.activeSelf)
			.Select(o => o.name.Split(' ')[0] + (o.GetComponent<Button>().interactable ? "" : "(locked)")));
	}

	/// <summary>The ids of the tutorial popups on screen.</summary>
	static int[] Popups()
	{
		GameObject[] popups = Find<TutorialManager>().tutPopUps;
		// A popup's index in tutPopUps is its id, and null slots are skipped, so if only slot 9 is
		// active the result is { 9 }.
		return Enumerable.Range(0, popups.Length).Where(i => popups[i] != null && popups[i].activeSelf).ToArray();
	}

	/// <summary>GO RACE on the tier's selected mode (crew through the crew menu), the race, and back to the menus.</summary>
	static void Race(string mode, bool win = false)
	{
		Tap("Tier 1/" + mode);
		Tap("Tier 1/GO RACE");
		if (mode == "CREW")
		{
			// A crew race goes through the crew menu, so four seconds of frames pass before its
			// own GO RACE is tapped.
			Host.Advance(4);
			Tap("Crew Race Tier 1/GO RACE");
		}
		Drive(win);
		Tap("CONTINUE");
		// After a crew race, NEXT on the crew menu is also needed to leave it.
		if (mode == "CREW") Tap("Crew Race Tier 1/NEXT");
	}

	[Fact]
	public void AfterTheFirstCarTheModesUnlockInOrderEachPopupShownOnce()
	{
		Start();
		Tap("OK");
		Run("call Car Dealer buyCarWithNormal");
		Tap("Yes");
		Tap("GET IT NOW");
		TutorialData tut = Values.tutorialData;
		Assert.True(tut.boughtCar && tut.isTutorial);
		Assert.Same(Menus.MainMenu, Menus.currentMenu);
		Assert.Equal(new[] { 9 }, Popups());

		// Training first; its popup is 10 the first time, 11 after.
		Tap("Tutorial Popup 9/OK");
		Tap("RACE");
		Assert.Equal("Train", Modes());
		Assert.Equal(new[] { 10 }, Popups());
		Tap("BACK");
		Tap("RACE");
		Assert.Equal(new[] { 11 }, Popups());
		Race("TRAIN");
		Assert.True(tut.playedTrain);
		Assert.Equal(new[] { 12 }, Popups());

		Tap("RACE");
		Assert.Equal("Train(locked) Crew", Modes());
		Assert.Equal(new[] { 13 }, Popups());
		Race("CREW");
		Assert.True(tut.playedCrew);
		Assert.Equal(new[] { 14 }, Popups());

		// Two ladder races, the ladder popup only before the first.
		for (int i = 0; i < 2; i++)
		{
			Tap("RACE");
			Assert.Equal("Train(locked) Crew(locked) Chain", Modes());
			// On the second pass the result is empty, so the ladder popup is not shown again.
			Assert.Equal(i == 0 ? new[] { 16 } : new int[0], Popups());
			Race("LADDER");
		}
		Assert.True(tut.playedFirstLadder && tut.playedSecondLadder);

		Tap("RACE");
		Assert.Equal("Train(locked) Crew(locked) Chain(locked) Daily", Modes());
		Assert.Equal(new[] { 18 }, Popups());
		Race("DAILY");
		Assert.True(tut.playedDaily);
		// The daily race ends on Daily Rewards, not the main menu.
		Assert.Same(Menus.DailyRewards, Menus.currentMenu);

		// Every mode open, the missions popup once.
		Tap("Daily Rewards/CLOSE");
		Assert.Equal("Train Crew Chain Daily Mission", Modes());
		Assert.Equal(new[] { 19 }, Popups());
		Tap("BACK");
		Tap("RACE");
		// A later visit shows no popup, yet the tutorial is still on.
		Assert.Empty(Popups());
		Assert.True(tut.isTutorial);
	}

	[Fact]
	public void BeatingTheSecondBossEndsTheTutorialAndOpensAdvancedTrainingOnce()
	{
		Returning((data, tut) =>
		{
			tut.isTutorial = tut.boughtCar = tut.playedTrain = tut.playedCrew = tut.playedFirstLadder = tut.playedSecondLadder = tut.playedDaily = true;
			tut.showedMissionsPopUp = tut.showedTrainPopUp = tut.showedLadderPopUp = tut.showedUpgradesPopUp = true;
			// With one boss beaten, the crew win below brings the count to 2.
			data.tier1DefeatedBoss = 1;
		}, "t2 1 mustang");
		Tap("RACE");
		Race("CREW", true);
		Assert.Equal(2, Values.playerData.tier1DefeatedBoss);
		Assert.False(Values.tutorialData.isTutorial);
		Assert.True(Values.tutorialData.tier1advancedEnabled);
		Assert.False(Values.tutorialData.tier1expertEnabled);

		TutorialManager manager = Find<TutorialManager>();
		Tap("RACE");
		Assert.True(manager.AdvancedTrainDifficultyUnlockedPopUp.activeSelf);
		Assert.Contains("Category Group/Advanced [toggle off]", Run("show Tier 1"));
		Tap("Advanced Unlocked Popup/OK");
		Assert.False(manager.AdvancedTrainDifficultyUnlockedPopUp.activeSelf);
		// After a restart from the save, the advanced popup is not shown again.
		Restart();
		ToMainMenu();
		Tap("RACE");
		Assert.False(Find<TutorialManager>().AdvancedTrainDifficultyUnlockedPopUp.activeSelf);
	}
}
