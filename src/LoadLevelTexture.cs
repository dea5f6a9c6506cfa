using UnityEngine;

/// <summary>
/// Load level texture.
/// </summary>
public class LoadLevelTexture : MonoBehaviour {
	/// <summary>
	/// The index to load.
	/// </summary>
	public int index = 0;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// 0 loads Rio, 1 Tokyo and 2 Dubai; any other index loads nothing.
		if(index == 0){
			AssetBundleManager.instance.LoadRio();
		}else if(index == 1){
			AssetBundleManager.instance.LoadTokyo();
		}else if(index == 2){
			AssetBundleManager.instance.LoadDubai();
		}
	}
}
