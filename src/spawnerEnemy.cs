/*
 * Chooses the opponent's ScriptableCar in Awake from the matchup or the tutorial resource and, if
 * one is found, spawns it. loadEnemy loads the car prefab from Resources, places it behind the
 * start line and tags it "Enemy", which is how other scripts find it. It then paints the car
 * according to race type, loads its stats through the inherited fitted-upgrade path and enables
 * its CarControlCIA. In daily races it also applies the downgrade values.
 */
using UnityEngine;

public class spawnerEnemy : spawnerCar 
{
	public Transform SpawnEnemyPos;
	public Transform PisoPosition;
	public Transform StartLine;
	
	public int enemyTier = 1;
	public int enemyCarID = 1;
	
	/// <summary>
	/// Used only in daily races, where both are passed to downgradeIA.
	/// </summary>
	public float dailyIAShiftDowngrade = 0.02f;
	public float dailyIAStartDowngrade = 0.1f;
	
	private void loadEnemy(ScriptableCar data){
		
		string prefabName = data.CarName;

		// In daily races the nsx prefab is loaded from the nsx4player folder instead.
		if (prefabName == "nsx" && Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY) {
				prefabName = "nsx4player";
		}

		if (data == null) {
				return;
		}
		GameObject spawn = (GameObject)  Resources.Load( "CarPrefabs/" + prefabName + "/car" );
		
		// An object already tagged "Enemy" is reused without being placed or painted; its stats
		// are still reloaded below.
		GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
		
		if(!enemy)
		{
			// x and y come from the spawn marker, and z sits carSpawnZoffset behind the start
			// line.
			Vector3 posIni = new Vector3(SpawnEnemyPos.position.x, SpawnEnemyPos.position.y, StartLine.position.z - ConstantValues.carSpawnZoffset );
			enemy = Instantiate(spawn, posIni, Quaternion.identity) as GameObject;
			enemy.tag = "Enemy";

				Renderer carRenderer = enemy.GetComponentInChildren(typeof(Renderer)) as Renderer;
	
				if (carRenderer != null)
				{
						Color carColor = ColorUtilities.NullColor();
						bool isWhite = false;
						Texture carDecal = null;

						// Daily uses a white base with a random decal if the car has any. Train
						// uses the forced color or white, plus the forced decal or a 50% chance of
						// a random TRAIN_DECALS texture. Other races use the forced color or white
						// and the forced decal.
						if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY) {
								isWhite = true;
								if (data.availableDecals.Length > 0) {
										carDecal = data.availableDecals [UnityEngine.Random.Range (0, data.availableDecals.Length)].DecalTexture;
								}
						} else if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.TRAIN) {
							if (data.forcedColor != ColorUtilities.NullColor()) {
								carColor = data.forcedColor;
							} else {
								isWhite = true;
							}
							if (data.forcedDecal != null) {
								carDecal = data.forcedDecal;
							}
								if (data.forcedDecal == null && UnityEngine.Random.value >= 0.5) {
								// The enum name picked here is used as the texture's file name
								// under Decals/.
								int randomDecalEnumIndex = UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(ConstantValues.TRAIN_DECALS)).Length);

								Debug.Log("Trying to load texture: Decals/" + (ConstantValues.TRAIN_DECALS) randomDecalEnumIndex);
								
								carDecal = Resources.Load<Texture>("Decals/" + (ConstantValues.TRAIN_DECALS)randomDecalEnumIndex);
										
								}
				}	else {
										if (data.forcedColor != ColorUtilities.NullColor()) {
												carColor = data.forcedColor;
										} else {
												isWhite = true;
										}
										if (data.forcedDecal != null) {
												carDecal = data.forcedDecal;
										}
						}

								ShaderUtilities.setCarColor (carRenderer.materials, carColor, isWhite);
								ShaderUtilities.setCarDecal (carRenderer.materials, carDecal);
							
						}
				}
				
		enemy.name = "Enemy: " + data.CarName;
		chargeStatsWithFittedUpgrades( enemy, data );
		
		CarControlCIA contr = enemy.GetComponent<CarControlCIA>();
		contr.enabled = true;
		// Both perfect flags are cleared, and daily races then also get the downgrade.
		contr.perfectShift = false;
			contr.perfectStart = false;
			if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY) {
				contr.downgradeIA(dailyIAShiftDowngrade, dailyIAStartDowngrade);
			}
	}
	
	void Awake () 
	{
		// Hides the spawn marker; only its position is used.
		SpawnEnemyPos.gameObject.SetActive(false);

		ScriptableCar data;
		
		// Outside the tutorial, or once a car is bought, the matchup's enemy is used. In a
		// tutorial enemy race the tutorial resource is used; otherwise no enemy is spawned.
		if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial) {
				data = Singleton<MatchupManager>.Instance.enemyCar;
		} else if (Singleton<PersistentValues>.Instance.tutorialData.boughtCar) {
				data = Singleton<MatchupManager>.Instance.enemyCar;
		} else if (Singleton<PersistentValues>.Instance.tutorialData.isTutorialEnemyRace) {
				data = (ScriptableCar)Resources.Load (ConstantValues.TUTORIAL_ENEMY);
		} else {
				data = null;
		}

	    if (data != null) {
				loadEnemy (data);
		}
	}
}
