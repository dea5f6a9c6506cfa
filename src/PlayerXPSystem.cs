using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the player's experience points in the save and shows the total on the optional label.
/// XP comes from races (30% of the race price) and upgrades (10% of their cost).
/// </summary>
public class PlayerXPSystem : MonoBehaviour
{
	public Text xpLabel;

	void OnEnable()
	{
		show();
	}

	public void increasePlayerXp(int xp)
	{
		PersistentValues persistentValues = Singleton<PersistentValues>.Instance;
		persistentValues.playerData.playerXP += xp;
		show();
		persistentValues.SaveGameData();
	}

	void show()
	{
		PlayerSavedData data = Singleton<PersistentValues>.Instance.playerData;
		if (xpLabel != null && data != null)
			xpLabel.text = data.playerXP.ToString();
	}
}
