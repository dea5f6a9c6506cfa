using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Helpers of the race menu and tutorial tests: the tier pages, a returning player's save, driving a race.</summary>
public abstract class RaceMenuTest : PlayerTest
{
	protected static MatchupManager Matchup { get { return Singleton<MatchupManager>.Instance; } }
	protected static RaceRewards Rewards { get { return Singleton<RaceRewards>.Instance; } }

	protected static RaceMenuController Tier(int t) { return SceneKit.Find(Menus.TieredRaceMenu.gameObject, "Tiers/Tier " + t).GetComponent<RaceMenuController>(); }

	protected static string Text(Component root, string path) { return SceneKit.Find(root.gameObject, path).GetComponent<Text>().text; }

	/// <summary>Spends units of the tank as races do (the refill timer starts).</summary>
	protected static void Empty(int units)
	{
		for (int i = 0; i < units; i++) Run("call MainInterfaceCanvas spendFuelPoint");
	}

	/// <summary>A veteran owning the cars, whose save is changed before the game starts again on it, at the main menu.</summary>
	protected void Returning(Action<PlayerSavedData, TutorialData> change, params string[] cars)
	{
		Veteran(cars);
		change(Values.playerData, Values.tutorialData);
		Values.SaveGameData();
		Restart();
		ToMainMenu();
	}

	/// <summary>
	/// Drives the race to its results screen: a player out to win launches and shifts at the car's
	/// ideal revs and fires the nitro; one who isn't never taps.
	/// </summary>
	protected static void Drive(bool win)
	{
		for (int i = 0; i < 30 * 60 && Find<RaceResultsController>() == null; i++)
		{
			Host.RunFrames(1);
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (!win || player == null) continue;
			CarControl car = player.GetComponent<CarControl>();
			float[] ideal = player.GetComponent<CarStats>().IdealRatio;
			int slot = car.Launched ? car.Gear : 0;
			if (car.LaunchLocked && !car.Launched || car.IsShifting || slot >= ideal.Length) continue;
			if (car.RPMRatio >= ideal[slot] - 0.01f) car.Shift();
			if (car.Gear >= 2) car.Nitro();
		}
		Host.Advance(1);
	}
}

/// <summary>Race selection (J11), crew bosses (J12), tiers (J13) and the menu side of daily races (J17).</summary>
public class RaceMenuTests : RaceMenuTest
{
	[Fact]
	public void EachModeShowsItsPanelTheOpponentsDifficultyAndTheReward()
	{
		Returning((data, tut) => data.tier1DefeatedBoss = 2);
		Tap("RACE");
		RaceMenuController race = Tier(1);
		string[] levels = { "Easy", "Medium", "Advanced", "Expert" };
		var modes = new[] {
			new { caption = "TRAIN", panel = race.trainPanel, bar = race.trainDifficultySlider, reward = Rewards.tier1TrainRewards[0], enemy = "Easy" },
			new { caption = "LADDER", panel = race.ladderPanel, bar = race.ladderDifficultySlider, reward = 1200, enemy = "Step 1" },
			new { caption = "CREW", panel = race.crewPanel, bar = race.crewDifficultySlider, reward = Rewards.tier1BossesRewards[2], enemy = "Boss 3" },
			new { caption = "DAILY", panel = race.dailyPanel, bar = race.dailyDifficultySlider, reward = Rewards.tier1DailyRewards[0], enemy = (string)null } };
		foreach (var mode in modes)
		{
			Tap("Tier 1/" + mode.caption);
			Assert.Equal(new[] { mode.panel }, new[] { race.trainPanel, race.ladderPanel, race.crewPanel, race.dailyPanel }.Where(p => p.activeSelf));
			if (mode.enemy != null) Assert.StartsWith(mode.enemy, Matchup.enemyCar.name);
			// The daily mirror match is always Medium; the others compare the cars' ratings.
			int level = mode.enemy == null ? 2 : (int)Singleton<Matcher>.Instance.compareCars(Values.userSelectedCar, Matchup.enemyCar, Matcher.MATCH_CRITERIA.HIGHEST);
			Assert.Equal(level, mode.bar.value);
			Assert.Equal(levels[level - 1], Text(race, "Rigth Panel/Difficulty"));
			Assert.Equal(mode.reward.ToString(), Text(race, "Rigth Panel/Reward Field/Reward Text Label"));
			Assert.True(race.goRaceButton.enabled, mode.caption);
		}
		// Boss 3 (rating 139) against the stock Rally (100) is an expert race; the crew bar shows 2 bosses beaten.
		Assert.Equal(4, race.crewDifficultySlider.value);
		Assert.Contains("Tier 1/Crew Race/Slider [slider 2 of 0..8]", Run("show Tier 1"));

		// The mission mode shows its banner, and GO RACE takes no tap there.
		Tap("Tier 1/MISSION");
		Assert.Equal(MatchupManager.RaceType.MISSION, Matchup.raceType);
		Assert.Same(race.MissionBanner, race.RaceModeBanner.sprite);
		Assert.Contains("nothing happens", Run("click Tier 1/GO RACE"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TrainCategoriesOpenWithTheBossesAndPickTheirPoolRewardAndANewOpponent()
	{
		Veteran();
		ToMainMenu();
		Tap("RACE");
		string shown = Run("show Tier 1/Category Group");
		Assert.Contains("Advanced [toggle off, interactable is off]", shown);
		Assert.Contains("Pro [toggle off, interactable is off]", shown);

		Returning((data, tut) => tut.tier1advancedEnabled = tut.tier1advancedShowed = tut.tier1expertEnabled = tut.tier1expertShowed = true);
		Tap("RACE");
		RaceMenuController race = Tier(1);
		string[] pools = { "0Easy", "1Medium", "2Hard" };
		foreach (int i in new[] { 1, 2, 0 })
		{
			string name = ((MatchupManager.TrainDifficulty)i).ToString();
			Tap("Tier 1/" + name.Substring(0, 1) + name.Substring(1).ToLower());
			Assert.Equal((MatchupManager.TrainDifficulty)i, Matchup.trainDifficulty);
			Assert.Equal(Rewards.tier1TrainRewards[i].ToString(), Text(race, "Rigth Panel/Reward Field/Reward Text Label"));
			Assert.Contains(Resources.LoadAll<ScriptableCar>("Cars/Tier1/train/" + pools[i]), c => c == Matchup.enemyCar);
		}
		// Each pick draws another car than the last one raced.
		string last = Matchup.enemyCar.name;
		race.categorySelected(SceneKit.Find(race.gameObject, "Rigth Panel/Train Panel/Category Group/Rookie").GetComponent<Toggle>());
		Assert.NotEqual(last, Matchup.enemyCar.name);
	}

	[Fact]
	public void GoRaceSpendsFuelAndLoadsTheRaceOrOpensTheFuelPopup()
	{
		Veteran();
		ToMainMenu();
		Tap("RACE");
		Empty(10);
		Tap("Tier 1/GO RACE");
		Assert.Same(Menus.fuelPopup, Menus.currentMenu);
		Assert.Equal(1, Application.loadedLevel);
		Tap("Fuel Popup/Close");
		Values.playerData.fuelAvailable = 10;
		Tap("Tier 1/GO RACE");
		Assert.Equal(9, Values.playerData.fuelAvailable);
		Assert.Contains("GoRaceClick", Fabric.EventManager.Instance.postedEvents);
		Assert.Equal("GamePlay Tokio", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(1, 1, 1)]
	[InlineData(2, 2, 2)]
	[InlineData(2, 1, 0)]
	public void CrewMenuShowsTheBossProgressAndRacesTheNextBossForFuel(int tier, int fuel, int spent)
	{
		Returning((data, tut) => { data.achievedChapter = tier; data.tier1DefeatedBoss = 1; data.tier2DefeatedBoss = 5; data.tier2BossWins = 1; });
		Tap("RACE");
		Tap("TIER " + tier);
		Tap("Tier " + tier + "/CREW");
		Tap("Tier " + tier + "/GO RACE");
		Menu crew = tier == 1 ? Menus.CrewRaceMenuTier1 : Menus.CrewRaceMenuTier2;
		Assert.Same(crew, Menus.currentMenu);
		Host.Advance(4);
		// Tier 1: boss 2 is next; tier 2: the crew beaten, the leader is raced again for his second slot.
		Assert.Equal(tier == 1 ? "I am boss 2 of Street Wolves. Think you can beat me?" : "Rematch! This time I win.", Text(crew, "Boss/TextPanel/Text"));
		Empty(10 - fuel);
		Tap("Crew Race Tier " + tier + "/GO RACE");
		Assert.Equal(fuel - spent, Values.playerData.fuelAvailable);
		Assert.Equal(tier == 1 ? "Boss 2" : "Boss 6", Matchup.enemyCar.name);
		Assert.Equal(tier, Values.selectedCrewTier);
		Assert.Equal(spent > 0 ? "GamePlay Tokio" : "mainInterfaceScene", Application.loadedLevelName);
		if (spent == 0) Assert.Same(Menus.fuelPopup, Menus.currentMenu);
	}

	[Theory]
	[InlineData(true, 5, 3, "Three times! Street Wolves bows to you.")]
	[InlineData(false, 2, 0, "Boss 2 is down! 2 to go before the leader.")]
	[InlineData(false, 5, 3, "Three times! Street Wolves bows to you.")]
	public void AfterABossRaceTheCrewSaysHowItWentAndNextGoesToTheMainMenu(bool lost, int beaten, int wins, string line)
	{
		Returning((data, tut) => { data.tier1DefeatedBoss = beaten; data.tier1BossWins = wins; });
		Values.comingFromPostRace = true;
		Values.loosedAgainstCrewBoss = lost;
		Menus.GoToCrewRaceMenu(1);
		Host.Advance(1);
		Menu crew = Menus.CrewRaceMenuTier1;
		string said = Text(crew, "Boss/TextPanel/Text");
		if (lost) Assert.Contains(said, new[] { "Too slow! Tune your car and come back.", "Ha! Street Wolves is out of your league." });
		else Assert.Equal(line, said);
		// The whole crew beaten three times opens the next tier.
		Assert.Equal(beaten == 5 && wins == 3, Values.unlockedTier);
		Tap("Crew Race Tier 1/NEXT");
		Assert.Same(Menus.MainMenu, Menus.currentMenu);
		Assert.False(Values.comingFromPostRace);
	}

	/// <summary>Whether the animator at the path below the menu got the trigger since the menu last went active.</summary>
	static bool Triggered(Component menu, string path, string trigger)
	{
		Animator animator = SceneKit.Find(menu.gameObject, path).GetComponent<Animator>();
		object triggers = typeof(Animator).GetField("m_Triggers", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(animator);
		return ((System.Collections.Generic.HashSet<string>)triggers).Contains(trigger);
	}

	[Theory]
	[InlineData(1, "Gang/GangMember2", "OpenAlone")]
	[InlineData(4, "Boss/Slots/BossSlot_1", "SetOn")]
	public void TheCrewOpensOnEveryVisitAndAfterALostRaceShowsWhoIsNext(int beaten, string next, string trigger)
	{
		Returning((data, tut) => data.tier1DefeatedBoss = beaten);
		Tap("RACE");
		// Each visit before a race opens the bosses one by one, the beaten ones as beaten.
		for (int visit = 0; visit < 2; visit++)
		{
			Tap("Tier 1/CREW");
			Tap("Tier 1/GO RACE");
			Host.Advance(4);
			Assert.Equal(beaten < 4, Triggered(Menus.CrewRaceMenuTier1, "Gang/GangMember1", "OpenDefeated"));
			Tap("Crew Race Tier 1/BACK");
		}
		// Lost to boss 2, he comes on alone again; lost to the leader, his win slots show.
		Tap("Tier 1/CREW");
		Tap("Tier 1/GO RACE");
		Tap("Crew Race Tier 1/GO RACE");
		Drive(false);
		Tap("CONTINUE");
		Assert.True(Triggered(Menus.CrewRaceMenuTier1, next, trigger));
	}

	[Fact]
	public void OlderCrewScreenShowsTheTiersBossesAndItsChallengeRacesTheNextBoss()
	{
		Returning((data, tut) => data.tier1DefeatedBoss = 1);
		Tap("CREW ROSTER");
		string shown = Run("show Crew Roster");
		Assert.Contains("Crew Name: \"STREET WOLVES\"", shown);
		Assert.Contains("Crew Tier: \"Tier 1\"", shown);
		Assert.Contains("Boss 4/Name: \"BOSS 4\"", shown);
		Assert.Contains("Dialog: \"I am boss 2 of Street Wolves. Think you can beat me?\"", shown);
		NewCrewRaceController roster = Find<NewCrewRaceController>();
		Assert.Equal(new[] { true, false, false, false }, roster._bossesDefeatedField.Select(f => f.gameObject.activeSelf));
		Assert.Equal("Tier 1 Beaten Boss 1", roster._bossesAvatarField[0].sprite.name);
		Tap("Crew Roster/Race!");
		Assert.Equal("Boss 2", Matchup.enemyCar.name);
		Assert.Equal(9, Values.playerData.fuelAvailable);
		Assert.Equal("GamePlay Tokio", Application.loadedLevelName);
	}

	[Fact]
	public void TiersUpToTheAchievedChapterOpenAndANewOneIsAnnouncedFocusedAndRated()
	{
		Returning((data, tut) => data.achievedChapter = 2);
		Values.unlockedTier = true;
		Tap("RACE");
		Assert.False(SceneKit.Find(Tier(2).gameObject, "Tier Locked").activeSelf);
		Assert.True(SceneKit.Find(Tier(3).gameObject, "Tier Locked").activeSelf);
		Assert.DoesNotContain("covered", Run("show Tier 2"));
		Assert.Contains("Tier 3/Rigth Panel/Go Race [button, its menu is not open or is covered]", Run("show Tier 3"));
		TierUnlockedPopup popup = Find<TierUnlockedPopup>();
		Assert.Equal("2", popup.tierLabel.text);
		Tap("Tier Unlocked Popup/Close");
		Assert.False(popup.gameObject.activeSelf);
		Assert.False(Values.unlockedTier);
		Assert.Equal(2, Matchup.selectedTier);
		Assert.Equal(1, Menus.TieredRaceMenu.GetComponent<HorizontalScrollSnap>().CurrentPage);
		Host.Advance(1);
		Assert.True(Menus.ratePopup.gameObject.activeSelf);
		// A tier-1 car on the tier-2 page is warned off the ladder and crew, not off training.
		Tap("Tier 2/LADDER");
		Assert.Equal("You need a Tier 2 car to race here.", Text(Tier(2), "Wrong Car"));
		Tap("Tier 2/TRAIN");
		Assert.False(SceneKit.Find(Tier(2).gameObject, "Wrong Car").activeSelf);
		// Next time the menu opens on the achieved tier, with no popup.
		Tap("BACK");
		Tap("RACE");
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(1, Menus.TieredRaceMenu.GetComponent<HorizontalScrollSnap>().CurrentPage);
	}

	[Fact]
	public void DailyRacesAreLimitedADayWithACoolDownAndPayTheStreak()
	{
		Returning((data, tut) => { tut.playedDaily = true; data.consecutiveDailyRaces = 4; });
		Tap("RACE");
		Tap("Tier 1/DAILY");
		RaceMenuController race = Tier(1);
		Assert.Equal(Rewards.tier1DailyRewards[4].ToString(), Text(race, "Rigth Panel/Reward Field/Reward Text Label"));
		Run("click Tier 1/GO RACE");
		PlayerSavedData data = Values.playerData;
		Assert.Equal(1, data.dailyRacesToday);
		Assert.True((DateTime.Now - data.lastDailyRace).TotalSeconds < 5);
		// The mirror match: the same car of the next tier for both, only the player's with nitro.
		Assert.Equal(2, Matchup.playerCar.Tier);
		Assert.Equal(Matchup.playerCar.CarName, Matchup.enemyCar.CarName);
		Assert.Equal(0, Matchup.playerCar.getFittedUpgradeStage(BaseUpgrade.TYPE.NITRO));
		Assert.Equal(-1, Matchup.enemyCar.getFittedUpgradeStage(BaseUpgrade.TYPE.NITRO));

		// Back at the menu the next daily race waits out the cool-down, shown as H:M:S.
		Restart();
		ToMainMenu();
		Tap("RACE");
		Tap("Tier 1/DAILY");
		race = Tier(1);
		Assert.True(race.trainLockedPanel.activeSelf);
		Assert.Matches(@"^0:(29:[0-5]?\d|30:0)$", Text(race.trainLockedPanel.transform, "Timer"));
		Assert.False(race.goRaceButton.enabled);
		Values.playerData.lastDailyRace = DateTime.Now.AddMinutes(-31);
		Host.RunFrames(2);
		Assert.False(race.trainLockedPanel.activeSelf);
		Assert.True(race.goRaceButton.enabled);
		// The day's races used up: come back tomorrow; a new day gives them back.
		Values.playerData.dailyRacesToday = Singleton<DailyRaceController>.Instance.dailyRaceAmount;
		Host.RunFrames(2);
		Assert.True(race.comeBackTomorrow.activeSelf);
		Assert.False(race.goRaceButton.enabled);
		Values.playerData.lastDailyRace = DateTime.Now.AddDays(-1);
		Host.RunFrames(2);
		Assert.Equal(0, Values.playerData.dailyRacesToday);
		Assert.True(race.goRaceButton.enabled);
		Assert.Equal(4, Values.playerData.consecutiveDailyRaces);
		// A whole day missed ends the streak.
		Values.playerData.lastDailyRace = DateTime.Now.AddDays(-2);
		Host.RunFrames(2);
		Assert.Equal(0, Values.playerData.consecutiveDailyRaces);
	}

	[Theory]
	[InlineData(1, 3)]
	[InlineData(2, 12)]
	public void DailyRewardsShowTheChaptersTableAndPanToTheStreak(int chapter, int streak)
	{
		Returning((data, tut) => { data.achievedChapter = chapter; data.consecutiveDailyRaces = streak; });
		DailyRewardMissionController daily = Menus.DailyRewards;
		float origin = daily.rewardStrip.localPosition.x;
		Tap("DAILY REWARDS");
		Host.Advance(daily.panTime);
		Assert.Same(daily, Menus.currentMenu);
		int[] table = chapter == 1 ? Rewards.tier1DailyRewards : Rewards.tier2DailyRewards;
		Assert.Equal(table.Take(daily.rewardLabels.Length).Select(r => r.ToString()), daily.rewardLabels.Select(l => l.text));
		Assert.Equal(origin - streak * daily.slotWidth, daily.rewardStrip.localPosition.x, 3);
		Tap("Daily Rewards/CLOSE");
		Assert.Same(Menus.TieredRaceMenu, Menus.currentMenu);
	}
}
