using System;
using UnityEngine;

/// <summary>
/// Holds the daily mission (missions.txt). A mission day starts HOURS_DELAY_MISSIONS hours after
/// midnight; each new day gets a new mission, chosen by the day and scaled by the chapter. A
/// completed mission pays its reward in soft currency at once.
/// </summary>
[Serializable]
public class DailyMissionManager
{
	/// <summary>
	/// The first 14 follow the DailyMission description numbers 0 to 13.
	/// </summary>
	public enum MissionID
	{
		WinXRaces,
		WinXRacesRow,
		WinWithoutNitro,
		XPerfectStarts,
		XPerfectStartsRow,
		XPerfectShifts,
		XPerfectShiftsRow,
		AllPerfectShifts,
		BuyDecal,
		ChangeColorMission,
		SpendXFuel,
		PerfectRace,
		Upgrade2Stages,
		WinXLadderRaces,
		WinWithoutRaceCar
	}

	public DailyMission currentMission;
	/// <summary>
	/// The mission day currentMission belongs to.
	/// </summary>
	public DateTime missionDay;
	public int chapter = 1;

	public DailyMissionManager()
	{
	}

	/// <summary>
	/// Called at start-up with the player's chapter; picks the mission when the day has changed.
	/// </summary>
	public void initialize(int chapter)
	{
		this.chapter = Mathf.Clamp(chapter, 1, 3);
		getDailyMission();
	}

	public DailyMission getDailyMission()
	{
		DateTime today = currentMissionDay();
		if (currentMission == null || missionDay != today)
		{
			missionDay = today;
			currentMission = createMission(today);
		}
		return currentMission;
	}

	/// <summary>
	/// true counts one step and completes the mission at its objective. false breaks the streak
	/// of the "in a row" missions and changes nothing for the others. A completed mission ignores
	/// further updates until the next day's mission.
	/// </summary>
	public void updateMissionStatus(bool success)
	{
		DailyMission mission = getDailyMission();
		if (mission.completed)
			return;

		if (success)
		{
			mission.increaseProgress();
			if (mission.progress >= mission.objetiveAmount)
			{
				mission.setCompleted();
				claim(mission);
			}
		}
		else if (mission.missionID == MissionID.WinXRacesRow
			|| mission.missionID == MissionID.XPerfectStartsRow
			|| mission.missionID == MissionID.XPerfectShiftsRow)
		{
			mission.resetProgress();
		}
	}

	void claim(DailyMission mission)
	{
		if (mission.claimed)
			return;
		mission.setClaimed();
		Singleton<PersistentValues>.Instance.increasePlayerStandarGold(mission.reward);
	}

	static DateTime currentMissionDay()
	{
		return DateTime.Now.AddHours(-ConstantValues.HOURS_DELAY_MISSIONS).Date;
	}

	/// <summary>
	/// Only missions that some race or menu moves forward are handed out. Consecutive days get
	/// different missions; targets and rewards grow with the chapter.
	/// </summary>
	DailyMission createMission(DateTime day)
	{
		int c = chapter < 1 ? 1 : chapter;
		int index = (int)(day.Ticks / TimeSpan.TicksPerDay % 11);
		switch (index)
		{
			case 0: return new WinXRacesRow(2 + c, 150 * c);
			case 1: return new WinWithoutNitro(1 + c, 100 * c);
			case 2: return new XPerfectStarts(2 + c, 100 * c);
			case 3: return new XPerfectStartsRow(1 + c, 150 * c);
			case 4: return new XPerfectShifts(5 * (c + 1), 100 * c);
			case 5: return new AllPerfectShifts(150 * c);
			case 6: return new BuyDecal(100 * c);
			case 7: return new ChangeColorMission(100 * c);
			case 8: return new SpendXFuel(3 + 2 * c, 100 * c);
			case 9: return new PerfectRace(1, 200 * c);
			default: return new WinXLadderRaces(2 + c, 150 * c);
		}
	}
}
