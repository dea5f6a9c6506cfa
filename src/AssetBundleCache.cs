using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asset bundle cache.
/// Holds downloaded bundles in memory to 
/// later apply to our game elements
/// </summary>
public class AssetBundleCache : MonoBehaviour {
	/// <summary>
	/// Each list is indexed by pack index; a null slot means that asset has not been loaded yet.
	/// </summary>
	public List<Texture2D> TextureCache = new List<Texture2D>();
	public List<Cubemap> CubeMapCache = new List<Cubemap>();
	public List<Sprite> SpriteCache = new List<Sprite>();
}
