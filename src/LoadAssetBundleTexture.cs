using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load asset bundle texture.
/// </summary>
public class LoadAssetBundleTexture : MonoBehaviour {
	/// <summary>
	/// The target image to be replaced by the replacement.
	/// </summary>
	public Image image;

	/// <summary>
	/// The index of the replacement texture.
	/// </summary>
	public int index = 0;

	/// <summary>
	/// Follow up request that will replace the replacement texture
	/// </summary>
	public LoadAssetBundleTexture followup = null;
	
	/// <summary>
	/// Loads the sprites.
	/// </summary>
	public void loadSprites(){
		// Passes image, index and followup to the LoadSprites singleton, which must already exist
		// when this runs.
		LoadSprites.instance.LoadSprite (image, index, followup);
	}
}
