using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Load cubemaps.
/// </summary>
public class LoadCubemaps : MonoBehaviour {
	/// <summary>
	/// The singleton instance
	/// </summary>
	public static LoadCubemaps instance;
	
	/// <summary>
	/// The loaded cubemap.
	/// </summary>
	private Cubemap cubemap;

	/// <summary>
	/// Status for load completion
	/// </summary>
	private bool loaded;

	/// <summary>
	/// The stored list of cars to set cubemap in
	/// </summary>
	private List<GameObject> carsToSet = new List<GameObject>();
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		loaded = false;
		carsToSet.Clear();
		SetCubemaps ();
	}
	
	/// <summary>
	/// Sets the cubemaps.
	/// </summary>
	public void SetCubemaps(){
		// Registered so a retry can re-run the cubemap load; removed only after a successful load.
		// Taken out first, so a retry that runs it again does not register it twice.
		AssetBundleManager.instance.retryDelegate -= instance.SetCubemaps;
		AssetBundleManager.instance.retryDelegate += instance.SetCubemaps;
		// This flag is shared with the city loads, so clearing it here also clears their error
		// state.
		AssetBundleManager.instance.hasConnectionError = false;
		StartCoroutine (loadCubemap ());
	}
	
	/// <summary>
	/// Load the cubemap.
	/// </summary>
	private IEnumerator loadCubemap () {
		IEnumerator loader;
		if (Singleton<PersistentValues>.Instance.currentEnviroment == PersistentValues.CurrentEnviroment.RIO) {
			Analytics.gua.sendEventHit ("AssetBundleLoad", "Start Cubemap RIO");
			// Cubemap pack per city: Rio 4, Tokyo 6, Dubai 2; any other environment falls through
			// to Dubai.
			loader = AssetBundleManager.instance.LoadCubeMapAssetBundle (AssetBundleManager.instance.CubeMapPacks [4], 4);
		} else if (Singleton<PersistentValues>.Instance.currentEnviroment == PersistentValues.CurrentEnviroment.TOKYO) {
			Analytics.gua.sendEventHit ("AssetBundleLoad", "Start Cubemap TOKYO");
			loader = AssetBundleManager.instance.LoadCubeMapAssetBundle (AssetBundleManager.instance.CubeMapPacks [6], 6);
		} else {
			Analytics.gua.sendEventHit ("AssetBundleLoad", "Start Cubemap DUBAI");
			loader = AssetBundleManager.instance.LoadCubeMapAssetBundle (AssetBundleManager.instance.CubeMapPacks [2], 2);
		}

		// Driven by hand rather than by StartCoroutine so its last value can be read afterwards;
		// each yielded request is passed on so Unity still waits for it.
		while (loader.MoveNext ()) {
			yield return loader.Current;
		}

		// The cast gives null when the last value is not a Cubemap, such as false after a failure.
		cubemap = loader.Current as Cubemap;
		CubemapLoaded ();

		if (AssetBundleManager.instance.hasConnectionError) {
			yield return false;
		} else {
			AssetBundleManager.instance.hasConnectionError = false;
			AssetBundleManager.instance.retryDelegate -= instance.SetCubemaps;
			// Hides the overlay only if no city load still has inDownload set.
			AssetBundleManager.instance.SetDownloadingFiles(false);	
			if (Singleton<PersistentValues>.Instance.currentEnviroment == PersistentValues.CurrentEnviroment.RIO) {
				Analytics.gua.sendEventHit ("AssetBundleLoad", "End Cubemap RIO");
			} else if (Singleton<PersistentValues>.Instance.currentEnviroment == PersistentValues.CurrentEnviroment.TOKYO) {
				Analytics.gua.sendEventHit ("AssetBundleLoad", "End Cubemap TOKYO");
			} else {
				Analytics.gua.sendEventHit ("AssetBundleLoad", "End Cubemap DUBAI");
			}
		}
	}
	
	/// <summary>
	/// Sets the car.
	/// </summary>
	/// <param name="car">Car.</param>
	public void SetCar(GameObject car){
		// While loaded is false, cars are queued for CubemapLoaded instead of being set now.
		if (loaded == false) {
			carsToSet.Add (car);
		} else {
			SetCubemapToCar (car);	
		}
	}
	
	/// <summary>
	/// Applies the loaded cubemap to the stored cars.
	/// </summary>
	private void CubemapLoaded(){
		// From here on, cars that register get the cubemap at once; after a failure they stay queued.
		loaded = cubemap != null;
		foreach (GameObject car in carsToSet) {
			SetCubemapToCar(car);
		}
	}

	/// <summary>
	/// Sets the cubemap to car.
	/// </summary>
	/// <param name="car">Car.</param>
	private void SetCubemapToCar(GameObject car){
		// Reading materials gives this renderer its own copies, so shared materials stay
		// unchanged.
		Material[] mats = car.GetComponent<Renderer> ().materials;
		foreach (Material mat in mats) {
			// Only the first material with a _Cube property gets the cubemap.
			if(mat.HasProperty("_Cube")){
				Debug.Log ("SETTING NEW CUBEMAP");
				mat.SetTexture ("_Cube", cubemap);
				break;
			}
		}
	}
}
