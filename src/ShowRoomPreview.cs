/*
 * Swaps the car on a dealer platform behind a close and open animation. loadCar stores the name
 * and callbacks and triggers Close. garageClosed then starts loadResource, which destroys the old
 * model and loads the prefab; LoadCar instantiates it at the spawn point, runs the configure
 * callback and triggers Open. garageOpened then clears the loading flag and runs the finish
 * callback. Enabling and disabling move the background between layers and toggle the flares.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShowRoomPreview : MonoBehaviour {

	public Transform carSpawnPoint;
	[SerializeField] Transform dealerPlatform;
	public Animator animator;

	/// <summary>
	/// True from loadCar until garageOpened; while it is set, further loadCar calls start no new
	/// load.
	/// </summary>
	private bool _garageIsLoading = false;
	/// <summary>
	/// Set by rotateClosed and cleared by garageClosed, so each close starts one load and
	/// garageOpened ignores calls while a close is pending.
	/// </summary>
	private bool closingGarage = false;
	private bool meshActivated = false;
	private MeshRenderer[] _meshesRendererd;
	private GameObject _carModel;
	private Action _callBack;

	public GameObject Background;
	private GameObject flare1, flare2;
	public Texture[] Marks;
	public GameObject platformReflection;

	private Color _carColor = ConstantValues.CAR_COLOR_LIST [ConstantValues.NULL_COLOR_NUMBER];
	public Color carColor {
		get {
			return _carColor;
		}
	}

	public bool garageIsLoading {
		get {
			return _garageIsLoading;
		}
	}

	private void Start() {
		animator = GetComponent<Animator>();
		CullingLayers.setLayerRecursively (dealerPlatform.gameObject, CullingLayers.CarModel);

		flare1 = transform.Search ("CarDEalerFlare 1").gameObject;
		flare2 = transform.Search ("CarDEalerFlare 2").gameObject;

		flare1.SetActive (false);
		flare2.SetActive (false);
	}

	public void changeMark(int mark) {
		ShaderUtilities.setMarkInDealer (dealerPlatform.renderer.materials, Marks [mark]);
	}

	public void reactivatePlatform() {
		flare1 = transform.Search ("CarDEalerFlare 1").gameObject;
		flare2 = transform.Search ("CarDEalerFlare 2").gameObject;
		flare1.SetActive (true);
		flare2.SetActive (true);
		platformReflection.SetActive (true);
	}

	private void rotateClosed() {
		if (animator == null) {
			animator = GetComponent<Animator> ();
		}
		animator.SetTrigger ("Close");
		closingGarage = true;
	}

	private void rotateOpen() {
		animator.SetTrigger ("Open");
	}

	private void garageOpened() {
		if (!closingGarage) {
			_garageIsLoading = false;
			if (_callBack != null) {
				_callBack ();
			}
		} 
	}

	private void garageClosed() {
		if (closingGarage) {
			closingGarage = false;
			StartCoroutine(loadResource());
		}
		platformReflection.SetActive (true);
	}

	public void loadCar(string carName, Action callback, Action configure) {
		_callBack = callback;
		// The callbacks are replaced even while a load runs, so that load finishes with the newest
		// callbacks but the first car name.
		_configure = configure;

		if (!_garageIsLoading) {
			_garageIsLoading = true;
			loadingCarName = carName;
			rotateClosed();
		}
	}

	void OnEnable () {
		// While enabled, the background sits on the CarModel layer and the reflection stays hidden
		// until garageClosed or reactivatePlatform turns it on again.
		CullingLayers.setLayerRecursively (Background, CullingLayers.CarModel);

		flare1 = transform.Search ("CarDEalerFlare 1").gameObject;
		flare2 = transform.Search ("CarDEalerFlare 2").gameObject;
		flare1.SetActive (true);
		flare2.SetActive (true);

		platformReflection.SetActive (false);
	}

	void OnDisable () {
		CullingLayers.setLayerRecursively (Background, CullingLayers.NotShowed);

		flare1 = transform.Search ("CarDEalerFlare 1").gameObject;
		flare2 = transform.Search ("CarDEalerFlare 2").gameObject;
		flare1.SetActive (false);
		flare2.SetActive (false);
	}

	/// <summary>
	/// Moves the current model to the NotShowed layer without destroying it; the next load replaces
	/// it.
	/// </summary>
	public void hideCarModel() {
		if (_carModel != null) {
			CullingLayers.setLayerRecursively(_carModel, CullingLayers.NotShowed);
		}
	}

	private string loadingCarName;
	private Action _configure;

	private IEnumerator loadResource() {
		if (_carModel != null) {
			// The old instance goes before _carModel is reused to hold the newly loaded prefab.
			Destroy(_carModel);
		}

		yield return _carModel = Resources.Load ("CarPrefabs/" + loadingCarName +"/model") as GameObject;

		if (_carModel != null) {
			CullingLayers.setLayerRecursively(_carModel, CullingLayers.CarModel);
		}
		else {
			Debug.LogWarning ("CAR MODEL IS NOT BEIGN LOADED: " + loadingCarName);
		}
		StartCoroutine (LoadCar (_carModel));
	}

	private IEnumerator LoadCar(GameObject go) {
		// A car without a model opens the garage empty, so the load ends and its callback runs.
		if (go == null) {
			rotateOpen();
			yield break;
		}

		yield return _carModel = Instantiate(go, carSpawnPoint.transform.position, carSpawnPoint.transform.rotation) as GameObject;

		_carModel.transform.parent = carSpawnPoint;
		_carModel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		CullingLayers.setLayerRecursively(_carModel, CullingLayers.CarModel);
		if (_configure != null) {
			_configure ();
		}
		rotateOpen();
	}

	public void setCarColor(Color color) {
		// With no model yet, the color is ignored and carColor keeps its earlier value. Only the
		// first Renderer found under the model is tinted.
		if (_carModel == null) {
			return;
		}
		_carColor = color;
		Renderer mainRenderer = _carModel.GetComponentInChildren (typeof(Renderer)) as Renderer;
		if(mainRenderer != null){
			ShaderUtilities.setCarColor(mainRenderer.materials, color, false);
		}
	}
}
