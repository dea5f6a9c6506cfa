/*
 * Builds the main interface scene in code. It starts with the hidden 3D garage, the car spawner
 * and the dealer turntable, then adds the two audio sources, the tutorial host and the interface
 * canvas, whose MenuManager collects references to almost everything made here. Shared popups and
 * stores are created before the menus so the same instances can be passed into every builder in
 * Scenes.Menus. After all builders have run, a sweep passes each new game component to Autowire,
 * so explicit wiring has to come before it. Small helpers at the end build the recurring pieces:
 * confirmations, stores, the modal, fuel tanks, stats panels and import popups.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// mainInterfaceScene: the garage and dealer in 3D, and the interface canvas with MenuManager, the
/// top bar, every menu and popup. Menus start active so their Awake hides them, as in the scene.
/// </summary>
public static partial class Scenes
{
	static void MainInterface()
	{
		// Snapshot of the objects that exist before this method runs. The Autowire sweep at the
		// end only visits objects not in this set, so objects made by earlier scenes or builders
		// are not touched.
		var existing = new System.Collections.Generic.HashSet<GameObject>(Host.AllObjects);
		// 3D: the garage with its car spot, the dealer's turntable, the garage image camera.
		GameObject garage = Obj("Garage", null, false);
		GameObject garageMesh = Obj("Garage Mesh", garage, false);
		garageMesh.Add<MeshRenderer>();
		// The garage and the showroom (below) are built and then deactivated. MenuManager receives
		// both as Garage and CarDealer_ShowRoom.
		garage.SetActive(false);

		GameObject camera = Obj("Garage Image Camera", null, false);
		camera.Add<Camera>();
		camera.Add<CreateGarageImages>();

		// One SpawnerRotation serves the whole scene. It goes to MenuManager, the main menu, the
		// paint and decal menus and the older dealers, so all of them share the same car spot,
		// garage mesh and image camera.
		SpawnerRotation spawner = Obj("Car Spawner", null, false).Add<SpawnerRotation>();
		spawner.UpperCarSpot = Obj("Car Spawner/UpperCarSpot", null, false).transform;
		spawner.garage = garage;
		spawner.garageMesh = garageMesh;
		spawner.createGarageImageCamera = camera;

		GameObject dealer3d = Obj("Car Dealer ShowRoom", null, false);
		ShowRoomPreview preview = Obj("Turntable", dealer3d, false).Add<ShowRoomPreview>();
		GameObject turntable = preview.gameObject;
		preview.animator = turntable.Add<Animator>();
		turntable.Add<TurntableClip>();
		preview.carSpawnPoint = Obj("Car Spawn Point", turntable, false).transform;
		GameObject platform = Obj("Dealer Platform", turntable, false);
		platform.Add<MeshRenderer>();
		// dealerPlatform is assigned by name through Set rather than directly. Many fields below
		// are filled the same way.
		Set(preview, "dealerPlatform", platform.transform);
		preview.Background = Obj("Background", turntable, false);
		preview.platformReflection = Obj("Platform Reflection", turntable, false);
		Obj("CarDEalerFlare 1", turntable, false);
		Obj("CarDEalerFlare 2", turntable, false);
		// Marks gets MARKS_QUANTITY + 1 blank 1×1 textures, one per index from 0 to
		// MARKS_QUANTITY. If MARKS_QUANTITY were 5, that would be six textures for indices 0 to 5.
		// BuildGarage gives MyCarButton.marks the same length.
		preview.Marks = Enumerable.Range(0, ConstantValues.MARKS_QUANTITY + 1).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
		dealer3d.SetActive(false);

		// Audio sources that the options mute.
		AudioController bgm = Obj("BGM", null, false).Add<AudioController>();
		bgm.gameObject.Add<AudioSource>();
		// SetEnum sets _controllerType from the member's name. These two controllers are the ones
		// the Options toggles call MuteAudio on.
		SetEnum(bgm, "_controllerType", "BGM");
		AudioController sounds = Obj("Sounds", null, false).Add<AudioController>();
		sounds.gameObject.Add<AudioSource>();
		SetEnum(sounds, "_controllerType", "SOUNDS");

		TutorialManager tutorial = Obj("TutorialManager").Add<TutorialManager>();

		// The interface canvas.
		GameObject canvas = Obj("MainInterfaceCanvas");
		canvas.tag = "MainInterfaceCanvas";
		canvas.Add<Canvas>();
		// MenuManager lives on the canvas itself. Most of what follows ends up in one of its
		// fields.
		MenuManager mm = canvas.Add<MenuManager>();
		mm.Garage = garage;
		mm.CarDealer_ShowRoom = dealer3d;
		mm.spawner = spawner;

		// Shared popups first: confirmations, stores, modal window. Menus that code shows with
		// SetActive alone (stores, import popups) have no Animator, or Menu would keep them locked.
		ConfirmPurchase premiumConfirm = Confirm(canvas, "Premium Purchase Confirm");
		ConfirmPurchase standardConfirm = Confirm(canvas, "Standard Purchase Confirm");
		// Stores come back as GameObjects because the top bar opens them with SetActive(true) and
		// the menus keep them in GameObject fields. The paint menu reads the Menu back with
		// GetComponent.
		GameObject cashStore = Store<BuyCashStoreController>(canvas, "Cash Store");
		GameObject goldStore = Store<BuyGoldStoreController>(canvas, "Gold Store");
		mm.hardCurrencyShop = goldStore;
		mm.premiumPurchaseConfirm = premiumConfirm;
		BuildModal(canvas);

		RatePopup rate = Popup(canvas, "Rate Popup").Add<RatePopup>();
		Label(rate.gameObject, "Text", "Enjoying the game? Rate it!");
		rate.rateButton = Button(rate.gameObject, "Rate", "RATE");
		rate.laterButton = Button(rate.gameObject, "Later", "LATER");
		mm.ratePopup = rate;

		GameObject watchAd = Popup(canvas, "Watch Ad Fuel Popup");
		Label(watchAd, "Text", "Low on fuel!");
		// This refill and the top-bar refill both pass FuelRefillCost, the same amount given to
		// FuelPopup.refillCost.
		Button(watchAd, "Refill With Gold", "REFILL " + FuelRefillCost, () => mm.purchaseTankRefill(FuelRefillCost));
		Close(watchAd);
		mm.WatchAdFuelPopUp = watchAd;

		GameObject options = Popup(canvas, "Options");
		// The toggles show the mute choice kept from an earlier load of this scene.
		PersistentValues kept = UnityEngine.Object.FindObjectOfType<PersistentValues>();
		// Each toggle passes its new state straight to that source's MuteAudio, so on means muted.
		Toggle(options, "Mute Music", kept != null && kept.isBGMMuted, on => bgm.MuteAudio(on));
		Toggle(options, "Mute Sounds", kept != null && kept.isSoundMuted, on => sounds.MuteAudio(on));
		Button(options, "Close", "CLOSE", mm.hideOptions);
		mm.OptionsMenu = options;

		// Top bar: balances, XP, the two fuel tanks (each inside its own holder, which MenuManager
		// shows or hides).
		Menu top = Menu<Menu>(canvas, "Top Panel");
		top.gameObject.tag = "Top Panel";
		TopPanelMenu topMenu = top.gameObject.Add<TopPanelMenu>();
		topMenu.cashLabel = Label(top.gameObject, "Cash");
		topMenu.goldLabel = Label(top.gameObject, "Gold");
		PlayerXPSystem xp = Comp<PlayerXPSystem>(top.gameObject, "XP");
		xp.xpLabel = Label(top.gameObject, "XP");
		mm._playerXpSystem = xp;
		// The standard tank gets 10 unit images and the super tank 15. FuelTank places them under
		// the holder, for example "Standard Tank/Fuel/Unit 1" through "Unit 10".
		Set(mm, "_standarFuelTank", FuelTank(top.gameObject, "Standard Tank", 10));
		Set(mm, "_superFuelTank", FuelTank(top.gameObject, "Super Tank", 15));
		Button(top.gameObject, "Back", "BACK", mm.GoBack);
		Button(top.gameObject, "Options Button", "OPTIONS", mm.showOptions);
		Button(top.gameObject, "Refill Fuel", "REFILL " + FuelRefillCost, () => mm.purchaseTankRefill(FuelRefillCost));
		Button(top.gameObject, "Buy Cash", "+ CASH", () => cashStore.SetActive(true));
		Button(top.gameObject, "Buy Gold", "+ GOLD", () => goldStore.SetActive(true));
		mm.TopProfileBar = top;

		Menu splash = Menu<Menu>(canvas, "Splash Screen");
		// HidesTopBar keeps the top bar away while the splash screen is up.
		splash.HidesTopBar = true;
		Label(splash.gameObject, "Title", "DRAG RACING");
		mm.SplashScreen = splash;

		// Menus, each built below from what its class reads.
		MainMenuController main = Menu<MainMenuController>(canvas, "Main Menu");
		MainTiersController tiers = Menu<MainTiersController>(canvas, "Tiers Menu");
		UpgradesMenuController upgrades = Menu<UpgradesMenuController>(canvas, "Upgrades Menu");
		MyGarageController myGarage = Menu<MyGarageController>(canvas, "My Garage");
		CarDealerShoowRoom dealer = Menu<CarDealerShoowRoom>(canvas, "Car Dealer");
		ShowRoomSelector selector = Menu<ShowRoomSelector>(canvas, "Dealer Selector");
		CustomizeMenuController customize = Menu<CustomizeMenuController>(canvas, "Customize Menu");
		CustomizePaintMenu paint = Menu<CustomizePaintMenu>(canvas, "Paint Menu");
		CustomizeDecalMenu decals = Menu<CustomizeDecalMenu>(canvas, "Decals Menu");
		DailyRewardMissionController daily = Menu<DailyRewardMissionController>(canvas, "Daily Rewards");
		AnimatedCrewRaceMenu[] crews = new AnimatedCrewRaceMenu[3];
		// crews[0] to crews[2] hold tiers 1 to 3. The same offset is used when building them and
		// when filling the CrewRaceMenuTier fields.
		for (int t = 1; t <= 3; t++) crews[t - 1] = Menu<AnimatedCrewRaceMenu>(canvas, "Crew Race Tier " + t);
		FuelPopup fuelPopup = Menu<FuelPopup>(canvas, "Fuel Popup");
		ImportedPopup carImport = PopupMenu<ImportedPopup>(canvas, "Car Import Popup");
		ImportedPopup partImport = PopupMenu<ImportedPopup>(canvas, "Part Import Popup");
		ImportedCarArrivedPopup carArrived = PopupMenu<ImportedCarArrivedPopup>(canvas, "Car Arrived Popup");
		ImportedPartPopup partArrived = PopupMenu<ImportedPartPopup>(canvas, "Part Arrived Popup");
		NewAffordableUpgradePopup affordable = PopupMenu<NewAffordableUpgradePopup>(canvas, "Affordable Upgrade Popup");

		mm.MainMenu = main;
		mm.TieredRaceMenu = tiers;
		mm.UpgradesMenu = upgrades;
		// The upgrades menu and the garage each fill two MenuManager fields, one as the menu and
		// one as its manager.
		mm.upgradesManager = upgrades;
		mm.PlayerGarage = myGarage;
		mm.garageManager = myGarage;
		mm.NewCarDealer = dealer;
		mm.NewCarDealerSelector = selector;
		mm.DailyRewards = daily;
		mm.CrewRaceMenuTier1 = crews[0];
		mm.CrewRaceMenuTier2 = crews[1];
		mm.CrewRaceMenuTier3 = crews[2];
		mm.fuelPopup = fuelPopup;
		mm.importedCarPopup = carArrived;
		mm.importedPartPopup = partArrived;
		mm.affordablePopup = affordable;

		// The Play button is created with empty text. Its Text child gets a LanguageComponent
		// keyed "splash.tap" for the label.
		Button(splash.gameObject, "Play", "", () => mm.ShowMenu(main)).GetComponentInChildren<Text>().gameObject.Add<LanguageComponent>().keys = new[] { "splash.tap" };

		// Main menu.
		main.manager = mm;
		main.spawnerRotation = spawner;
		main.WatchAdFuelPopUp = watchAd;
		main.statsPanel = StatsPanel(main.gameObject);
		Button(main.gameObject, "Race", "RACE", mm.GoToTierMenu);
		Button(main.gameObject, "My Garage Button", "MY GARAGE", mm.GoToGarage);
		Button(main.gameObject, "Upgrades", "UPGRADES", mm.GoToUpgrades);
		Button(main.gameObject, "Customize", "CUSTOMIZE", () => mm.ShowMenu(customize));
		Button(main.gameObject, "Car Dealer Button", "CAR DEALER", () => mm.GoToCarDealerShowRoom(1));
		Button(main.gameObject, "Dealer Selector Button", "SHOWROOM", () => mm.ShowMenu(selector));
		Button(main.gameObject, "Daily Rewards Button", "DAILY REWARDS", mm.GoToTierMenuAndDailyRewards);

		// Customize, paint, decals.
		Button(customize.gameObject, "Paint", "PAINT", () => mm.ShowMenu(paint));
		Button(customize.gameObject, "Decals", "DECALS", () => mm.ShowMenu(decals));
		// Paint and decals receive the shared confirmations and stores. Decals gets both
		// currencies, while paint gets only the cash confirmation and the cash store.
		BuildPaint(paint, mm, spawner, standardConfirm, cashStore);
		BuildDecals(decals, spawner, premiumConfirm, standardConfirm, cashStore, goldStore);

		BuildGarage(myGarage);
		BuildUpgrades(upgrades, mm, rate, premiumConfirm, standardConfirm, partImport, cashStore, goldStore);
		// BuildTiers needs the crews array filled above, because each tier page is linked to its
		// tier's crew menu.
		BuildTiers(tiers, mm, rate, crews);
		for (int t = 1; t <= 3; t++) BuildCrew(crews[t - 1], mm, t);
		BuildDealer(dealer, mm, preview, dealer3d, premiumConfirm, standardConfirm, carImport, cashStore, goldStore);
		// BuildOldDealers creates three more menus and adds their entry buttons to the main menu,
		// which is why it receives main.
		BuildOldDealers(canvas, mm, selector, dealer, preview, spawner, carImport, main);

		// Popups.
		BuildImportPopup(carImport, premiumConfirm, goldStore);
		BuildImportPopup(partImport, premiumConfirm, goldStore);

		carArrived.textContent = Localised(carArrived.gameObject, "Text", "import.carArrived");
		// The arrival popup reaches its manager, garage and dealer through Set by field name.
		Set(carArrived, "_manager", mm);
		Set(carArrived, "_garage", myGarage);
		Set(carArrived, "_showRoom", dealer);
		// These buttons are bound to the popup's own action methods, so the popup decides what
		// each choice does.
		Button(carArrived.gameObject, "Yes", "GO TO GARAGE", carArrived.yesAction);
		Button(carArrived.gameObject, "No", "LATER", carArrived.noAction);
		Button(carArrived.gameObject, "Share", "SHARE", carArrived.shareAction);

		partArrived.manager = mm;
		partArrived.upgrades = upgrades;
		partArrived.carPopUp = Localised(partArrived.gameObject, "Text", "import.partArrived");
		partArrived.SelectedCarPanel = Obj("Selected Car Panel", partArrived.gameObject);
		partArrived.OtherCarPanel = Obj("Other Car Panel", partArrived.gameObject);
		Button(partArrived.gameObject, "Go Now", "FIT IT NOW", partArrived.GoNow);
		Button(partArrived.gameObject, "Later", "LATER", partArrived.dismissPopup);

		affordable.manager = mm;
		affordable.upgrades = upgrades;
		affordable.textContentLabel = Localised(affordable.gameObject, "Text", "upgrades.affordable");
		Button(affordable.gameObject, "Go Now", "UPGRADE", affordable.goNow);
		Button(affordable.gameObject, "Cancel", "LATER", affordable.cancel);

		// Only the refill and close buttons are created here, with no listener. FuelPopup receives
		// them as fields together with its labels and the refill cost.
		GameObject fp = fuelPopup.gameObject;
		Label(fp, "Text", "Out of fuel!");
		fuelPopup.manager = mm;
		fuelPopup.refillCost = FuelRefillCost;
		fuelPopup.fuelLabel = Label(fp, "Fuel");
		fuelPopup.nextFuelLabel = Label(fp, "Next Fuel");
		fuelPopup.refillButton = Button(fp, "Refill", "REFILL");
		fuelPopup.refillCostLabel = Label(fp, "Refill/Cost");
		fuelPopup.closeButton = Button(fp, "Close", "CLOSE");

		Label(daily.gameObject, "Title", "DAILY RACE STREAK");
		daily.rewardStrip = Obj("Strip", daily.gameObject).GetComponent<RectTransform>();
		// The rewards strip gets 13 labels, "Day 1" to "Day 13", stored in order so that index 0
		// is day 1.
		daily.rewardLabels = Enumerable.Range(1, 13).Select(i => Label(daily.rewardStrip.gameObject, "Day " + i)).ToArray();
		Button(daily.gameObject, "Close", "CLOSE", mm.GoBack);

		TierUnlockedPopup unlocked = Popup(canvas, "Tier Unlocked Popup").Add<TierUnlockedPopup>();
		Label(unlocked.gameObject, "Text", "New tier unlocked!");
		unlocked.tierLabel = Label(unlocked.gameObject, "Tier");
		unlocked.closeButton = Button(unlocked.gameObject, "Close", "OK");
		// The tier-unlocked popup belongs to the tiers menu. Its OK button is handed over as
		// closeButton without a listener.
		tiers.tierUnlockedPopup = unlocked;

		// The tutorial is built last among the builders because its free-delivery buttons call the
		// dealer's confirmImport.
		BuildTutorial(tutorial, mm, dealer);

		// Everything the code reads and the builder did not set gets a named child; not the snaps,
		// snap listeners and decal buttons, whose unset references are set by code or mean "none".
		Leave = c => c is HorizontalScrollSnap || c is SnapListener || c is DecalButton;
		// ToList takes a snapshot of the components before Autowire starts adding children. Only
		// types from Menu's assembly are wired, so Unity's own Image, Text and Button components
		// are skipped.
		foreach (MonoBehaviour c in Host.AllObjects.Where(o => o != null && !existing.Contains(o)).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
			if (c.GetType().Assembly == typeof(Menu).Assembly && !Leave(c)) Autowire(c);

		// Environment downloads and the small scene behaviours (Scenes.Extras), fully set there.
		AddDownloads(canvas);
		AddBehaviours(canvas);
	}

	/// <summary>
	/// Creates a popup with a fixed "Buy for" text, a price label and YES/NO buttons that have no
	/// listener. ConfirmPurchase receives the label and buttons as fields.
	/// </summary>
	static ConfirmPurchase Confirm(GameObject canvas, string name)
	{
		ConfirmPurchase c = Popup(canvas, name).Add<ConfirmPurchase>();
		Label(c.gameObject, "Text", "Buy for");
		c.priceLabel = Label(c.gameObject, "Price");
		c.yesButton = Button(c.gameObject, "Yes", "YES");
		c.noButton = Button(c.gameObject, "No", "NO");
		return c;
	}

	/// <summary>
	/// Makes a store as a PopupMenu of type T with an initial panel and an advanced panel, set by
	/// name. Only the advanced panel gets a message. A close button is added, and the GameObject is
	/// returned for callers to show with SetActive.
	/// </summary>
	static GameObject Store<T>(GameObject canvas, string name) where T : Menu
	{
		T store = PopupMenu<T>(canvas, name);
		Set(store, "initialPanel", Obj("Initial Panel", store.gameObject));
		Set(store, "advancedPanel", Obj("Advanced Panel", store.gameObject));
		Label(store.gameObject, "Advanced Panel/Text", "The store is not available here.");
		Close(store.gameObject);
		return store.gameObject;
	}

	/// <summary>
	/// The ModalWindow sits directly on the canvas with a Panel child that holds the agent, title,
	/// dialogue and two buttons with empty text. The panel is deactivated only after every
	/// reference to it has been set.
	/// </summary>
	static void BuildModal(GameObject canvas)
	{
		ModalWindow modal = Obj("Modal Window", canvas).Add<ModalWindow>();
		GameObject panel = Obj("Panel", modal.gameObject);
		Set(modal, "modalPanelObject", panel);
		Set(modal, "modalWindowTransform", panel.GetComponent<RectTransform>());
		Set(modal, "leftPanel", Obj("Left Panel", panel));
		Set(modal, "AgentImage", Comp<Image>(panel, "Left Panel/Agent"));
		Set(modal, "AgentName", Label(panel, "Left Panel/Agent Name"));
		Set(modal, "title", Label(panel, "Title"));
		Set(modal, "dialogue", Label(panel, "Dialogue"));
		Button b1 = Button(panel, "Button 1", "");
		Button b2 = Button(panel, "Button 2", "");
		Set(modal, "button1", b1);
		Set(modal, "button2", b2);
		// Both labels are found through the "Text" child that Button creates. BuildImportPopup and
		// the dealer car template use the same lookup.
		Set(modal, "button1Label", b1.transform.Find("Text").GetComponent<Text>());
		Set(modal, "button2Label", b2.transform.Find("Text").GetComponent<Text>());
		panel.SetActive(false);
	}

	/// <summary>
	/// Puts a FuelContainer at "&lt;holder&gt;/Fuel" with `units` images named "Unit 1" to "Unit n"
	/// and an "Amount" label. Only the label is stored on the container.
	/// </summary>
	static FuelContainer FuelTank(GameObject top, string holder, int units)
	{
		FuelContainer tank = Comp<FuelContainer>(top, holder + "/Fuel");
		for (int i = 1; i <= units; i++) Comp<Image>(tank.gameObject, "Unit " + i);
		tank.fuelLabel = Label(tank.gameObject, "Amount");
		return tank;
	}

	/// <summary>
	/// For each stat, the name is capitalised to find its group. For example, "power" becomes
	/// "Power", and the fields powerLabel, powerSlider and powerBackSlider get "Power/Value",
	/// "Power/Bar" and "Power/Preview". Each calling menu gets its own panel.
	/// </summary>
	static statsPanelController StatsPanel(GameObject menu)
	{
		statsPanelController stats = Comp<statsPanelController>(menu, "Stats Panel");
		foreach (string stat in new[] { "power", "grip", "weight", "gearbox" })
		{
			string name = char.ToUpper(stat[0]) + stat.Substring(1);
			Set(stats, stat + "Label", Label(stats.gameObject, name + "/Value"));
			Set(stats, stat + "Slider", Comp<Slider>(stats.gameObject, name + "/Bar"));
			Set(stats, stat + "BackSlider", Comp<Slider>(stats.gameObject, name + "/Preview"));
		}
		return stats;
	}

	static void BuildImportPopup(ImportedPopup popup, ConfirmPurchase premiumConfirm, GameObject goldStore)
	{
		GameObject go = popup.gameObject;
		// The timer label gets two keys, hours then days, in that order.
		popup._timerLabel = Localised(go, "Timer", "time.hours", "time.days");
		popup.premiumStore = goldStore;
		popup.premiumPurchaseConfirm = premiumConfirm;
		Label(go, "Text", "Importing... deliver now for gold?");
		// Either button closes the popup; paying goes on in the confirm popup or the gold store.
		Button deliver = Button(go, "Deliver Now", "", () => { popup.DeliverAction(); go.SetActive(false); });
		Set(popup, "_btnDeliverLabel", deliver.transform.Find("Text").GetComponent<Text>());
		Button(go, "Wait", "WAIT", () => { popup.WaitAction(); go.SetActive(false); });
	}
}
