using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Extras of mainInterfaceScene: the environment downloads (asset bundles read from stubs/bundles)
/// and the small scene behaviours (counters, rotators, billboards, UI helpers). Both are added
/// after the scene's autowire pass: every reference they need is set here.
/// </summary>
public static partial class Scenes
{
	static readonly string[] DownloadCities = { "rio", "tokyo", "dubai" };

	/// <summary>
	/// stubs/bundles of the checkout (the stand-in for the download server), found above this
	/// source file as it was compiled, else above the program or the working folder.
	/// </summary>
	static string BundleFolder([CallerFilePath] string source = "")
	{
		foreach (string start in new[] { Path.GetDirectoryName(source), AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string folder = Path.Combine(d.FullName, "stubs", "bundles");
				if (Directory.Exists(folder)) return folder + Path.DirectorySeparatorChar;
			}
		throw new DirectoryNotFoundException("stubs/bundles not found above " + AppContext.BaseDirectory);
	}

	/// <summary>
	/// The download overlay (downloading screen, connection error with Retry and Exit), the
	/// AssetBundleManager with its cache and packs, the city materials the texture packs fill, the
	/// tier banners the sprite packs fill, and the loaders: UI sprites, the garage cube map and the
	/// three cities' textures.
	/// </summary>
	public static void AddDownloads(GameObject root)
	{
		// The overlay and the loaders stand at the scene root: the results screen switches the
		// main canvas off while they start after a race.
		GameObject canvas = Obj("Downloads Canvas");
		canvas.Add<Canvas>();
		GameObject downloading = Obj("Downloading Files", canvas);
		Label(downloading, "Text", "DOWNLOADING FILES...");
		downloading.SetActive(false);
		GameObject internet = Obj("Internet Needed", canvas);
		internet.SetActive(false);
		GameObject error = Obj("Connection Error", canvas);
		Label(error, "Text", "CONNECTION ERROR: CHECK YOUR CONNECTION AND TRY AGAIN");

		GameObject go = Obj("Asset Bundle Manager");
		AssetBundleManager manager = go.Add<AssetBundleManager>();
		manager.thisCanvas = canvas;
		manager.DownloadingFilesScreen = downloading;
		manager.InternetNeededScreen = internet;
		manager.ConnectionError = error;
		manager.UnoAlphaCulloffDiffuseGlow = Shader.Find("Uno/Alpha Culloff Diffuse Glow");
		manager.UnoAlphaCutoutDiffuse = Shader.Find("Uno/Alpha Cutout Diffuse");
		manager.UnoAlphaCutoutDiffuseGlow = Shader.Find("Uno/Alpha Cutout Diffuse Glow");
		manager.UnoDiffuseGlowReflection = Shader.Find("Uno/Diffuse Glow Reflection");
		manager.StreetKingsBackgrounds = Shader.Find("StreetKings/Backgrounds");
		string folder = BundleFolder();

		// Texture pack c (Rio 0, Tokyo 1, Dubai 2) fills the buildings, c + 3 the background's
		// lightmap, c + 6 the background itself.
		Material[] buildings = DownloadCities.Select(c => new Material(manager.UnoDiffuseGlowReflection) { name = c + " buildings" }).ToArray();
		Material[] backgrounds = DownloadCities.Select(c => new Material(manager.StreetKingsBackgrounds) { name = c + " background" }).ToArray();
		string[] kinds = { "buildings", "lightmap", "background" };
		for (int i = 0; i < 9; i++)
		{
			var pack = new AssetBundleManager.TexturePack { name = DownloadCities[i % 3] + " " + kinds[i / 3], path = folder, originalFileName = DownloadCities[i % 3] + "_" + kinds[i / 3] };
			pack.targetMaterials.Add(i < 3 ? buildings[i] : backgrounds[i % 3]);
			manager.TexturePacks.Add(pack);
		}
		// Cube map packs as LoadCubemaps indexes them: Dubai 2 (and any other place), Rio 4, Tokyo 6; other slots unused.
		for (int i = 0; i < 7; i++)
		{
			string city = i == 2 ? "dubai" : i == 4 ? "rio" : i == 6 ? "tokyo" : null;
			manager.CubeMapPacks.Add(city == null ? new AssetBundleManager.CubeMapPack()
				: new AssetBundleManager.CubeMapPack { name = city + " sky", path = folder, originalFileName = city + "_sky" });
		}
		for (int t = 1; t <= 3; t++)
			manager.SpritePacks.Add(new AssetBundleManager.SpritePack { name = "tier " + t + " banner", path = folder, originalFileName = "tier" + t + "_banner" });

		AssetBundleCache cache = go.Add<AssetBundleCache>();
		cache.TextureCache = new Texture2D[9].ToList();
		cache.CubeMapCache = new Cubemap[7].ToList();
		cache.SpriteCache = new Sprite[3].ToList();
		manager.myCache = cache;

		// Retry runs the loads that failed (each registered itself on the delegate and registers
		// again as it starts); Exit goes back to the main menu.
		Button(error, "Retry", "RETRY", () =>
		{
			error.SetActive(false);
			AssetBundleManager.RetryDelegate retry = manager.retryDelegate;
			manager.retryDelegate = null;
			if (retry != null) retry();
		});
		Button(error, "Exit", "EXIT", manager.ExitConnectionError);
		error.SetActive(false);

		// Tier banners: banner 1 then its follow-up banner 2, and banner 3 alone.
		LoadSprites sprites = go.Add<LoadSprites>();
		LoadAssetBundleTexture[] banners = new LoadAssetBundleTexture[3];
		for (int i = 0; i < 3; i++)
		{
			banners[i] = Comp<LoadAssetBundleTexture>(root, "Tier Banners/Tier " + (i + 1) + " Banner");
			banners[i].image = banners[i].gameObject.Add<Image>();
			banners[i].index = i;
		}
		banners[0].followup = banners[1];
		sprites.sprites.Add(banners[0]);
		sprites.sprites.Add(banners[2]);

		go.Add<LoadCubemaps>();
		for (int c = 0; c < 3; c++)
			Obj("Level Textures/" + DownloadCities[c], go).Add<LoadLevelTexture>().index = c;

		// The garage floor takes the downloaded cube map in its reflections.
		GameObject floor = Obj("Reflective Floor", null, false);
		Material floorMaterial = new Material(Shader.Find("Uno/Reflective")) { name = "floor" };
		floorMaterial.SetTexture("_Cube", null);
		floor.Add<MeshRenderer>().sharedMaterial = floorMaterial;
		floor.Add<CubemapTarget>();
	}

	/// <summary>
	/// Objects carrying the scene behaviours not found elsewhere in the scenes: UI helpers under
	/// root (a canvas), the 3D ones (which read their root object, the main camera or physics) at
	/// the scene root.
	/// </summary>
	public static void AddBehaviours(GameObject root)
	{
		// Overlays kept across loads, the log viewer, the audio root.
		GameObject fps = Obj("FPSCounter_Fictor");
		fps.Add<Canvas>();
		fps.Add<FPSCount>().fpsText = Label(fps, "Text", "FPS");
		GameObject reporter = Obj("Reporter", null, false);
		reporter.Add<Reporter>();
		reporter.Add<ReporterGUI>();
		GameObject audio = Obj("Fabric", null, false);
		audio.Add<Fabric.FabricManager>();
		audio.Add<FabricInstanceChecker>();
		if (!Host.AllObjects.Any(o => o.GetComponent<EventSystem>() != null))
			Obj("EventSystem", null, false).Add<EventSystem>();

		// The splash takes a tap on the whole screen once loading is over.
		MenuManager mm = UnityEngine.Object.FindObjectOfType<MenuManager>();
		ClickableScreen tap = (Find(root, "Splash Screen") ?? Obj("Tap Screen", root)).Add<ClickableScreen>();
		tap.manager = mm;
		tap.gotoMenu = mm != null ? mm.MainMenu : null;
		tap.loadingText = Localised(tap.gameObject, "Loading", "splash.tap");
		tap.loadingText.forceText("LOADING...");

		// The side camera, billboards along the road (one already passed), turning props, the sky.
		GameObject side = Obj("CameraSide", null, false);
		side.tag = "MainCamera";
		side.Add<Camera>();
		Obj("Billboards", null, false).Add<BillboardManager>();
		foreach (float z in new[] { 40f, -60f })
		{
			GameObject board = Obj(z > 0 ? "Billboard" : "Billboard Passed", null, false);
			board.tag = "Billboard";
			board.transform.position = new Vector3(5, 0, z);
			board.Add<MeshRenderer>().enabled = z > 0;
			board.Add<Billboard>();
		}
		Obj("Sign", null, false).Add<Rotate>();
		Obj("Wheel", null, false).Add<Spin>();
		Obj("Trophy", null, false).Add<ActRotatorExample>();
		GameObject rig = Obj("Sky Rig", null, false);
		rig.Add<Rigidbody>().velocity = new Vector3(0, 0, -30);
		Material sky = new Material(Shader.Find("Uno/Skybox Cube")) { name = "sky" };
		sky.SetTexture("_Cube", null);
		GameObject skybox = Obj("Skybox", rig, false);
		skybox.Add<MeshRenderer>().sharedMaterial = sky;
		skybox.Add<SetRotation>();

		// Explosions where the pointer is, each a one-shot sprite sheet.
		GameObject explosion = Template("Explosion");
		explosion.Add<MeshFilter>();
		explosion.Add<MeshRenderer>();
		animateparticle sheet = explosion.Add<animateparticle>();
		sheet.spriteAtlas = new Texture2D(256, 256);
		sheet.frameWidth = sheet.frameHeight = 64;
		sheet.columns = 4;
		sheet.fCount = 16;
		sheet.framesPerSecond = 20;
		GameObject spawner = Obj("Explosion Camera", null, false);
		SpawnExplosions spawn = spawner.Add<SpawnExplosions>();
		spawn.viewCamera = spawner.Add<Camera>();
		spawn.prefab = explosion;

		// A wheel that lays skid marks, a lightmapped wall, a reflected car, a traffic car.
		WheelSkidmarks wheel = Obj("Rear Wheel", null, false).Add<WheelSkidmarks>();
		wheel.CorrespondingCollider = wheel.gameObject.Add<WheelCollider>();
		wheel.skidMarkPrefab = Obj("Skidmarks", wheel.gameObject, false);
		wheel.skidMarkPrefab.SetActive(false);
		GameObject wall = Obj("Garage Wall", null, false);
		wall.Add<MeshRenderer>().enabled = false;
		wall.Add<rendererLightmap>();
		GameObject car = Obj("Reflected Car", null, false);
		car.Add<meshLink>().meshRenderObject = Obj("Mesh", car, false);
		car.Add<meshLink>().meshRenderObject.Add<MeshRenderer>();
		Obj("Car Reflection", null, false).Add<reflectMeshes>().MeshesToRender.Add(car.Add<MeshFilter>());
		Transform goal = Obj("Traffic Goal", null, false).transform;
		goal.position = new Vector3(0, 0, 200);
		GameObject traffic = Obj("Traffic Car", null, false);
		traffic.Add<NavMeshAgent>();
		traffic.Add<AITraffic>().objetive = goal;

		// UI helpers: a volume slider with its percentage, a keypad (shown by a toggle) that
		// types, a guide button, a notice brought to front, a draggable icon, a round button.
		GameObject ui = Obj("Extras", root);
		ShowSliderValue percent = Label(ui, "Volume/Percent", "0%").gameObject.Add<ShowSliderValue>();
		Comp<Slider>(ui, "Volume").onValueChanged.AddListener(percent.UpdateLabel);
		AppendCharacter typer = Comp<AppendCharacter>(ui, "Keypad");
		typer.text = Label(ui, "Keypad/Typed");
		foreach (string key in new[] { "A", "B", "C" })
			Button(ui, "Keypad/Key " + key, key, () => typer.AppendText(key));
		ToggledObject keypad = typer.gameObject.Add<ToggledObject>();
		Toggle showKeypad = Toggle(ui, "Show Keypad", true);
		showKeypad.onValueChanged.AddListener(on => keypad.OnToggle(showKeypad));
		activate guide = Comp<activate>(ui, "Guide Button");
		guide.Guia = Obj("Guide", ui);
		Label(guide.Guia, "Text", "Shift when the needle is in the green");
		guide.Guia.SetActive(false);
		guide.camcut1 = Obj("Cam Cut 1", null, false);
		guide.camcut2 = Obj("Cam Cut 2", null, false);
		Button(ui, "Guide Button", "GUIDE", guide.activarguia);
		GameObject notice = Obj("Notice", ui);
		notice.Add<BringToFront>();
		Label(notice, "Text", "New cars in the dealer!");
		Button(ui, "Show Notice", "NOTICE", () => notice.SetActive(true));
		Comp<Image>(ui, "Draggable").sprite = Art("drag");
		Comp<DragMeVeltenix>(ui, "Draggable");
		Texture2D round = new Texture2D(2, 2);
		round.SetPixel(0, 0, new Color(1, 1, 1, 0));
		round.SetPixel(0, 1, new Color(1, 1, 1, 0));
		Comp<Image>(ui, "Round Button").sprite = Sprite.Create(round, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
		Comp<RaycastMask>(ui, "Round Button");
		Obj("Tilt Window", ui).Add<TiltWindow>();
		Obj("Awake Action", ui).Add<AwakeAction>();
	}
}

/// <summary>
/// Hands its object to LoadCubemaps on its first frame, as a car coming into the garage would (no
/// script in src/ calls SetCar), so the downloaded cube map lands on its material.
/// </summary>
public class CubemapTarget : MonoBehaviour
{
	void Start()
	{
		if (LoadCubemaps.instance != null) LoadCubemaps.instance.SetCar(gameObject);
	}
}
