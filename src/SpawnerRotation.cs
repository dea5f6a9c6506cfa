/*
 * Shows one car model on UpperCarSpot for the garage view. A car is picked by index into the
 * player's available cars or by name, and its prefab is loaded from CarPrefabs/<name>/model. The
 * instance is parented to the spot, given the saved color and decal when it is the player's car,
 * moved to the CarModel layer and captured by CreateGarageImages. lastSpawnedCar stops the same
 * car from spawning twice in a row.
 */
using UnityEngine;
using System.Collections;

public class SpawnerRotation : MonoBehaviour {
	public Transform UpperCarSpot;

	private PersistentValues _persistentValues;
	private GameObject _carModel;
	private GameObject _showingCar;
	public GameObject showingCar {
		get {
			return _showingCar;
		}
	}

	private string lastSpawnedCar = "None";

	public GameObject garage;
	public GameObject garageMesh;
	public GameObject createGarageImageCamera;
	private CreateGarageImages createImageScript;

	void OnEnable () {
		_persistentValues = PersistentValues.Instance;
		createImageScript = createGarageImageCamera.GetComponent<CreateGarageImages>();
	}

	public void setCarDecal(Texture texture) {
		Renderer mainRenderer = _showingCar.GetComponentInChildren (typeof(Renderer)) as Renderer;
		if(mainRenderer != null){
			ShaderUtilities.setCarDecal(mainRenderer.materials, texture);
		}
		createImageScript.createCarImage();
	}

	public void setCarColor(Color color) {
		Renderer mainRenderer = _showingCar.GetComponentInChildren (typeof(Renderer)) as Renderer;
		if(mainRenderer != null){
			ShaderUtilities.setCarColor(mainRenderer.materials, color, false);
		}
		createImageScript.createCarImage();
	}

	public void putCarOnSpawner(int index, bool isPlayerCar = false) {
		if (_persistentValues == null) {
			_persistentValues = PersistentValues.Instance;	
		}

		// When the tutorial gate or an empty list skips the lookup, _carModel still holds the
		// prefab loaded by an earlier call, and that prefab is spawned again. With none loaded
		// yet, the method returns.
		if (!_persistentValues.tutorialData.isTutorial || (PersistentValues.Instance.tutorialData.isTutorial && PersistentValues.Instance.tutorialData.boughtCar)) {
			if (_persistentValues.userAvailableCars.Count > 0) {
				
				// Asking for the car already shown does nothing, so no reload or re-render
				// happens. A name showCarByName only recorded, with no car standing, still spawns.
				if (lastSpawnedCar == _persistentValues.userAvailableCars [index].CarName && _showingCar != null) {
					return;
				}
				
				lastSpawnedCar = _persistentValues.userAvailableCars [index].CarName;
				_carModel = Resources.Load ("CarPrefabs/" + lastSpawnedCar +"/model") as GameObject;
			}
		}

		if (_carModel == null) {
			return;
		}

		if(_showingCar != null){
			Destroy(_showingCar);
		}
		// StartCoroutine runs loadModel up to its first yield at once, so _showingCar already
		// holds the new instance when the next lines place it.
		StartCoroutine ("loadModel");
		_showingCar.transform.position = UpperCarSpot.transform.position;
		_showingCar.transform.rotation = UpperCarSpot.transform.rotation;
		_showingCar.transform.parent = UpperCarSpot.transform;

		preConfigureCar (isPlayerCar);
	}

	private IEnumerator loadModel() {

		_showingCar = Instantiate (_carModel) as GameObject;
		yield return null;
	}

	public void showCarByName(string name, bool isPlayerCar = false) {

		// A repeat of the same name returns at once. With no car on the spot, the new name and
		// prefab are only stored.
		if (lastSpawnedCar == name) {
			return;
		}

		lastSpawnedCar = name;
		_carModel = Resources.Load ("CarPrefabs/" + name + "/model") as GameObject;

		if (_showingCar == null) {
			return;
		}
		
		if(_showingCar != null){
			Destroy(_showingCar);
		}
		_showingCar = Instantiate (_carModel) as GameObject;
		_showingCar.transform.parent = UpperCarSpot.transform;

		_showingCar.transform.position = UpperCarSpot.transform.position;
		_showingCar.transform.rotation = UpperCarSpot.transform.rotation;

		preConfigureCar (isPlayerCar);
	}

	private void preConfigureCar(bool isPlayerCar) {
		if(isPlayerCar){
			// setCarColor, setCarDecal and the end of this method each render the garage image, so
			// a player car is captured three times.
			setCarColor(_persistentValues.getCarColor(lastSpawnedCar));
			setCarDecal(Resources.Load (ConstantValues.DECALS_PATH + _persistentValues.getCarDecal(lastSpawnedCar)) as Texture);
		}

		CullingLayers.setLayerRecursively (_showingCar, CullingLayers.CarModel);

		createImageScript.createCarImage();
	}
}
