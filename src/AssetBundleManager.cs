using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Asset bundle manager.
/// Handles the download of external assets
/// used in the game
/// </summary>
public class AssetBundleManager : MonoBehaviour {
	/// <summary>
	/// Singleton instance of the manager.
	/// </summary>
	public static AssetBundleManager instance;

	/// <summary>
	/// The shaders to change
	/// when applying textures
	/// </summary>
	public Shader UnoAlphaCulloffDiffuseGlow;
	public Shader UnoAlphaCutoutDiffuse;
	public Shader UnoAlphaCutoutDiffuseGlow;
	public Shader UnoDiffuseGlowReflection;
	public Shader StreetKingsBackgrounds;

	/// <summary>
	/// The asset bundles cache.
	/// </summary>
	public AssetBundleCache myCache;

	/// <summary>
	/// The canvas holding reference.
	/// </summary>
	public GameObject thisCanvas;

	/// <summary>
	/// The internet needed screen.
	/// </summary>
	public GameObject InternetNeededScreen;

	/// <summary>
	/// The downloading files screen.
	/// </summary>
	public GameObject DownloadingFilesScreen;

	/// <summary>
	/// The error screen.
	/// </summary>
	public GameObject ConnectionError;

	/// <summary>
	/// The retry action delegated for execution
	/// </summary>
	public Action retryAction;

	/// <summary>
	/// The retry delegated for execution
	/// </summary>
	public RetryDelegate retryDelegate;

	/// <summary>
	/// Contains error state if it exists.
	/// </summary>
	[NonSerialized] public bool hasConnectionError = false;

	/// <summary>
	/// Controls download state.
	/// </summary>
	private bool inDownload = false;

	/// <summary>
	/// The texture packs to download.
	/// </summary>
	public List<TexturePack> TexturePacks = new List<TexturePack>();

	/// <summary>
	/// The cube map packs to download.
	/// </summary>
	public List<CubeMapPack> CubeMapPacks = new List<CubeMapPack>();

	/// <summary>
	/// The sprite packs to download.
	/// </summary>
	public List<SpritePack> SpritePacks = new List<SpritePack>();

	private bool firstTime = true;

	void Awake(){
		// The last Awake wins the instance; the canvas stays visible only in level 1, and the
		// error screen always starts hidden.
		instance = this;
		if(Application.loadedLevel != 1){
			thisCanvas.SetActive(false);
		}
		ConnectionError.SetActive(false);
	}

	/// <summary>
	/// Loads the sprite pack asset bundle.
	/// </summary>
	/// <returns>The sprite pack asset bundle.</returns>
	/// <param name="pack">Pack settings.</param>
	/// <param name="index">Index.</param>
	public IEnumerator LoadSpritePackAssetBundle(SpritePack pack, int index){
		// On a cache hit this yields the cached sprite, with no download. It is the last value, as
		// after a download, because LoadSprites reads the last value as the sprite.
		if (myCache.SpriteCache [index] != null) {
			yield return myCache.SpriteCache[index];
			yield break;
		}
		SetDownloadingFiles(true);
		// The URL is path + originalFileName + ".unity3d", so path needs its own trailing
		// separator, e.g. "bundles/" and "city" give "bundles/city.unity3d". The local cache is
		// keyed on URL and version, so raising version forces a new download.
		var www = WWW.LoadFromCacheOrDownload (pack.path + pack.originalFileName + ".unity3d", pack.version);
		yield return www;
		// Fails on a request error, or when no bundle came back.
		if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null){
			Debug.Log("LoadSpritePackAssetBundle ERROR");
			ShowConnectionError();
			www.Dispose();
			firstTime = false;
			hasConnectionError = true;
			// False as the last value marks failure; the error screen is already shown.
			yield return false;
		}
		else{
			// Checked again because another load of the same index may have filled the slot during
			// the wait.
			if(myCache.SpriteCache[index] == null){
				Sprite sprite = www.assetBundle.Load(pack.originalFileName, typeof(Sprite)) as Sprite;
				myCache.SpriteCache[index] = sprite;
				// Unload(false) frees the bundle but keeps the loaded asset, so the cache entry
				// stays usable.
				www.assetBundle.Unload(false);
			}
			yield return myCache.SpriteCache[index];
			www.Dispose();
		}
	}

	/// <summary>
	/// Loads the cube map asset bundle.
	/// </summary>
	/// <returns>The cube map asset bundle.</returns>
	/// <param name="pack">Pack settings.</param>
	/// <param name="index">Index.</param>
	public IEnumerator LoadCubeMapAssetBundle(CubeMapPack pack, int index){
		if (myCache.CubeMapCache [index] != null) {
			yield return myCache.CubeMapCache[index];
			yield break;
		}
		SetDownloadingFiles(true);
		var www = WWW.LoadFromCacheOrDownload (pack.path + pack.originalFileName + ".unity3d", pack.version);
		yield return www;
		if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null){
			Debug.Log("LoadCubeMapAssetBundle ERROR");
			ShowConnectionError();
			www.Dispose();
			hasConnectionError = true;
			yield return false;
		}
		else{
			if(myCache.CubeMapCache[index] == null){
				Cubemap tex = www.assetBundle.Load(pack.originalFileName, typeof(Cubemap)) as Cubemap;
				myCache.CubeMapCache[index] = tex;
				www.assetBundle.Unload(false);
			}
			yield return myCache.CubeMapCache[index];
			www.Dispose();
		}
	}

	/// <summary>
	/// Load all Rio resources.
	/// </summary>
	public void LoadRio(){
		StartCoroutine(loadRio());
	}

	/// <summary>
	/// (Coroutine) Load all Rio resources.
	/// </summary>
	/// <returns>The rio.</returns>
	private IEnumerator loadRio(){
		Analytics.gua.sendEventHit ("AssetBundleLoad", "Start Rio");
			inDownload = true;
			// Registered so the retry delegate can re-run the whole city load; removed only on
			// success. Taken out first, so a retry that runs it again does not register it twice.
			retryDelegate -= LoadRio;
			retryDelegate += LoadRio;
			// Cleared at the start so a failure from an earlier load does not mark this one as
			// failed.
			hasConnectionError = false;
			Debug.Log ("Start download Rio 1");
			// Packs for city c (Rio 0, Tokyo 1, Dubai 2) are c and c+6 for main textures and c+3
			// for the lightmap, so TexturePacks needs at least 9 entries. The sub-loads do not
			// stop on failure, so all three are tried and hasConnectionError collects any failure.
			yield return StartCoroutine (LoadMainTextureAssetBundle (0));
			Debug.Log ("Start download Rio 2");
			yield return StartCoroutine (LoadLightmapAssetBundle (3));
			Debug.Log ("Start download Rio 3");
			yield return StartCoroutine (LoadMainTextureAssetBundle (6));
			Debug.Log ("Finished download Rio");

		// On failure inDownload and the retry registration are kept, so later
		// SetDownloadingFiles(false) calls cannot hide the error state.
		if (hasConnectionError) {
			yield return false;
		} else {
			// inDownload is cleared first, or SetDownloadingFiles(false) would return early.
			inDownload = false;
			SetDownloadingFiles (false);
			Analytics.gua.sendEventHit ("AssetBundleLoad", "Complete Rio");
			hasConnectionError = false;
			retryDelegate -= LoadRio;
		}
	}

	/// <summary>
	/// Load all Tokyo resources.
	/// </summary>
	public void LoadTokyo(){
		StartCoroutine(loadTokyo());
	}

	/// <summary>
	/// (Coroutine) Load all Tokyo resources.
	/// </summary>
	/// <returns>The tokyo.</returns>
	private IEnumerator loadTokyo(){
		Analytics.gua.sendEventHit ("AssetBundleLoad", "Start Tokyo");
			inDownload = true;
			// Same flow as loadRio, using packs 1, 4 and 7.
			retryDelegate -= LoadTokyo;
			retryDelegate += LoadTokyo;
			hasConnectionError = false;
			Debug.Log ("Start download Tokyo 1");
			yield return StartCoroutine (LoadMainTextureAssetBundle (1));
			Debug.Log ("Start download Tokyo 2");
			yield return StartCoroutine (LoadLightmapAssetBundle (4));
			Debug.Log ("Start download Tokyo 3");
			yield return StartCoroutine (LoadMainTextureAssetBundle (7));
			Debug.Log ("Finished download Tokyo");

		if (hasConnectionError) {
			yield return false;
		} else {
			inDownload = false;
			SetDownloadingFiles (false);
			Analytics.gua.sendEventHit ("AssetBundleLoad", "Complete Tokyo");
			hasConnectionError = false;
			retryDelegate -= LoadTokyo;
		}
	}

	/// <summary>
	/// Load all Dubai resources.
	/// </summary>
	public void LoadDubai(){
		StartCoroutine(loadDubai());
	}

	/// <summary>
	/// (Coroutine) Load all Dubai resources.
	/// </summary>
	/// <returns>The dubai.</returns>
	private IEnumerator loadDubai(){
		Analytics.gua.sendEventHit ("AssetBundleLoad", "Start Dubai");
			inDownload = true;
			// Same flow as loadRio, using packs 2, 5 and 8.
			retryDelegate -= LoadDubai;
			retryDelegate += LoadDubai;
			hasConnectionError = false;
			yield return StartCoroutine (LoadMainTextureAssetBundle (2));
			yield return StartCoroutine (LoadLightmapAssetBundle (5));
			yield return StartCoroutine (LoadMainTextureAssetBundle (8));

		if (hasConnectionError) {
			yield return false;
		} else {
			inDownload = false;
			SetDownloadingFiles (false);
			Analytics.gua.sendEventHit ("AssetBundleLoad", "Complete Dubai");
			hasConnectionError = false;
			retryDelegate -= LoadDubai;
		}
	}

	/// <summary>
	/// (Coroutine) Loads the lightmap asset bundle.
	/// </summary>
	/// <returns>The lightmap asset bundle.</returns>
	/// <param name="index">Index.</param>
	private IEnumerator LoadLightmapAssetBundle(int index){
		TexturePack pack = TexturePacks [index];
		
		// Lightmaps go only to materials using StreetKingsBackgrounds, under _LightMap.
		if (myCache.TextureCache [index] != null) {
			foreach (Material mat in pack.targetMaterials) {
				if(mat.shader == StreetKingsBackgrounds){
					mat.SetTexture("_LightMap", myCache.TextureCache [index]);
				}
			}
			Debug.LogError("Cache exists");
			yield return true;
			yield break;
		}
		SetDownloadingFiles(true);
		var www = WWW.LoadFromCacheOrDownload (pack.path + pack.originalFileName + ".unity3d", pack.version);
		yield return www;
		if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null){
			Debug.Log("LoadLightmapAssetBundle ERROR");
			ShowConnectionError();
			www.Dispose();
			hasConnectionError = true;
			yield return false;
		}
		else{
			if(myCache.TextureCache[index] == null){
				Texture2D tex = www.assetBundle.Load(pack.originalFileName, typeof(Texture2D)) as Texture2D;
				myCache.TextureCache[index] = tex;
				www.assetBundle.Unload(false);
			}
			foreach (Material mat in pack.targetMaterials) {
				if(mat.shader == StreetKingsBackgrounds){
					mat.SetTexture("_LightMap", myCache.TextureCache [index]);
				}
			}
			www.Dispose();
		}
	}

	/// <summary>
	/// (Coroutine) Loads the main texture asset bundle.
	/// </summary>
	/// <returns>The main texture asset bundle.</returns>
	/// <param name="index">Index.</param>
	private IEnumerator LoadMainTextureAssetBundle(int index){
		TexturePack pack = TexturePacks [index];
		
		if (myCache.TextureCache [index] != null) {
			foreach (Material mat in pack.targetMaterials) {
				// The glow shaders take the same texture as both diffuse and glow; materials using
				// any other shader get all three slots set.
				if(mat.shader == UnoAlphaCulloffDiffuseGlow || mat.shader == UnoAlphaCutoutDiffuseGlow || mat.shader == UnoDiffuseGlowReflection){
					mat.SetTexture("_DiffuseTex", myCache.TextureCache [index]);
					mat.SetTexture("_GlowTex", myCache.TextureCache [index]);
				}
				else if(mat.shader == UnoAlphaCutoutDiffuse){
					mat.SetTexture("_DiffuseTex", myCache.TextureCache [index]);
				}
				else if(mat.shader == StreetKingsBackgrounds){
					mat.SetTexture("_MainTex", myCache.TextureCache [index]);
				}
				else{
					mat.SetTexture("_MainTex", myCache.TextureCache [index]);
					mat.SetTexture("_DiffuseTex", myCache.TextureCache [index]);
					mat.SetTexture("_GlowTex", myCache.TextureCache [index]);
				}
			}
			yield return true;
			yield break;
		}
		SetDownloadingFiles(true);
		var www = WWW.LoadFromCacheOrDownload (pack.path + pack.originalFileName + ".unity3d", pack.version);
		yield return www;
		if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null){
			Debug.Log("LoadMainTextureAssetBundle ERROR");
			ShowConnectionError();
			www.Dispose();
			hasConnectionError = true;
			yield return false;
		}
		else{
			// Checked again because another load of the same index may have filled the slot during
			// the wait.
			if(myCache.TextureCache[index] == null){
				Texture2D tex = www.assetBundle.Load(pack.originalFileName, typeof(Texture2D)) as Texture2D;
				myCache.TextureCache[index] = tex;
				www.assetBundle.Unload(false);
			}
			foreach (Material mat in pack.targetMaterials) {
				if(mat.shader == UnoAlphaCulloffDiffuseGlow || mat.shader == UnoAlphaCutoutDiffuseGlow || mat.shader == UnoDiffuseGlowReflection){
					mat.SetTexture("_DiffuseTex", myCache.TextureCache [index]);
					mat.SetTexture("_GlowTex", myCache.TextureCache [index]);
				}
				else if(mat.shader == UnoAlphaCutoutDiffuse){
					mat.SetTexture("_DiffuseTex", myCache.TextureCache [index]);
				}
				else if(mat.shader == StreetKingsBackgrounds){
					mat.SetTexture("_MainTex", myCache.TextureCache [index]);
				}
				else{
					mat.SetTexture("_MainTex", myCache.TextureCache [index]);
					mat.SetTexture("_DiffuseTex", myCache.TextureCache [index]);
					mat.SetTexture("_GlowTex", myCache.TextureCache [index]);
				}
			}
			Debug.Log("Download Complete!");
			www.Dispose();
		}
	}

	/// <summary>
	/// Show the connection error screen.
	/// </summary>
	public void ShowConnectionError(){
		Debug.Log ("Application.loadedLevel: " + Application.loadedLevel);
		// Level 3 hides every overlay, the error screen included; elsewhere the error screen
		// replaces the downloading screen.
		if (Application.loadedLevel == 3) {
			thisCanvas.SetActive(false);
			DownloadingFilesScreen.SetActive(false);
			ConnectionError.SetActive(false);
		} 
		else {
			Debug.Log("ShowError");
			thisCanvas.SetActive(true);
			DownloadingFilesScreen.SetActive(false);
			ConnectionError.SetActive(true);
		}
	}

	/// <summary>
	/// Exits the connection error and returns to main menu.
	/// </summary>
	public void ExitConnectionError(){
		// retryDelegate must be non-null here; with several handlers, Method names the last one
		// added.
		Analytics.gua.sendEventHit ("AssetBundleLoad Error", retryDelegate.Method.Name);
		Application.LoadLevel("mainInterfaceScene");
	}

	/// <summary>
	/// Displays loading overlay
	/// </summary>
	/// <param name="target">If set to <c>true</c> target.</param>
	public void SetDownloadingFiles(bool target){
		// While a city load runs, hide requests are ignored so the overlay does not drop between
		// its packs.
		if (target == false && inDownload == true)
			return;

		// Level 3 never shows the downloading overlay.
		if (Application.loadedLevel == 3)
			return;

		thisCanvas.SetActive(target);
		DownloadingFilesScreen.SetActive(target);
	}

	/// <summary>
	/// Checks the internet connection.
	/// </summary>
	public void CheckInternetConnection(){
		// This only reloads the main menu scene; it makes no check itself.
		Application.LoadLevel ("mainInterfaceScene");
	}

	/// <summary>
	/// Check if we have internet connection
	/// by asking Google... its our friend!	
	/// </summary>
	/// <returns><c>true</c> Online if has connection, <c>false</c> Offline otherwise.</returns>
	private bool HasInternetConnection(){
		// Blocks until a request to a fixed site opens or fails; only a WebException counts as
		// offline, and other exceptions propagate.
		System.Net.WebClient wc = null;
		System.IO.Stream stream = null;
		try {
			wc = new System.Net.WebClient ();
			stream = wc.OpenRead ("http://www.google.com");
			return true;
		} catch (System.Net.WebException e) {
			Debug.Log(e);
			return false;
		} finally {
			if (wc != null)
				wc.Dispose ();
			
			if (stream != null)
				stream.Dispose ();
		}
	}

	/// <summary>
	/// Base pack settings for 
	/// asset download.
	/// </summary>
	public class BasePackSettings{
		public string name;
		public string path;
		public string originalFileName;
		/// <summary>
		/// Passed to LoadFromCacheOrDownload as the cache version.
		/// </summary>
		public int version = 1;
	}

	/// <summary>
	/// Texture pack. 
	/// Holds a reference to its cache and a list of materials to try the texture in.
	/// </summary>
	[Serializable]
	public class TexturePack: BasePackSettings{
		public Texture2D cache;
		/// <summary>
		/// Every listed material receives the texture; the property used depends on its shader.
		/// </summary>
		public List<Material> targetMaterials = new List<Material>();
	}

	/// <summary>
	/// Cube map pack.
	/// Holds nothing but a cache reference for loaded asset bundle status.
	/// </summary>
	[Serializable]
	public class CubeMapPack: BasePackSettings{
		[NonSerialized] public Cubemap cache;
	}

	/// <summary>
	/// Sprite pack
	/// </summary>
	[Serializable]
	public class SpritePack: BasePackSettings{
		public Sprite cache;
	}

	/// <summary>
	/// Each load adds its own handler and removes it on success, so the delegate holds every load
	/// not yet completed.
	/// </summary>
	public delegate void RetryDelegate();
}
