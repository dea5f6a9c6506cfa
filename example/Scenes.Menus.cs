/*
 * Holds one builder per menu of the main interface scene. Each builder takes the menu component
 * that MainInterface created, plus the MenuManager, popups and stores it needs, and fills the
 * menu's fields with buttons, labels, toggles and scroll snaps created under it. Callbacks are
 * lambdas that capture a per-iteration copy (a colour, tier or screen), so each button keeps its
 * own value. List-like screens (decals, garage cars, dealer cars) get a Template object carrying
 * one item's components, which the menu receives as its prefab or button field. Several labels get
 * a list of localisation keys whose order the menus read as indices, so that order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The menus of mainInterfaceScene, one builder each, from what the menu's class reads.</summary>
public static partial class Scenes
{
	/// <summary>Car colours offered by the paint menus, as "r,g,b" on the 0-255 scale the code uses.</summary>
	static IEnumerable<string> PaintColors()
	{
		// Drops the first entry of CAR_COLOR_LIST and turns each remaining colour into "r,g,b" by
		// casting each channel to int, which truncates it. For example, (200, 128.7, 0) becomes
		// "200,128,0". Distinct then collapses entries that produce the same string, so each
		// string gets only one button. The result feeds the paint menu and the older showroom.
		return ConstantValues.CAR_COLOR_LIST.Skip(1)
			.Select(c => (int)c.r + "," + (int)c.g + "," + (int)c.b).Distinct();
	}

	static void BuildPaint(CustomizePaintMenu paint, MenuManager mm, SpawnerRotation spawner, ConfirmPurchase confirm, GameObject cashStore)
	{
		GameObject go = paint.gameObject;
		paint.standarPurchaseConfirm = confirm;
		paint.carSpawn = spawner;
		paint.manager = mm;
		// Both fields point at the same cash store: buyCurrencyMenu as its Menu component and
		// purchaseSoftPopup as its GameObject.
		paint.buyCurrencyMenu = cashStore.GetComponent<Menu>();
		paint.purchaseSoftPopup = cashStore;
		GameObject cost = Obj("Cost Panel", go);
		Label(cost, "Price", "100");
		Button(cost, "Buy Color", "BUY COLOR", paint.checkPurchase);
		foreach (string color in PaintColors())
		{
			// Each colour string serves three purposes: it is the button's path segment
			// ("Colors/255,0,0"), its text, and the argument passed to setCarColor.
			string c = color;
			Button(go, "Colors/" + c, c, () => paint.setCarColor(c));
		}
	}

	static void BuildDecals(CustomizeDecalMenu decals, SpawnerRotation spawner, ConfirmPurchase premium, ConfirmPurchase standard, GameObject cashStore, GameObject goldStore)
	{
		GameObject go = decals.gameObject;
		decals.premiumPurchaseConfirm = premium;
		decals.standarPurchaseConfirm = standard;
		decals.purchaseSoftCurrencyPopup = cashStore;
		decals.purchaseHardCurrencyPopup = goldStore;
		// Of the four panels, only the owned panel stays active. The buy and bonus panels are
		// switched off further down after they have been assigned.
		GameObject owned = Obj("Owned Panel", go);
		Label(owned, "Text", "OWNED");
		GameObject normal = Obj("Buy Normal Panel", go);
		Button(normal, "Buy With Cash", "", () => decals.purchaseDecal(false));
		GameObject gold = Obj("Buy Premium Panel", go);
		Button(gold, "Buy With Gold", "", () => decals.purchaseDecal(true));
		GameObject bonus = Obj("Bonus Panel", go);
		Label(bonus, "Text", "Race bonus");
		Set(decals, "decalOwnedPanel", owned);
		Set(decals, "decalBuyNormalPanel", normal);
		Set(decals, "decalBuyPremiumPanel", gold);
		Set(decals, "decalBonusPanel", bonus);
		Set(decals, "raceBonusLabel", Label(bonus, "Bonus"));
		normal.SetActive(false);
		gold.SetActive(false);
		bonus.SetActive(false);
		Set(decals, "_spawner", spawner);
		// The snap sits at "Decals" and the button container at "Decals/Container" inside it. The
		// "None" button is created first, so it is the container's first child.
		HorizontalScrollSnap snap = Comp<HorizontalScrollSnap>(go, "Decals");
		Set(decals, "snap", snap);
		Set(decals, "SnappingRect", snap.GetComponent<RectTransform>());
		GameObject container = Obj("Decals/Container", go);
		Set(decals, "buttonsContainer", container);
		Set(decals, "containerTransform", container.GetComponent<RectTransform>());
		// The persistent first page: no decal.
		Button(container, "None", "NO DECAL", decals.setNoDecal);

		// The decal template carries a Button, a DecalButton and an Icon image. The menu receives
		// it as buttonPrefab. DecalButton is excluded from the Autowire sweep, so only buttonIcon
		// is set on it.
		GameObject template = Template("Decal Button");
		template.Add<Button>();
		DecalButton button = template.Add<DecalButton>();
		button.buttonIcon = Comp<Image>(template, "Icon");
		Set(decals, "buttonPrefab", template);
	}

	static void BuildGarage(MyGarageController garage)
	{
		GameObject go = garage.gameObject;
		garage.carsLayout = Obj("Cars List", go);

		// The car template holds the name, tier and score labels, the images and three tier
		// sprites. Its marks array has MARKS_QUANTITY + 1 entries, matching the turntable's Marks.
		// Bind links the template's Button to MyCarButton's OnButtonClicked.
		GameObject template = Template("Car Button");
		Button button = template.Add<Button>();
		MyCarButton car = template.Add<MyCarButton>();
		car.CarNameField = Label(template, "Name");
		car.CarTierField = Label(template, "Tier");
		car.CarScoreField = Label(template, "Score");
		car.carImage = Comp<Image>(template, "Image");
		car.tierFieldBG = Comp<Image>(template, "Tier Background");
		car.tier1Sprite = Art("tier1");
		car.tier2Sprite = Art("tier2");
		car.tier3Sprite = Art("tier3");
		car.marks = Arts("Mark", ConstantValues.MARKS_QUANTITY + 1);
		car.carNotBoughtImage = Art("carNotBought");
		car.topSelectedBar = Obj("Selected Top", template);
		car.bottomSelectedBar = Obj("Selected Bottom", template);
		Bind(button, car, "OnButtonClicked");
		garage.carButton = template;

		OrderWayToggle order = Comp<OrderWayToggle>(go, "Order");
		order.toggleArrow = Obj("Order/Arrow", go).GetComponent<RectTransform>();
		garage.orderWay = order;
		// The toggles are declared first so each lambda can reach both. Turning one on sets the
		// other off, and that fires the other toggle's listener with on false. So orderCategory is
		// called for both toggles, but Sort runs only once.
		Toggle byTier = null, byName = null;
		byTier = Toggle(go, "Order/Tiers", true, on => { order.orderCategory(byTier); if (on) { byName.isOn = false; garage.Sort(); } });
		byName = Toggle(go, "Order/Names", false, on => { order.orderCategory(byName); if (on) { byTier.isOn = false; garage.Sort(); } });
		// The Up toggle calls toggleChanged and re-sorts on every change, whether it goes on or
		// off.
		Toggle(go, "Order/Up", true, on => { order.toggleChanged(); garage.Sort(); });
	}

	static void BuildUpgrades(UpgradesMenuController up, MenuManager mm, RatePopup rate, ConfirmPurchase premium, ConfirmPurchase standard,
		ImportedPopup import, GameObject cashStore, GameObject goldStore)
	{
		GameObject go = up.gameObject;
		up.manager = mm;
		up.ratePopup = rate;
		up.premiumPurchaseConfirmation = premium;
		up.standarPurchaseConfirmation = standard;
		up.ImportPartPopup = import;
		up.hardCurrencyPopup = goldStore;
		up.softCurrencyPopup = cashStore;
		up.statsPanel = StatsPanel(go);
		up.SelectedPartAvatar = Comp<Image>(go, "Part Avatar");
		// Part names 0-6 (engine, turbo, intake, transmission, tires, body, nitro), stage words 7-11,
		// "fitted" 12, "stock" 13.
		Localised(go, "UpgradeTitle", "upgrades.part.engine", "upgrades.part.turbo", "upgrades.part.intake", "upgrades.part.transmission",
			"upgrades.part.tires", "upgrades.part.body", "upgrades.part.nitro", "upgrades.stage.1", "upgrades.stage.2", "upgrades.stage.3",
			"upgrades.stage.4", "upgrades.stage.5", "upgrades.fitted", "upgrades.stock");
		// Stage -1 is entry 0, stage n entry n + 1.
		up.StageLabel = Localised(go, "Stage", "upgrades.stock", "upgrades.stage.1", "upgrades.stage.2", "upgrades.stage.3", "upgrades.stage.4", "upgrades.stage.5")
			.GetComponent<Text>();
		up.GoPreviousStageBtn = Button(go, "Prev Stage", "<", up.GoPrevStage);
		up.GoNextStageBtn = Button(go, "Next Stage", ">", up.GoNextStage);

		// Only the both-currency panel is stored, as BuyPanel. The only-normal and only-premium
		// panels exist just as parents of their buttons, which call the same two buy methods.
		GameObject both = Obj("Buy Upgrade Panel", go);
		Button(both, "Buy Normal", "", up.BuyWithNormalMoney);
		Button(both, "Buy Premium", "", up.BuyWithPremiumMoney);
		up.BuyPanel = both;
		Button(go, "Buy OnlyNormal Panel/Buy Normal", "", up.BuyWithNormalMoney);
		Button(go, "Buy OnlyPremium Panel/Buy Premium", "", up.BuyWithPremiumMoney);
		up.FitUpgrade = Obj("Fit Panel", go);
		Button(up.FitUpgrade, "Fit", "FIT", up.fitUpgrade);
		up.FittedUpgrade = Obj("Fitted Panel", go);
		Label(up.FittedUpgrade, "Text", "FITTED");
		up.ImportSticker = Obj("Import Sticker", go);
		Label(up.ImportSticker, "Text", "IMPORTED PART");
		up.waitingPanel = Obj("Waiting Panel", go);
		Label(up.waitingPanel, "Text", "Part on its way");
		up._timerLabel = Label(up.waitingPanel, "Timer");
		Button(up.waitingPanel, "Deliver Now", "DELIVER NOW", up.showDeliverNowPopup);

		// The category strip; its pages 1-7 follow the order below.
		HorizontalScrollSnap strip = Comp<HorizontalScrollSnap>(go, "BottomPanel");
		// Eight screens: the seven categories below take pages 1 to 7, which leaves page 0 with no
		// category button.
		strip.Screens = 8;
		foreach (BaseUpgrade.TYPE part in new[] { BaseUpgrade.TYPE.ENGINE, BaseUpgrade.TYPE.TURBO, BaseUpgrade.TYPE.INTAKE,
			BaseUpgrade.TYPE.TIRES, BaseUpgrade.TYPE.BODY, BaseUpgrade.TYPE.NITRO, BaseUpgrade.TYPE.TRANSMISION })
		{
			// TRANSMISION is special-cased. Every other part is title-cased, so ENGINE becomes
			// "Engine", which loads the sprite "engine" and shows the text "ENGINE".
			string name = part == BaseUpgrade.TYPE.TRANSMISION ? "Transmission" : part.ToString().Substring(0, 1) + part.ToString().Substring(1).ToLower();
			// Each button passes its part's icon; the menu reads the part from the sprite's name.
			Sprite icon = Art(name.ToLower());
			Button(strip.gameObject, name, name.ToUpper(), () => up.selectUpgradeCategory(icon));
		}
	}

	static void BuildTiers(MainTiersController tiers, MenuManager mm, RatePopup rate, AnimatedCrewRaceMenu[] crews)
	{
		GameObject go = tiers.gameObject;
		tiers.ratePopup = rate;
		// One snap with three screens on the tiers menu itself. The three page buttons focus
		// screens 1 to 3, and all three tier controllers share this snap.
		HorizontalScrollSnap snap = go.Add<HorizontalScrollSnap>();
		snap.Screens = 3;
		// Screens are named from 1, as the game focuses them (focusOnIndex(achievedChapter)).
		for (int t = 1; t <= 3; t++)
		{
			int screen = t;
			Button(go, "Pages/Go Tier " + t, "TIER " + t, () => snap.focusOnIndex(screen));
		}
		for (int t = 1; t <= 3; t++)
			BuildTier(Obj("Tiers/Tier " + t, go).Add<RaceMenuController>(), t, mm, snap, tiers, crews[t - 1]);
	}

	static void BuildTier(RaceMenuController race, int tier, MenuManager mm, HorizontalScrollSnap snap, MainTiersController tiers, AnimatedCrewRaceMenu crew)
	{
		GameObject go = race.gameObject;
		race.tier = tier;
		race.menuManager = mm;
		race.snap = snap;
		race.tiersController = tiers;
		race.crewBattleMenu = crew;
		race.CrewBattleBanner = Art("CrewBanner");
		race.TrainBanner = Art("TrainBanner");
		race.LadderBanner = Art("LadderBanner");
		race.DailyBanner = Art("DailyBanner");
		race.MissionBanner = Art("MissionBanner");
		race.RaceModeBanner = Comp<Image>(go, "Banner");
		Label(go, "Tier Title", "TIER " + tier);
		// Each mode is {object name, race type, label}. setRaceType receives the middle entry, so
		// "Chain Race" passes "ladder". Every mode button also gets an Animator.
		foreach (string[] mode in new[] { new[] { "Train Race", "train", "TRAIN" }, new[] { "Chain Race", "ladder", "LADDER" },
			new[] { "Crew Race", "crew", "CREW" }, new[] { "Daily Race", "daily", "DAILY" }, new[] { "Mission Race", "mission", "MISSION" } })
		{
			string type = mode[1];
			Button(go, mode[0], mode[2], () => race.setRaceType(type)).gameObject.Add<Animator>();
		}
		// Bosses beaten (5) plus wins over the leader (3).
		Comp<Slider>(go, "Crew Race/Slider").maxValue = 8;
		// The mission slider is created with default values. Only the crew slider gets a maximum.
		Comp<Slider>(go, "Mission Race/Slider");
		Localised(go, "Wrong Car", "race.wrongCarTier").gameObject.Add<WrongCarTextController>();
		// Tiers 2 and 3 get a LOCKED label. Its TapBlocker covers a CanvasGroup that is added to
		// the tier page itself. Tier 1 gets neither.
		if (tier > 1) Label(go, "Tier Locked", "LOCKED").gameObject.Add<TapBlocker>().covered = go.Add<CanvasGroup>();

		GameObject right = Obj("Rigth Panel", go);
		// Title and description keys are listed in the order train, ladder, crew, daily.
		// Difficulty keys go from easy to expert, four entries to match the bar's four levels.
		race.raceTitle = Localised(right, "Title", "race.title.train", "race.title.ladder", "race.title.crew", "race.title.daily");
		race.raceDescription = Localised(right, "Description", "race.desc.train", "race.desc.ladder", "race.desc.crew", "race.desc.daily");
		race.raceDifficulty = Localised(right, "Difficulty", "race.difficulty.easy", "race.difficulty.medium", "race.difficulty.advanced", "race.difficulty.expert");
		Label(right, "Reward Field/Reward Text Label");
		race.GoldCoin = Obj("Gold Coin", right);
		race.GoldText = Label(right, "Gold Text", "+ GOLD").gameObject;
		race.goRaceButton = Button(right, "Go Race", "GO RACE", race.StartRace);
		// The trainLockedPanel field holds the object named "Daily Locked Panel", which has a text
		// and a timer label.
		race.trainLockedPanel = Obj("Daily Locked Panel", right);
		Label(race.trainLockedPanel, "Text", "Next daily race in");
		Label(race.trainLockedPanel, "Timer");
		race.comeBackTomorrow = Obj("Come Back Tomorrow", right);
		Label(race.comeBackTomorrow, "Text", "No more daily races today. Come back tomorrow!");

		race.trainPanel = Obj("Train Panel", right);
		race.trainDifficultySlider = Difficulty(race.trainPanel);
		race.trainDifficultyFill = Comp<Image>(race.trainPanel, "Difficulty Slider/Fill");
		// Three toggles act as a radio group through Category, and only Rookie starts on. Advanced
		// and Pro each get a "Lock" child and are stored as T1AmateurToggle and T1ExpertToggle.
		Toggle rookie = null, advanced = null, pro = null;
		rookie = Toggle(race.trainPanel, "Category Group/Rookie", true, on => Category(race, rookie, advanced, pro));
		advanced = Toggle(race.trainPanel, "Category Group/Advanced", false, on => Category(race, advanced, rookie, pro));
		pro = Toggle(race.trainPanel, "Category Group/Pro", false, on => Category(race, pro, rookie, advanced));
		Obj("Lock", advanced.gameObject);
		Obj("Lock", pro.gameObject);
		race.T1AmateurToggle = advanced;
		race.T1ExpertToggle = pro;

		race.ladderPanel = Obj("Ladder Panel", right);
		race.ladderDifficultySlider = Difficulty(race.ladderPanel);
		race.ladderDifficultyFill = Comp<Image>(race.ladderPanel, "Difficulty Slider/Fill");
		race.ladderProgressSlider = Comp<Slider>(race.ladderPanel, "Progress Slider");
		race.dailyPanel = Obj("Daily Panel", right);
		race.dailyDifficultySlider = Difficulty(race.dailyPanel);
		race.dailyDifficultyFill = Comp<Image>(race.dailyPanel, "Difficulty Slider/Fill");
		race.crewPanel = Obj("Crew Panel", right);
		race.crewDifficultySlider = Difficulty(race.crewPanel);
		race.crewDifficultyFill = Comp<Image>(race.crewPanel, "Difficulty Slider/Fill");
	}

	/// <summary>A difficulty bar: Matcher's levels 1 to 4.</summary>
	static Slider Difficulty(GameObject panel)
	{
		Slider bar = Comp<Slider>(panel, "Difficulty Slider");
		bar.minValue = 1;
		bar.maxValue = 4;
		return bar;
	}

	/// <summary>A toggle group of the train difficulties: the one switched on turns the others off.</summary>
	static void Category(RaceMenuController race, Toggle on, Toggle other1, Toggle other2)
	{
		// Switching the others off fires their listeners with isOn false, and those calls return
		// here. So categorySelected runs once per selection. For example, tapping Pro turns off
		// Rookie and Advanced, whose two callbacks return at once.
		if (!on.isOn) return;
		other1.isOn = false;
		other2.isOn = false;
		race.categorySelected(on);
	}

	static void BuildCrew(AnimatedCrewRaceMenu crew, MenuManager mm, int tier)
	{
		GameObject go = crew.gameObject;
		crew._manager = mm;
		crew.GangTier = tier;
		// Four gang members, "BOSS 1" to "BOSS 4", each with an Animator, then the leader with
		// three animated slots, "BossSlot_1" to "BossSlot_3".
		for (int i = 1; i <= 4; i++)
		{
			Obj("Gang/GangMember" + i, go).Add<Animator>();
			Label(go, "Gang/GangMember" + i + "/Name", "BOSS " + i);
		}
		Obj("Boss", go).Add<Animator>();
		Label(go, "Boss/Name", "CREW LEADER");
		for (int i = 1; i <= 3; i++) Obj("Boss/Slots/BossSlot_" + i, go).Add<Animator>();
		// Boss lines by dialogue id: 0-23 leader, 50-83 bosses, 100-105 after a lost race.
		Localised(go, "Boss/TextPanel/Text", Enumerable.Range(0, 106).Select(i => "crew.dialog." + i).ToArray());
		// The GO RACE button gets an Animator but no click listener in this builder.
		Button(go, "ButtonRace", "GO RACE").gameObject.Add<Animator>();
		Button(go, "Go Back Button", "BACK", mm.GoBack);
	}

	static void BuildDealer(CarDealerShoowRoom dealer, MenuManager mm, ShowRoomPreview preview, GameObject dealer3d,
		ConfirmPurchase premium, ConfirmPurchase standard, ImportedPopup import, GameObject cashStore, GameObject goldStore)
	{
		GameObject go = dealer.gameObject;
		// HidesGarage is set on the dealer, the only menu here that sets it.
		dealer.HidesGarage = true;
		dealer.importCarPopup = import;
		dealer.carImportPopUp = import.gameObject;
		dealer.premiumPurchasePopup = premium;
		dealer.standarPurchasePopup = standard;
		dealer.purchaseSoftPopup = cashStore;
		dealer.purchaseHardPopup = goldStore;
		Set(dealer, "manager", mm);
		Set(dealer, "CarDealerObject", dealer3d);
		Set(dealer, "_showRoom", preview);

		// Every purchase panel sits under "Panels", which has its own Animator. The both-currency
		// buttons call the same methods as the single-currency ones.
		GameObject panels = Obj("Panels", go);
		panels.Add<Animator>();
		GameObject stats = Obj("Car Stats Panel", panels);
		dealer.statsPanel = StatsPanel(stats);
		dealer.carScoreLabel = Label(stats, "Rating");
		dealer.normalPriceField = Label(stats, "Cash Price");
		dealer.premiumPriceField = Label(stats, "Gold Price");
		GameObject importing = Obj("Importing Car Panel", panels);
		Label(importing, "Text", "Importing");
		dealer.importingTimeLabel = Label(importing, "Timer");
		Button(importing, "Deliver Now", "DELIVER NOW", dealer.showDeliverNowPopUp);
		Button(importing, "Time Left", "TIME LEFT", dealer.showImporCarPopup);
		Button(panels, "Buy Only Premium Panel/Premium Price", "", dealer.buyCarWithPremium);
		Button(panels, "Buy Only Normal Panel/Normal Price", "", dealer.buyCarWithNormal);
		Button(panels, "BuyBoth Car Panel/Normal Price", "", dealer.buyCarWithNormal);
		Button(panels, "BuyBoth Car Panel/Premium Price", "", dealer.buyCarWithPremium);
		Button(panels, "Drive Car Panel/Drive", "DRIVE", dealer.DriveCar);
		HorizontalScrollSnap paints = Comp<HorizontalScrollSnap>(panels, "Paints Menu");
		// Get reads the dealer's existing colors array, so that field must already hold an array
		// when this runs. There is one extra screen beyond the colours: six colours give seven
		// screens.
		string[] colors = (string[])Get(dealer, "colors");
		paints.Screens = colors.Length + 1;
		foreach (string color in colors)
		{
			string c = color;
			Button(paints.gameObject, c, c, () => dealer.setCarColor(c));
		}
		dealer.paintSnaps = paints;

		// The car strip: its snap, scroll rect and button container; the listener's own snap is the
		// player's swipe, which the dealer's buttons never move.
		GameObject elements = Obj("Elements", go);
		dealer.elements = elements.GetComponent<RectTransform>();
		SnapListener listener = elements.Add<SnapListener>();
		listener.snap = Comp<HorizontalScrollSnap>(elements, "Swipe");
		HorizontalScrollSnap carsSnap = Comp<HorizontalScrollSnap>(elements, "Cars");
		// The ScrollRect and the button container both live on the "Cars" snap. The dealer
		// receives the container's RectTransform, not the GameObject.
		dealer._scrollRect = carsSnap.gameObject.Add<ScrollRect>();
		Set(dealer, "snap", carsSnap);
		Set(dealer, "buttonsContainer", Obj("Container", carsSnap.gameObject).GetComponent<RectTransform>());
		for (int t = 1; t <= 3; t++)
		{
			int tier = t;
			Button(go, "Tier Tabs/Tier " + t, "TIER " + t, () => dealer.listByTier(tier));
		}

		// The car button template is a ShowRoomButton with an inner "Button" whose Text child
		// becomes _carName. marksLogos holds MARKS_QUANTITY sprites named "Mark1_btnImg" onwards,
		// and the inner button is bound to buttonAction.
		GameObject template = Template("Dealer Car Button");
		ShowRoomButton car = template.Add<ShowRoomButton>();
		Button button = Button(template, "Button", "");
		Set(car, "_carName", button.transform.Find("Text").GetComponent<Text>());
		Set(car, "_markLogo", Comp<Image>(template, "Mark Logo"));
		Set(car, "marksLogos", Enumerable.Range(1, ConstantValues.MARKS_QUANTITY).Select(i => Art("Mark" + i + "_btnImg")).ToArray());
		Bind(button, car, "buttonAction");
		Set(dealer, "carButtonPrefab", template);
	}

	/// <summary>
	/// The older dealer screens (J25): the mark/tier selector in front of the dealer, the car picker
	/// with its showroom page, and the classic dealer with next/previous; and the older crew screen
	/// (J12), the boss roster of the selected tier.
	/// </summary>
	static void BuildOldDealers(GameObject canvas, MenuManager mm, ShowRoomSelector selector, CarDealerShoowRoom dealer,
		ShowRoomPreview preview, SpawnerRotation spawner, ImportedPopup import, MainMenuController main)
	{
		GameObject go = selector.gameObject;
		selector.manager = mm;
		Set(selector, "_carsPreview", preview);
		Set(selector, "_showRoom", dealer);
		Comp<Image>(go, "PreGarageMarkLogo");
		Set(selector, "logoBtn", Button(go, "Logo", "SHOW MARK"));
		List<Button> markButtons = new List<Button>();
		for (int i = 1; i <= 3; i++)
		{
			int tier = i;
			Button(go, "Tier " + i, "TIER " + i, () => selector.listByTier(tier));
		}
		for (int i = 1; i <= ConstantValues.MARKS_QUANTITY; i++)
		{
			int mark = i;
			markButtons.Add(Button(go, "Marks/Mark " + i, "MARK " + i, () => selector.listByMark(mark)));
		}
		// The "Marks" child is created by the mark buttons' paths above. This lookup, and the use
		// of index 0 below, both need MARKS_QUANTITY to be at least 1.
		CarDealerListener marks = go.transform.Find("Marks").gameObject.Add<CarDealerListener>();
		HorizontalScrollSnap marksSnap = marks.gameObject.Add<HorizontalScrollSnap>();
		marksSnap.Screens = ConstantValues.MARKS_QUANTITY;
		marks.snap = marksSnap;
		Set(marks, "menu", selector);
		Sprite[] markLogos = Arts("Mark", ConstantValues.MARKS_QUANTITY);
		Set(marks, "sprites", markLogos);
		// The listener receives the snap, the menu, one logo per mark and the mark buttons, all in
		// the same mark order.
		Set(marks, "buttons", markButtons.ToArray());
		// The strip starts on mark 1: the logo shows it and its tap lists that mark's cars.
		selector.setImage(markLogos[0], markButtons[0]);

		// Car picker and its showroom page.
		CarDealerSelectorController picker = Menu<CarDealerSelectorController>(canvas, "Car Picker");
		ShowRoom room = Menu<ShowRoom>(canvas, "Show Room");
		picker.Manager = mm;
		picker.CarDealer = room;
		picker.carSpawn = spawner;
		// Tier pages, whose listener starts the picker on tier 1; each car button stands on its tier's page.
		SnapListener pages = Obj("Tiers", picker.gameObject).Add<SnapListener>();
		pages.snap = pages.gameObject.Add<HorizontalScrollSnap>();
		pages.snap.Screens = 3;
		pages.carDealerController = picker;
		for (int t = 1; t <= 3; t++)
		{
			int tier = t;
			pages.ButtonsList.Add(Button(pages.gameObject, "Tier " + t, "TIER " + t, () => picker.setTier(tier)));
		}
		// One button per ScriptableCar found under Resources "Cars/standard", named and labelled
		// by CarName. A tap sets the car's tier first and then its name.
		foreach (ScriptableCar car in Resources.LoadAll<ScriptableCar>("Cars/standard"))
		{
			string name = car.CarName;
			int tier = car.Tier;
			Button(picker.gameObject, "Cars/" + name, name, () => { picker.setTier(tier); picker.setCarName(name); });
		}

		GameObject r = room.gameObject;
		room.manager = mm;
		room.carSpawn = spawner;
		room.selector = picker;
		room.importCarPopup = import;
		// The default colour is the CAR_COLOR_LIST entry at DEFAULT_CAR_COLOR_NUMBER.
		room.defaultCarColor = ConstantValues.CAR_COLOR_LIST[ConstantValues.DEFAULT_CAR_COLOR_NUMBER];
		room.statsPanel = StatsPanel(r);
		room.carScoreLabel = Label(r, "Rating");
		room.normalPriceField = Label(r, "Cash Price");
		room.premiumPriceField = Label(r, "Gold Price");
		room.BuyBothIncomePanel = Obj("Buy Both Panel", r);
		Button(room.BuyBothIncomePanel, "Buy With Cash", "BUY WITH CASH", room.buyCarWithNormal);
		Button(room.BuyBothIncomePanel, "Buy With Gold", "BUY WITH GOLD", room.buyCarWithPremium);
		room.BuyOnlyNormalPanel = Obj("Buy Cash Panel", r);
		Button(room.BuyOnlyNormalPanel, "Buy With Cash", "BUY WITH CASH", room.buyCarWithNormal);
		room.BuyOnlyPremiumPanel = Obj("Buy Gold Panel", r);
		Button(room.BuyOnlyPremiumPanel, "Buy With Gold", "BUY WITH GOLD", room.buyCarWithPremium);
		room.ImportingPanel = Obj("Importing Panel", r);
		room.importingTimeLabel = Label(room.ImportingPanel, "Timer");
		Button(room.ImportingPanel, "Deliver Now", "DELIVER NOW", room.showImporCarPopup);
		room.DriveCarPanel = Obj("Drive Panel", r);
		Button(room.DriveCarPanel, "Drive", "DRIVE", room.DriveCar);
		foreach (string color in PaintColors())
		{
			string c = color;
			Button(r, "Colors/" + c, c, () => room.setCarColor(c));
		}

		// Classic dealer with its confirmation popup.
		CarDealerController classic = Menu<CarDealerController>(canvas, "Classic Dealer");
		ConfirmationPopup confirm = Menu<ConfirmationPopup>(canvas, "Confirmation Popup");
		// mm.TopProfileBar was set in MainInterface before this method is called, so the popup
		// gets the top bar, not null.
		confirm.TopBarMenu = mm.TopProfileBar;
		Label(confirm.gameObject, "Text", "Buy this car?");
		Button(confirm.gameObject, "Yes", "YES", confirm.ConfirmAction);
		Button(confirm.gameObject, "No", "NO", confirm.CancelAction);
		GameObject c3 = classic.gameObject;
		classic.carSpot = spawner;
		classic.confirmationPopup = confirm.gameObject;
		classic.SelectedCarTitle = Label(c3, "Car Name");
		foreach (string stat in new[] { "Power", "Weight", "Grip", "Gearbox" })
		{
			// Fields are found by name, for example "PowerAmnt" and "PowerBar". Each bar's maximum
			// is 1000000.
			Set(classic, stat + "Amnt", Label(c3, "Stats/" + stat + "/Amount"));
			Slider bar = Comp<Slider>(c3, "Stats/" + stat + "/Bar");
			bar.maxValue = 1000000;
			Set(classic, stat + "Bar", bar);
		}
		classic.BuyPanel = Obj("Buy Panel", c3);
		// Unlike the other dealers, the classic dealer's buy methods take the MenuManager as an
		// argument.
		Button(classic.BuyPanel, "Buy With Cash", "BUY WITH CASH", () => classic.BuyWithNormal(mm));
		Button(classic.BuyPanel, "Buy With Gold", "BUY WITH GOLD", () => classic.BuyWithPremium(mm));
		classic.DrivePanel = Obj("Drive Panel", c3);
		Button(classic.DrivePanel, "Drive", "DRIVE", classic.DriveCar);
		Button(c3, "Previous Car", "<", classic.ShowPreviousCar);
		Button(c3, "Next Car", ">", classic.ShowNextCar);
		for (int t = 1; t <= 3; t++)
		{
			int tier = t;
			Button(c3, "Tier " + t, "TIER " + t, () => classic.SelectCarTier(tier));
		}

		// The older crew screen: the selected tier's crew, its four bosses and the leader's lights,
		// the boss's line and the challenge.
		NewCrewRaceController roster = Menu<NewCrewRaceController>(canvas, "Crew Roster");
		GameObject cr = roster.gameObject;
		roster._manager = mm;
		cr.Add<LanguageComponent>().keys = new[] { "crew.tierUnlockedTitle", "crew.tierUnlockedText", "crew.ok" };
		roster._tier1FacesOn = Arts("Tier 1 Boss ", 4);
		roster._tier1FacesOff = Arts("Tier 1 Beaten Boss ", 4);
		roster._tier2FacesOn = Arts("Tier 2 Boss ", 4);
		roster._tier2FacesOff = Arts("Tier 2 Beaten Boss ", 4);
		roster._tier3FacesOn = Arts("Tier 3 Boss ", 4);
		roster._tier3FacesOff = Arts("Tier 3 Beaten Boss ", 4);
		// All three name fields share one array, so a change to an entry in one tier's names shows
		// in all three.
		roster._tier1Names = roster._tier2Names = roster._tier3Names = Enumerable.Range(1, 4).Select(i => "BOSS " + i).ToArray();
		roster._crewsLogos = Arts("Crew Logo ", 3);
		roster._crewsNames = new[] { "STREET WOLVES", "NIGHT RIDERS", "SPEED DEMONS" };
		roster.crewLogoField = Comp<Image>(cr, "Crew Logo");
		roster.crewNameField = Label(cr, "Crew Name");
		roster.crewTierField = Label(cr, "Crew Tier");
		roster._bossesAvatarField = Enumerable.Range(1, 4).Select(i => Comp<Image>(cr, "Bosses/Boss " + i + "/Avatar")).ToArray();
		roster._bossesNameFields = Enumerable.Range(1, 4).Select(i => Label(cr, "Bosses/Boss " + i + "/Name")).ToArray();
		roster._bossesDefeatedField = Enumerable.Range(1, 4).Select(i => Comp<Image>(cr, "Bosses/Boss " + i + "/Beaten")).ToArray();
		// Every beaten marker starts hidden.
		foreach (Image beaten in roster._bossesDefeatedField) beaten.gameObject.SetActive(false);
		roster._finalBossLigthFields = Enumerable.Range(1, 3).Select(i => Comp<Image>(cr, "Leader/Light " + i)).ToArray();
		// Uses the same 106 dialogue keys, "crew.dialog.0" to "crew.dialog.105", as BuildCrew.
		roster._bossDialogBubble = Localised(cr, "Dialog", Enumerable.Range(0, 106).Select(i => "crew.dialog." + i).ToArray());
		Button next = Button(cr, "Next", "", roster.StartRace);
		// NextButtonText is the LanguageComponent on the Next button's Text child. Its two keys
		// are continue then race.
		roster.NextButtonText = Comp<LanguageComponent>(next.gameObject, "Text");
		roster.NextButtonText.keys = new[] { "crew.continue", "crew.race" };
		Button(cr, "Back", "BACK", mm.GoBack);

		// These entry buttons are added here because the three menus exist only inside this
		// method.
		Button(main.gameObject, "Car Picker Button", "PICK A CAR", () => mm.ShowMenu(picker));
		Button(main.gameObject, "Classic Dealer Button", "CLASSIC DEALER", () => mm.ShowMenu(classic));
		Button(main.gameObject, "Crew Roster Button", "CREW ROSTER", () => mm.ShowMenu(roster));
	}

	/// <summary>The tutorial's texts by popup id (scene texts, as the language file has none for them).</summary>
	static readonly Dictionary<int, string> TutorialTexts = new Dictionary<int, string>
	{
		{ 1, "Welcome! Buy your first car at the dealer." },
		{ 6, "Here is some cash to buy your first car. Pick one and buy it." },
		{ 7, "Cars bought with cash are imported. This first one is delivered for free." },
		{ 8, "Your first car is delivered for free." },
		{ 9, "Time to race! Tap RACE and try a training race." },
		{ 10, "Training races: choose a difficulty and tap GO RACE." },
		{ 11, "Pick a difficulty and tap GO RACE." },
		{ 12, "Now challenge a crew: tap RACE, then the crew race." },
		{ 13, "Beat the crew bosses one by one." },
		{ 14, "Upgrade your car to race faster." },
		{ 16, "Ladder races: beat every step of the ladder." },
		{ 18, "Daily races: a mirror match in a car of the next tier." },
		{ 19, "Daily missions pay extra rewards." },
		{ 20, "Buy a car before you leave the dealer." },
	};

	/// <summary>
	/// The tutorial's popups, by id, each with a close button; 7 and 8 (the first car's import)
	/// deliver the car at once, the tutorial's free delivery.
	/// </summary>
	static void BuildTutorial(TutorialManager tutorial, MenuManager mm, CarDealerShoowRoom dealer)
	{
		GameObject go = tutorial.gameObject;
		List<Button> closers = new List<Button>();
		// Only the ids in TutorialTexts get a popup. Ids missing from the table, such as 2 to 5,
		// have none.
		foreach (KeyValuePair<int, string> tut in TutorialTexts)
		{
			int id = tut.Key;
			GameObject popup = Popup(go, "Tutorial Popup " + id);
			Label(popup, "Text", tut.Value);
			if (id == 7 || id == 8)
				Button(popup, "Deliver", "GET IT NOW", () => { tutorial.RemovePanel(); dealer.confirmImport(); });
			else closers.Add(Button(popup, "OK", "OK"));
			tutorial.tutPopUps[id] = popup;
		}
		GameObject fuel = Popup(go, "Free Fuel Popup");
		Label(fuel, "Text", "Out of fuel? This time the tank is on us.");
		// The free fuel button calls refillFuelForFree and, like the deliver buttons, is not added
		// to closeButtons.
		Button(fuel, "OK", "FILL IT UP", mm.refillFuelForFree);
		tutorial.PopUpGivingFreeFuel = fuel;
		tutorial.AdvancedTrainDifficultyUnlockedPopUp = Popup(go, "Advanced Unlocked Popup");
		Label(tutorial.AdvancedTrainDifficultyUnlockedPopUp, "Text", "Advanced training races unlocked!");
		closers.Add(Button(tutorial.AdvancedTrainDifficultyUnlockedPopUp, "OK", "OK"));
		tutorial.ExpertTrainDifficultyUnlockedPopUp = Popup(go, "Expert Unlocked Popup");
		Label(tutorial.ExpertTrainDifficultyUnlockedPopUp, "Text", "Pro training races unlocked!");
		closers.Add(Button(tutorial.ExpertTrainDifficultyUnlockedPopUp, "OK", "OK"));
		// The array holds the OK button of every text popup except 7 and 8, followed by the
		// Advanced and Expert OK buttons.
		tutorial.closeButtons = closers.ToArray();
	}
}
