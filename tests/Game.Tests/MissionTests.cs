/*
 * Checks the mission of the day. A race advances the current mission, and a new session keeps its
 * progress. The mission's reward grows with the chapter, and it starts again fresh on the next
 * day. A table of race results runs over several mission kinds. Spending fuel completes a mission
 * that pays once. Tests set currentMission directly and preset its progress and the race flags
 * before results are counted.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : RaceTest
{
	static DailyMissionManager Missions { get { return Values.missionsManager; } }

	[Fact]
	public void J16_RaceAdvancesTheMissionOfTheDayAndTheSaveKeepsIt()
	{
		OwnCar();
		// Objective 3 and reward 100; one perfect start in the race makes progress 1.
		Missions.currentMission = new XPerfectStarts(3, 100);
		GoRace("train");
		Drive();
		Assert.Equal(1, Missions.getDailyMission().progress);
		Host.Advance(1);
		Do("click Continue");
		Host.Advance(1);
		Do("click Tutorial Popup 12/OK", "click RACE");
		Host.Advance(1);
		// The mission race slider shows that progress of 1 on the menu.
		Assert.Equal(1f, Commands.Matches("Tier 1/Mission Race/Slider", null, true).Single().GetComponent<UnityEngine.UI.Slider>().value);
		Run("quit");

		// A new session reloads the save, so the mission kind and its progress must come from the
		// file.
		NewSession();
		DailyMission kept = Missions.getDailyMission();
		Assert.Equal(DailyMissionManager.MissionID.XPerfectStarts, kept.missionID);
		Assert.Equal(1, kept.progress);
	}

	[Fact]
	public void MissionOfTheDayGrowsWithTheChapterAndIsRenewedNextDay()
	{
		// The same mission for chapter 1 and chapter 3: same kind, reward tripled, objective at
		// least as large.
		DailyMissionManager first = new DailyMissionManager(), third = new DailyMissionManager();
		first.initialize(1);
		third.initialize(3);
		Assert.Equal(first.getDailyMission().missionID, third.getDailyMission().missionID);
		Assert.Equal(3 * first.getDailyMission().reward, third.getDailyMission().reward);
		Assert.True(third.getDailyMission().objetiveAmount >= first.getDailyMission().objetiveAmount);

		first.getDailyMission().increaseProgress();
		first.getDailyMission().setCompleted();
		// Moving the mission day back one day makes the next getDailyMission start the mission
		// again with no progress, dated by today shifted back by the delay hours.
		first.missionDay = first.missionDay.AddDays(-1);
		DailyMission renewed = first.getDailyMission();
		Assert.Equal(0, renewed.progress);
		Assert.False(renewed.completed);
		Assert.Equal(DateTime.Now.AddHours(-ConstantValues.HOURS_DELAY_MISSIONS).Date, first.missionDay);
	}

	[Theory]
	// mission, race, result (1 win, -1 loss), perfect start / 3 perfect shifts / nitro, progress before → after
	[InlineData("XPerfectStarts", "TRAIN", -1, "start", 0, 1)]
	[InlineData("XPerfectStarts", "TRAIN", 1, "", 0, 0)]
	[InlineData("XPerfectShifts", "TRAIN", -1, "shifts", 1, 4)]
	[InlineData("XPerfectStartsRow", "TRAIN", 1, "", 2, 0)]
	[InlineData("WinWithoutNitro", "TRAIN", 1, "", 0, 1)]
	[InlineData("WinWithoutNitro", "TRAIN", 1, "nitro", 0, 0)]
	[InlineData("WinWithoutNitro", "TRAIN", -1, "", 0, 0)]
	[InlineData("WinXLadderRaces", "LADDER", 1, "", 1, 2)]
	[InlineData("WinXLadderRaces", "TRAIN", 1, "", 1, 1)]
	[InlineData("WinXRacesRow", "TRAIN", 1, "", 1, 2)]
	[InlineData("WinXRacesRow", "TRAIN", -1, "", 2, 0)]
	[InlineData("PerfectRace", "TRAIN", 1, "start shifts", 0, 1)]
	[InlineData("PerfectRace", "TRAIN", 1, "start", 0, 0)]
	public void RaceResultsAdvanceTheMission(string mission, string race, int result, string done, int before, int after)
	{
		DailyMission m = Create(mission);
		// The race type name from the data row, such as "LADDER", is parsed into the enum.
		RaceScene("t1 1 Rally", (MatchupManager.RaceType)Enum.Parse(typeof(MatchupManager.RaceType), race));
		Missions.currentMission = m;
		for (int i = 0; i < before; i++) m.increaseProgress();
		Values.hasPerfecStart = done.Contains("start");
		Values.PerfectShiftCounter = done.Contains("shifts") ? 3 : 0;
		Values.allPerfectShifts = done.Contains("shifts");
		Values.nitroUsed = done.Contains("nitro");
		// A result of 1 gives times 15 and 16, a win; a result of -1 gives 15 and 14, a loss. So
		// XPerfectStartsRow at 2 with no perfect start drops to 0, and WinXLadderRaces on TRAIN
		// stays at 1.
		Results(15f, 15f + result);
		Assert.Equal(after, m.progress);
	}

	[Fact]
	public void SpentFuelCompletesTheMissionWhichPaysOnce()
	{
		Start();
		DailyMission spend = new SpendXFuel(2, 100);
		Missions.currentMission = spend;
		FuelContainer tank = Find<FuelContainer>();
		int cash = Values.PlayerStandarGold;
		tank.spendFuel(null, 1);
		Assert.False(spend.completed);
		// The second unit reaches the objective of 2, which completes and claims the mission,
		// paying 100.
		tank.spendFuel(null, 1);
		Assert.True(spend.completed && spend.claimed);
		Assert.Equal(cash + 100, Values.PlayerStandarGold);
		// A third spend and a status update leave progress at 2, one claim and the cash unchanged.
		tank.spendFuel(null, 1);
		Missions.updateMissionStatus(true);
		Assert.Equal(2, spend.progress);
		Assert.Equal(1, spend.timesClaimed);
		Assert.Equal(cash + 100, Values.PlayerStandarGold);
	}

	/// <summary>
	/// Each kind gets objective 5 and reward 100; any other name gives a PerfectRace with objective
	/// 1.
	/// </summary>
	static DailyMission Create(string mission)
	{
		switch (mission)
		{
			case "XPerfectStarts": return new XPerfectStarts(5, 100);
			case "XPerfectShifts": return new XPerfectShifts(10, 100);
			case "XPerfectStartsRow": return new XPerfectStartsRow(5, 100);
			case "WinWithoutNitro": return new WinWithoutNitro(5, 100);
			case "WinXLadderRaces": return new WinXLadderRaces(5, 100);
			case "WinXRacesRow": return new WinXRacesRow(5, 100);
			default: return new PerfectRace(1, 100);
		}
	}
}
