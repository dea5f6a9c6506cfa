/*
 * Chooses the player's ScriptableCar in Awake from the tutorial state and race type and spawns it.
 * loadPlayer loads the prefab from Resources, places it behind the start line, tags it "Player"
 * and paints it. It also parents two speed particle effects to the car. It then loads the car's
 * stats through the inherited fitted-upgrade path and leaves its CarControlCIA disabled, where the
 * enemy spawner enables it.
 */
using UnityEngine;

public class spawnerPlayer : spawnerCar 
{
    
    private timerScript timer;
    private ScriptableCar playerData;
    public Transform SpawnPlayerPos;
	public Transform StartLine;
    public Transform PisoPosition;
	public GameObject velocityPartcileSystem;
	
	private GameObject velocityFX_1;
	private GameObject velocityFX_2;
    
    public int playerTier = 1;
    public int playerCarID = 1;
    
	private bool levelLoaded;

	private void loadPlayer(ScriptableCar data) {

		string prefabName = data.CarName;

		// Unlike the enemy spawner, the player's nsx always uses the nsx4player prefab.
		if (prefabName == "nsx") {
			prefabName = "nsx4player";
		}

		GameObject spawn = (GameObject) Resources.Load( "CarPrefabs/" + prefabName + "/car" );
	    
	    GameObject player = GameObject.FindGameObjectWithTag("Player");
	    
	    if(!player)
	    {
	    	Vector3 posIni = new Vector3(SpawnPlayerPos.position.x, SpawnPlayerPos.position.y, StartLine.position.z - ConstantValues.carSpawnZoffset );
	    	player = Instantiate(spawn, posIni, Quaternion.identity) as GameObject;
	    	player.tag = "Player";
		    
		    Renderer carRenderer = player.GetComponentInChildren(typeof (Renderer)) as Renderer;

				if (carRenderer != null) {
						// Colour starts at the list's NULL_COLOR_NUMBER entry until a branch below
						// replaces it.
						Color carColor = ConstantValues.CAR_COLOR_LIST [ConstantValues.NULL_COLOR_NUMBER];
						bool isWhite = false;
						Texture carDecal = null;

						// Daily gives a white base and a random decal. Outside the tutorial, or
						// after buying, it uses the saved colour and decal stored for
						// userSelectedCar's name, not data's. In the tutorial before buying, it
						// uses data's forced colour and decal.
						if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY) {
								isWhite = true;
								if (data.availableDecals.Length > 0) {
										carDecal = data.availableDecals [UnityEngine.Random.Range (0, data.availableDecals.Length)].DecalTexture;
								}
						} else if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial
								&& Singleton<PersistentValues>.Instance.tutorialData.boughtCar
								|| !Singleton<PersistentValues>.Instance.tutorialData.isTutorial) {
								carColor = Singleton<PersistentValues>.Instance.getCarColor (Singleton<PersistentValues>.Instance.userSelectedCar.CarName);
								carDecal = Resources.Load (ConstantValues.DECALS_PATH + Singleton<PersistentValues>.Instance.getCarDecal (Singleton<PersistentValues>.Instance.userSelectedCar.CarName)) as Texture;

						} else {
								carColor = data.forcedColor;
								carDecal = data.forcedDecal;
						}

						ShaderUtilities.setCarColor (carRenderer.materials, carColor, isWhite);
						ShaderUtilities.setCarDecal (carRenderer.materials, carDecal);
				}
				
				// Two copies sit 3 units left and right and 20 ahead; after parenting, the same
				// offsets are set again as local positions so they follow the car. Only the first
				// gets startSize 0.1.
				velocityFX_1 = Instantiate(velocityPartcileSystem, new Vector3(-3, 0, 20), Quaternion.identity) as GameObject;
				velocityFX_2 = Instantiate(velocityPartcileSystem, new Vector3(3, 0, 20), Quaternion.identity) as GameObject;
				
				velocityFX_1.transform.parent = player.transform;
				velocityFX_2.transform.parent = player.transform;
				
				velocityFX_1.transform.localPosition = new Vector3(-3,0,20);
				velocityFX_1.particleSystem.startSize = 0.1f;
				velocityFX_2.transform.localPosition = new Vector3(3,0,20);
			
			}
		
		player.name = "Player: " + data.CarName;
		// Stats load even when an existing Player object was reused.
		chargeStatsWithFittedUpgrades (player, data);
		
			CarControlCIA contr = player.GetComponent<CarControlCIA>();
		contr.perfectShift = false;
		contr.perfectStart = false;
		// Kept disabled for the player, while the enemy spawner enables it.
		contr.enabled = false;
	}
	
	void Awake(){
	    SpawnPlayerPos.gameObject.SetActive(false);

		ScriptableCar data;

		// Tutorial before buying uses the tutorial resource. Otherwise daily races use the
		// matchup's playerCar and all other races use userSelectedCar.
		if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial) {
				if (Singleton<PersistentValues>.Instance.tutorialData.boughtCar) {
						if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY) {
								data = Singleton<MatchupManager>.Instance.playerCar;
						} else {
								data = Singleton<PersistentValues>.Instance.userSelectedCar;
						}
				} else {
						data = (ScriptableCar)Resources.Load (ConstantValues.TUTORIAL_PLAYER);
				}
		} else {
				if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY) {
						data = Singleton<MatchupManager>.Instance.playerCar;
				} else {
						data = Singleton<PersistentValues>.Instance.userSelectedCar;
				}
		}

		loadPlayer (data);

	}
}
