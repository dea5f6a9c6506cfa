/// <summary>
/// Cash paid per race, by tier (1 to 3), race type and progress; tiers 4 and 5 are priced in
/// RaceResultsController. Ladder wins pay ScriptableCar.ladderReward instead.
/// </summary>
public class RaceRewards : Singleton<RaceRewards>
{
	/// <summary>
	/// Indexed by train difficulty: Rookie, Advanced, Pro.
	/// </summary>
	public int[] tier1TrainRewards = { 750, 1000, 1400 };
	public int[] tier2TrainRewards = { 1500, 2000, 2600 };
	public int[] tier3TrainRewards = { 2750, 3400, 4100 };
	public int[] tier1TrainLoseRewards = { 150, 200, 280 };
	public int[] tier2TrainLoseRewards = { 300, 400, 520 };
	public int[] tier3TrainLoseRewards = { 550, 680, 820 };

	/// <summary>
	/// Bosses 1 to 4 at [0] to [3]; the fifth boss at [4], [5], [6] for its first, second and
	/// third clear. [7] is what the race menu shows once all three clears are done; later clears
	/// pay [6].
	/// </summary>
	public int[] tier1BossesRewards = { 1000, 1500, 2000, 2500, 3000, 3500, 5000, 5000 };
	public int[] tier2BossesRewards = { 2500, 3000, 3500, 4000, 4500, 5000, 7500, 7500 };
	public int[] tier3BossesRewards = { 5000, 5500, 6000, 6500, 7000, 7500, 10000, 10000 };
	public int[] tier1BossesLoseRewards = { 200, 300, 400, 500, 600, 700, 1000 };
	public int[] tier2BossesLoseRewards = { 500, 600, 700, 800, 900, 1000, 1500 };
	public int[] tier3BossesLoseRewards = { 1000, 1100, 1200, 1300, 1400, 1500, 2000 };

	/// <summary>
	/// Indexed by ladder progress, the step lost on (0 to the ladder length), so ladders have at
	/// most 10 steps.
	/// </summary>
	public int[] tier1LadderLoseRewards = { 100, 120, 140, 160, 180, 200, 220, 240, 260, 280, 300 };
	public int[] tier2LadderLoseRewards = { 250, 290, 330, 370, 410, 450, 490, 530, 570, 610, 650 };
	public int[] tier3LadderLoseRewards = { 500, 560, 620, 680, 740, 800, 860, 920, 980, 1040, 1100 };

	/// <summary>
	/// Indexed by the daily win streak (PlayerSavedData.consecutiveDailyRaces, 0 to 14) and
	/// chosen by the achieved chapter.
	/// </summary>
	public int[] tier1DailyRewards = { 500, 550, 600, 650, 700, 750, 800, 850, 900, 950, 1000, 1050, 1100, 1150, 1200 };
	public int[] tier2DailyRewards = { 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000, 2100, 2200, 2300, 2400 };
	public int[] tier3DailyRewards = { 2000, 2150, 2300, 2450, 2600, 2750, 2900, 3050, 3200, 3350, 3500, 3650, 3800, 3950, 4100 };
	public int[] tier1DailyLoseRewards = { 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 210, 220, 230, 240 };
	public int[] tier2DailyLoseRewards = { 200, 220, 240, 260, 280, 300, 320, 340, 360, 380, 400, 420, 440, 460, 480 };
	public int[] tier3DailyLoseRewards = { 400, 430, 460, 490, 520, 550, 580, 610, 640, 670, 700, 730, 760, 790, 820 };
}
