using UnityEngine;

/// <summary>
/// Rates how hard an opponent is for the player's car from the difference of their fitted ratings.
/// </summary>
public class Matcher : Singleton<Matcher>
{
	/// <summary>
	/// HIGHEST compares the cars' fitted ratings, the highest rating they reach with their fitted
	/// upgrades.
	/// </summary>
	public enum MATCH_CRITERIA
	{
		HIGHEST
	}

	/// <summary>
	/// The values 1 to 4 are the positions of the difficulty slider.
	/// </summary>
	public enum DIFFICULTY
	{
		EASY = 1,
		MEDIUM = 2,
		ADVANCED = 3,
		EXPERT = 4
	}

	/// <summary>
	/// Enemy rating minus player rating: up to MATCHER_MAX_EASY_VALUE is EASY, up to
	/// MATCHER_MAX_MED_VALUE MEDIUM, up to MATCHER_MAX_ADV_VALUE ADVANCED, above that EXPERT.
	/// Example: player 100, enemy 110 gives +10, ADVANCED. Without both cars it is MEDIUM.
	/// </summary>
	public DIFFICULTY compareCars(ScriptableCar player, ScriptableCar enemy, MATCH_CRITERIA criteria)
	{
		if (player == null || enemy == null)
			return DIFFICULTY.MEDIUM;

		float difference = enemy.FittedRating - player.FittedRating;
		if (difference <= ConstantValues.MATCHER_MAX_EASY_VALUE)
			return DIFFICULTY.EASY;
		if (difference <= ConstantValues.MATCHER_MAX_MED_VALUE)
			return DIFFICULTY.MEDIUM;
		if (difference <= ConstantValues.MATCHER_MAX_ADV_VALUE)
			return DIFFICULTY.ADVANCED;
		return DIFFICULTY.EXPERT;
	}
}
