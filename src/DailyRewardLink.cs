using UnityEngine;

/// <summary>
/// Marks the race menu's link to the daily-reward screen (RaceMenuController._dailyReward). The
/// screen itself is DailyRewardMissionController, opened by MenuManager after a daily race.
/// </summary>
public class DailyRewardLink : MonoBehaviour
{
}
