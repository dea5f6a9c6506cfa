/*
 * Awake unloads unused assets, instantiates the level prefab for the selected tier at the origin
 * and records the matching environment. Start then asks AdsHandler to load an ad.
 */
using UnityEngine;

public class spawnerLevel : MonoBehaviour 
{
    
    public GameObject[] prefabLevel;

	public Texture[] levelBackgrounds;
	public GameObject backgroundObject;
	public string backgroundTextureName = "_MainTex";
    
	void Awake () 
	{	
		Resources.UnloadUnusedAssets();

		int tier = 0;

		// The tier stays 0 when there is no MatchupManager instance.
		if (MatchupManager.Instance) {
				tier = Singleton<MatchupManager>.Instance.selectedTier;
		}

		Vector3 posIni = Vector3.zero;
	    
	    // Tiers count from 1, so tier 1 uses element 0.
	    Instantiate(prefabLevel[tier - 1], posIni,Quaternion.identity);

				// Only tiers 1 to 3 set an environment; any other tier leaves it unchanged.
				if (tier == 1) {
						Singleton<PersistentValues>.Instance.currentEnviroment = PersistentValues.CurrentEnviroment.RIO;
				} else if (tier == 2) {
						Singleton<PersistentValues>.Instance.currentEnviroment = PersistentValues.CurrentEnviroment.TOKYO;
				} else if (tier == 3) {
						Singleton<PersistentValues>.Instance.currentEnviroment = PersistentValues.CurrentEnviroment.DUBAI;
				}
	}

		void Start ()
		{
				AdsHandler.Instance.LoadAd ();
		}
}
