/*
 * Checks how the main menu scene loads its downloadable packs. Each test builds the scene, lets a
 * callback break a pack before the first frames run, and then reads which textures and sprites
 * ended up on the target materials, the tier banners, the reflective floor and a car added later.
 * A missing pack file shows the connection error screen. Retry loads the pack once its file name
 * is right again. Exit returns to the menu with a new manager that loads again. Packs whose path
 * leads nowhere still apply.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DownloadTests : GameTest
{
	static AssetBundleManager Manager { get { return AssetBundleManager.instance; } }

	/// <summary>
	/// The test reads packs 0–2 as building textures, 3–5 as lightmaps and 6–8 as backgrounds, one
	/// pack per city in each group.
	/// </summary>
	static Material Target(int pack) { return Manager.TexturePacks[pack].targetMaterials[0]; }

	/// <summary>
	/// Gives null for a missing texture or sprite, so the assertion reports the gap instead of
	/// throwing.
	/// </summary>
	static string Name(Object o) { return o == null ? null : o.name; }

	static string[] Banners()
	{
		// Sprite names of the Tier 1, 2 and 3 banners, in that order; a banner without a sprite
		// gives null.
		return Enumerable.Range(1, 3).Select(i => Name(GameObject.Find("Tier " + i + " Banner").GetComponent<Image>().sprite)).ToArray();
	}

	/// <summary>Builds the menu scene; before its first frame the given pack file goes missing.</summary>
	void StartWithMissing(System.Action<AssetBundleManager> spoil)
	{
		Host.StartScene("mainInterfaceScene");
		// The callback runs after the scene is built but before any frame, so the broken name is
		// in place before the manager starts loading.
		spoil(Manager);
		Host.RunFrames(10);
	}

	[Fact]
	public void PacksLoadFromTheBundleFolderOntoMaterialsImagesAndCars()
	{
		StartWithMissing(m => { });
		string[] cities = { "rio", "tokyo", "dubai" };
		for (int c = 0; c < 3; c++)
		{
			Assert.Equal(cities[c] + "_buildings", Name(Target(c).GetTexture("_DiffuseTex")));
			Assert.Equal(cities[c] + "_buildings", Name(Target(c).GetTexture("_GlowTex")));
			Assert.Equal(cities[c] + "_lightmap", Name(Target(c + 3).GetTexture("_LightMap")));
			Assert.Equal(cities[c] + "_background", Name(Target(c + 6).GetTexture("_MainTex")));
		}
		Assert.Equal(new[] { "tier1_banner", "tier2_banner", "tier3_banner" }, Banners());
		Assert.Equal("dubai_sky", Name(GameObject.Find("Reflective Floor").GetComponent<Renderer>().material.GetTexture("_Cube")));
		// A car that comes in after the cube map has loaded gets it at once.
		GameObject late = new GameObject("Late Car");
		late.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Uno/Reflective"));
		late.AddComponent<CubemapTarget>();
		Host.RunFrames(1);
		Assert.Equal("dubai_sky", Name(late.GetComponent<Renderer>().material.GetTexture("_Cube")));
		Assert.Equal("tokyo_buildings", Name(Manager.myCache.TextureCache[1]));
		// After a load with no error, no retry is pending and the manager's canvas is hidden.
		Assert.Null(Manager.retryDelegate);
		Assert.False(Manager.thisCanvas.activeSelf);
	}

	[Fact]
	public void MissingBundleShowsConnectionErrorAndRetryLoadsIt()
	{
		// Only pack 1 (tokyo buildings) is broken, so its material stays empty while the error
		// screen shows.
		StartWithMissing(m => m.TexturePacks[1].originalFileName = "missing");
		Assert.True(Manager.ConnectionError.activeInHierarchy);
		Assert.Contains("CONNECTION ERROR", Run("show"));
		Assert.Null(Target(1).GetTexture("_DiffuseTex"));

		// A retry while the file is still missing shows the error again.
		Run("click Retry");
		Host.RunFrames(10);
		Assert.True(Manager.ConnectionError.activeInHierarchy);

		Manager.TexturePacks[1].originalFileName = "tokyo_buildings";
		Run("click Retry");
		Host.RunFrames(10);
		Assert.False(Manager.ConnectionError.activeInHierarchy);
		Assert.Equal("tokyo_buildings", Name(Target(1).GetTexture("_DiffuseTex")));
		Assert.Equal(new[] { "tier1_banner", "tier2_banner", "tier3_banner" }, Banners());
		Assert.Null(Manager.retryDelegate);
	}

	[Fact]
	public void ExitConnectionErrorReturnsToTheMainMenuWhoseLoadsRunAgain()
	{
		// Clearing old hits makes the later check see only this test's error event.
		Analytics.gua.eventHits.Clear();
		StartWithMissing(m => m.SpritePacks[2].originalFileName = "missing");
		// The failed manager is kept so the test can show that Exit brings up a different
		// instance.
		AssetBundleManager failed = Manager;
		Assert.True(failed.ConnectionError.activeInHierarchy);
		Assert.Null(GameObject.Find("Tier 3 Banner").GetComponent<Image>().sprite);

		Run("click Exit");
		Host.RunFrames(10);
		Assert.NotSame(failed, Manager);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains(Analytics.gua.eventHits, h => h.category == "AssetBundleLoad Error");
		Assert.False(Manager.ConnectionError.activeInHierarchy);
		Assert.Equal("tier3_banner", Banners()[2]);
	}

	[Fact]
	public void CachedPacksApplyWithoutDownloading()
	{
		StartWithMissing(m => { });
		// With every pack pointing at a folder that does not exist, any download would fail, so
		// the textures can only come from what is already held.
		foreach (var pack in Manager.TexturePacks.Concat<AssetBundleManager.BasePackSettings>(Manager.SpritePacks))
			pack.path = "/nowhere/";
		// Clearing one texture first makes its return visible.
		Target(1).SetTexture("_DiffuseTex", null);

		Run("call \"Asset Bundle Manager\" LoadTokyo", "call \"Asset Bundle Manager\" SetSprites");
		Host.RunFrames(10);
		Assert.Equal("tokyo_buildings", Name(Target(1).GetTexture("_DiffuseTex")));
		Assert.Equal(new[] { "tier1_banner", "tier2_banner", "tier3_banner" }, Banners());
		Assert.False(Manager.ConnectionError.activeInHierarchy);
		Assert.False(Manager.DownloadingFilesScreen.activeSelf);
	}
}
