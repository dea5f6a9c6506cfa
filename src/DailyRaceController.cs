using System;
using UnityEngine;

/// <summary>
/// Rules of the daily race: at most dailyRaceAmount races a day, a cool-down after each start, and
/// the win streak (PlayerSavedData.consecutiveDailyRaces) that picks the daily reward. A win adds
/// one to the streak, a loss or a day without a daily race sets it back to 0, a draw leaves it.
/// </summary>
public class DailyRaceController : Singleton<DailyRaceController>
{
	public int dailyRaceAmount = 3;
	public float coolDownMinutes = 30f;

	bool _dailyWon;
	bool _resultPending;

	/// <summary>
	/// Set by the results screen, which then reads the reward for the streak as it was before this
	/// race; the streak itself moves on the next frame.
	/// </summary>
	public bool dailyWon
	{
		get { return _dailyWon; }
		set
		{
			_dailyWon = value;
			_resultPending = true;
		}
	}

	/// <summary>
	/// Time until the cool-down after the last daily race start ends; zero once it has.
	/// </summary>
	public TimeSpan timeLeft
	{
		get
		{
			PlayerSavedData data = Singleton<PersistentValues>.Instance.playerData;
			TimeSpan left = data.lastDailyRace.AddMinutes(coolDownMinutes) - DateTime.Now;
			return left > TimeSpan.Zero ? left : TimeSpan.Zero;
		}
	}

	/// <summary>
	/// True once the cool-down is over; the count of races today is checked by the caller.
	/// </summary>
	public bool canRace()
	{
		checkNewDay();
		return timeLeft <= TimeSpan.Zero;
	}

	/// <summary>
	/// Counts a daily race that really starts and starts the cool-down.
	/// </summary>
	public void dailyStarted()
	{
		checkNewDay();
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		persistentValues.playerData.dailyRacesToday += 1;
		persistentValues.playerData.lastDailyRace = DateTime.Now;
		persistentValues.SaveGameData();
	}

	void Awake()
	{
		checkNewDay();
	}

	void Update()
	{
		checkNewDay();
		if (_resultPending)
		{
			_resultPending = false;
			applyResult();
		}
	}

	void applyResult()
	{
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		PlayerSavedData data = persistentValues.playerData;
		if (_dailyWon)
			data.consecutiveDailyRaces = Mathf.Clamp(data.consecutiveDailyRaces + 1, 0, maxStreak());
		else
			data.consecutiveDailyRaces = 0;
		persistentValues.SaveGameData();
	}

	/// <summary>
	/// The streak indexes the daily reward tables, so it stops at their last entry.
	/// </summary>
	static int maxStreak()
	{
		RaceRewards rewards = Singleton<RaceRewards>.Instance;
		int length = Math.Min(Math.Min(rewards.tier1DailyRewards.Length, rewards.tier2DailyRewards.Length), rewards.tier3DailyRewards.Length);
		length = Math.Min(length, Math.Min(Math.Min(rewards.tier1DailyLoseRewards.Length, rewards.tier2DailyLoseRewards.Length), rewards.tier3DailyLoseRewards.Length));
		return length - 1;
	}

	/// <summary>
	/// A new day clears the count of races today; a whole day without a daily race also ends the
	/// streak.
	/// </summary>
	void checkNewDay()
	{
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		PlayerSavedData data = persistentValues.playerData;
		if (data == null || data.lastDailyRace.Year == 1)
			return;
		DateTime today = DateTime.Now.Date;
		if (data.lastDailyRace.Date < today && data.dailyRacesToday != 0)
		{
			data.dailyRacesToday = 0;
			persistentValues.SaveGameData();
		}
		if (data.lastDailyRace.Date < today.AddDays(-1) && data.consecutiveDailyRaces != 0)
		{
			data.consecutiveDailyRaces = 0;
			persistentValues.SaveGameData();
		}
	}
}
