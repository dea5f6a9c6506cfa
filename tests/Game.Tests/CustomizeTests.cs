using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J7 upgrades, J8 imported parts, J9 paint, J10 decals, from the main menu scene.</summary>
public class CustomizeTests : PlayerTest
{
	const BaseUpgrade.TYPE ENGINE = BaseUpgrade.TYPE.ENGINE, INTAKE = BaseUpgrade.TYPE.INTAKE;

	/// <summary>A new player buys the tutorial's first car (Rally, tier 1) and is on the main menu.</summary>
	void BuyFirstCar()
	{
		Start();
		Host.Advance(2);
		Run("click OK", "call Car Dealer buyCarWithNormal", "click Yes", "click Deliver");
		Host.Advance(1);
		Run("click Tutorial Popup 9/OK");
	}

	/// <summary>Taps a button that opens a menu and lets the menu come in.</summary>
	static void Open(string button)
	{
		Run("click " + button);
		Host.Advance(1);
	}

	static T At<T>(string path) where T : Component { return Commands.Matches(path, null, true)[0].GetComponent<T>(); }

	static bool Shown(string path) { return Commands.Matches(path).Count > 0; }

	static ScriptableCar Car { get { return Values.userSelectedCar; } }

	static Car Record { get { return Values.playerData.purchasedCars[Values.userSelectedCarIndex]; } }

	Car Saved() { return Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(Path.Combine(SaveDir, "savedCars.txt")).purchasedCars[0]; }

	static void SetCash(int cash) { Values.increasePlayerStandarGold(cash - Values.PlayerStandarGold); }

	/// <summary>Gives the car stages 0..stage of a part, bought and fitted, as earlier purchases would.</summary>
	static void Owns(BaseUpgrade.TYPE part, int stage)
	{
		Car.setPurchasedUpgradeStage(part, stage);
		Car.setFittedUpgrade(part, stage);
		if (part == INTAKE) { Record.purchasedIntake = stage; Record.fittedIntake = stage; }
		if (part == ENGINE) { Record.purchasedEngine = stage; Record.fittedEngine = stage; }
	}

	[Fact]
	public void UpgradeBoughtInTheMenuIsPaidFittedAndSaved()
	{
		BuyFirstCar();
		int cash = Values.PlayerStandarGold, rating = Car.FittedRating;
		Open("UPGRADES");
		Run("click ENGINE");
		string shown = Run("show Upgrades Menu");
		Assert.Contains("UpgradeTitle: \"Engine - Stock\"", shown);
		Assert.Contains("Stage: \"Stage 1\"", shown);
		Assert.Contains("Buy Normal [button] \"1570\"", shown);
		float power = At<Slider>("Upgrades Menu/Power/Bar").value;
		Assert.True(At<Slider>("Upgrades Menu/Power/Preview").value > power, "the engine's stage 1 is previewed above today's power");

		Run("click 1570", "click YES");
		Assert.Equal(cash - 1570, Values.PlayerStandarGold);
		Assert.Equal(157, Values.playerData.playerXP);
		Assert.Equal(0, Car.getPurchasedUpgradeStage(ENGINE));
		Assert.Equal(0, Car.getFittedUpgradeStage(ENGINE));
		Assert.Equal(rating + 5, Car.FittedRating);
		Assert.True(At<Slider>("Upgrades Menu/Power/Bar").value > power);
		Assert.Equal(0, Saved().purchasedEngine);
		Assert.Equal(0, Saved().fittedEngine);
		shown = Run("show Upgrades Menu");
		Assert.Contains("UpgradeTitle: \"Engine - Stage 1 fitted\"", shown);
		Assert.Contains("Buy Normal [button] \"2381\"", shown);
		Assert.False(Shown("Rate Popup"));

		// The second upgrade bought asks for a rating.
		Run("click 2381", "click YES");
		Assert.True(Shown("Rate Popup"));
		Assert.Equal(1, Saved().fittedEngine);
	}

	[Fact]
	public void EachPartPreviewsItsOwnStatAndPowerFitsTheSliderInEveryTier()
	{
		BuyFirstCar();
		Open("UPGRADES");
		foreach (var part in new[] { ("ENGINE", "Power", 1), ("TURBO", "Power", 1), ("INTAKE", "Power", 1), ("TIRES", "Grip", 1),
			("BODY", "Weight", -1), ("TRANSMISSION", "Gearbox", -1) })
		{
			Run("click " + part.Item1);
			float bar = At<Slider>("Upgrades Menu/" + part.Item2 + "/Bar").value, preview = At<Slider>("Upgrades Menu/" + part.Item2 + "/Preview").value;
			Assert.True(Math.Sign(preview - bar) == part.Item3, part.Item1 + ": " + bar + " -> " + preview);
		}

		// Every car's power sits inside its tier's slider range, so its best engine shows above it.
		statsPanelController panel = Find<UpgradesMenuController>().statsPanel;
		foreach (ScriptableCar car in Resources.LoadAll<ScriptableCar>("Cars/standard"))
		{
			panel.fillCarValues(car);
			panel.calculatePower(car, car.Upgrade_values.getUpgradeStages(ENGINE), ENGINE);
			Assert.InRange(panel.powerSlider.value, 0.05f, 0.95f);
			Assert.InRange(panel.powerBackSlider.value - panel.powerSlider.value, 0.005f, 0.2f);
		}
	}

	[Fact]
	public void ShortOfCashOpensTheStoreAndGoldBuysAnImportedStageAtOnce()
	{
		BuyFirstCar();
		SetCash(1000);
		Open("UPGRADES");
		Run("click ENGINE", "click 1570");
		Assert.True(Shown("Cash Store"));
		Assert.False(Shown("Standard Purchase Confirm"));
		Assert.Equal(-1, Car.getPurchasedUpgradeStage(ENGINE));

		// Stage 5 of the engine is an imported part priced in cash and gold; gold skips the import.
		Owns(ENGINE, 3);
		Values.increasePlayerPremiumGold(5);
		Run("click INTAKE", "click ENGINE");
		Assert.True(Shown("Upgrades Menu/Import Sticker"));
		Run("click Buy Upgrade Panel/Buy Premium", "click YES");
		Assert.Equal(0, Values.PlayerPremiumGold);
		Assert.Equal(1000, Values.PlayerStandarGold);
		Assert.Empty(Values.playerData.importingParts);
		Assert.Equal(4, Car.getFittedUpgradeStage(ENGINE));
		Assert.Equal(4, Saved().purchasedEngine);
	}

	[Fact]
	public void AffordableUpgradesAreCountedAndOffered()
	{
		BuyFirstCar();
		SetCash(1000);
		AvailableUpgrades available = AvailableUpgrades.Instance;
		available.calculateUpgrades();
		// Next stages within 1000: intake 375 and transmission 800.
		Assert.Equal(2, available.purchasableAmount);
		Assert.Equal(BaseUpgrade.TYPE.TRANSMISION, available.mostExpensive);

		// A part at its top stage is not counted.
		Owns(BaseUpgrade.TYPE.TRANSMISION, 4);
		SetCash(100000);
		available.calculateUpgrades();
		Assert.Equal(6, available.purchasableAmount);
		Assert.Equal(BaseUpgrade.TYPE.TURBO, available.mostExpensive);
	}

	/// <summary>
	/// With intake stages 1-3 owned, buys stage 4, an import, with cash and waits for it; a
	/// delivery in seconds shortens the part's data so that the clock passes it.
	/// </summary>
	void OrderIntakeStage4(int deliverySeconds = 0)
	{
		BuyFirstCar();
		Owns(INTAKE, 2);
		if (deliverySeconds > 0)
		{
			BaseUpgrade stage4 = Car.Upgrade_values.getUpgrades(INTAKE)[3];
			stage4.MinutesToImport = 0;
			stage4.SecondsToImport = deliverySeconds;
		}
		Open("UPGRADES");
		Run("click INTAKE");
		Assert.True(Shown("Upgrades Menu/Import Sticker"));
		int cash = Values.PlayerStandarGold;
		Run("click 2742", "click YES");
		Assert.Equal(cash - 2742, Values.PlayerStandarGold);
		Assert.Equal(2, Car.getPurchasedUpgradeStage(INTAKE));
		Run("click Part Import Popup/WAIT");
		Assert.Contains("Waiting Panel/Text: \"Part on its way\"", Run("show Upgrades Menu"));
		ImportManager.ImportedPart part = Assert.Single(Values.playerData.importingParts);
		Assert.Equal(3, part.upgradeLevel);
	}

	[Theory]
	[InlineData("Upgrades")]
	[InlineData("Main Menu")]
	[InlineData("closed")]
	public void ImportedPartArrivesAndIsFittedOnceWhereverThePlayerIs(string where)
	{
		OrderIntakeStage4(1);
		if (where != "Upgrades") Open("BACK");
		if (where == "closed")
		{
			// The game quits; the part arrives before the next start, and the main menu attaches it.
			Run("quit");
			Thread.Sleep(1100);
			Restart();
			Host.Advance(1.5f);
			Open("Play");
		}
		else Host.Advance(2.5f, true);

		Assert.Empty(Values.playerData.importingParts);
		if (where != "Upgrades")
		{
			Assert.Contains("for your Rally Sport has arrived", Run("show Part Arrived Popup"));
			Open("FIT IT NOW");
		}
		Assert.Empty(Values.importedParts);
		Assert.Contains("UpgradeTitle: \"Intake - Stage 4 fitted\"", Run("show Upgrades Menu"));
		int rating = Car.FittedRating;

		// The fitted stage and the rating survive a restart.
		Run("quit");
		Restart();
		Assert.Equal(3, Car.getFittedUpgradeStage(INTAKE));
		Assert.Equal(3, Saved().fittedIntake);
		Assert.Equal(rating, Car.FittedRating);
	}

	[Fact]
	public void DeliverNowPaysGoldOrOpensTheGoldStore()
	{
		OrderIntakeStage4();
		Run("click DELIVER NOW");
		string popup = Run("show Part Import Popup");
		Assert.Matches("Timer: \"0:(2:0|1:59)\"", popup);
		Assert.Contains("Deliver Now [button] \"1\"", popup);
		Run("click Part Import Popup/Deliver Now");
		Assert.True(Shown("Gold Store"));
		Assert.Single(Values.playerData.importingParts);

		Values.increasePlayerPremiumGold(3);
		Run("click DELIVER NOW", "click Part Import Popup/Deliver Now", "click YES");
		Assert.Equal(2, Values.PlayerPremiumGold);
		Assert.Empty(Values.playerData.importingParts);
		Assert.False(Shown("Part Import Popup"));
		Assert.Equal(3, Car.getFittedUpgradeStage(INTAKE));
	}

	[Fact]
	public void PaintIsBoughtOnceSavedAndAdvancesTheMission()
	{
		BuyFirstCar();
		DailyMission mission = Values.missionsManager.currentMission = new ChangeColorMission(100);
		int cash = Values.PlayerStandarGold;
		Open("CUSTOMIZE");
		Open("PAINT");
		Run("click 0,74,230");
		Assert.True(Shown("Paint Menu/Cost Panel"));
		Run("click BUY COLOR", "click YES");
		Assert.Equal(cash - 100, Values.PlayerStandarGold);
		Assert.False(Shown("Paint Menu/Cost Panel"));
		Open("BACK");
		Assert.Equal(230, Saved().carColor.Blue);
		Assert.True(mission.completed);
		Assert.Equal(cash, Values.PlayerStandarGold);

		// An owned colour is free; an unbought one is only previewed and the saved colour stays.
		Open("PAINT");
		Run("click 75,0,0");
		Assert.True(Shown("Paint Menu/Cost Panel"));
		Run("click 0,74,230");
		Assert.False(Shown("Paint Menu/Cost Panel"));
		Run("click 75,0,0");
		Open("BACK");
		Assert.Equal(230, Record.carColor.Blue);
		Assert.Equal(0, Record.carColor.Red);

		Open("PAINT");
		SetCash(50);
		Run("click 75,0,0", "click BUY COLOR");
		Assert.True(Shown("Cash Store"));
		Assert.Equal(50, Values.PlayerStandarGold);
	}

	[Fact]
	public void PaintOpensOnTheColourOfTheCarSelectedSinceTheLastVisit()
	{
		Veteran("t1 1 Rally", "t1 2 Hatch");
		Host.Advance(2);
		Open("Play");
		Open("CUSTOMIZE");
		Open("PAINT");
		Run("click 0,74,230", "click BUY COLOR", "click YES");
		Open("BACK");
		Open("BACK");
		Open("MY GARAGE");
		Open("City Hatch");
		Open("CUSTOMIZE");
		Open("PAINT");
		// The Hatch's own white, which it owns, not the Rally's blue.
		Assert.Equal(255, Find<CustomizePaintMenu>().defaultCarColor.b);
		Assert.False(Shown("Paint Menu/Cost Panel"));
	}

	[Fact]
	public void DecalsAreBoughtWithCashOrGoldFittedAndRemoved()
	{
		BuyFirstCar();
		DailyMission mission = Values.missionsManager.currentMission = new BuyDecal(100);
		int cash = Values.PlayerStandarGold;
		Open("CUSTOMIZE");
		Open("DECALS");
		foreach (string decal in new[] { "flames", "stripes01_white", "skull" })
			Assert.True(Shown("Decals Menu/Container/" + decal), decal);

		Run("click flames");
		string shown = Run("show Decals Menu");
		Assert.Contains("Buy With Cash [button] \"1000\"", shown);
		Assert.Contains("Bonus: \"50\"", shown);
		Run("click 1000", "click YES");
		Assert.Equal(cash - 1000 + 100, Values.PlayerStandarGold);
		Assert.True(mission.completed);
		Assert.True(Shown("Decals Menu/Owned Panel"));
		Assert.Equal("flames", Saved().fittedDecal);
		Assert.Contains("flames", Saved().purchasedDecals);

		// Skull costs gold: short of it the gold store opens.
		Run("click skull", "click 5");
		Assert.True(Shown("Gold Store"));
		Values.increasePlayerPremiumGold(5);
		Run("click 5", "click YES");
		Assert.Equal(0, Values.PlayerPremiumGold);
		Assert.Equal("skull", Record.fittedDecal);

		// An owned decal is fitted again for free; NO DECAL removes it.
		Run("click flames");
		Assert.Equal("flames", Record.fittedDecal);
		Assert.Equal(cash - 900, Values.PlayerStandarGold);
		Run("click NO DECAL");
		Open("BACK");
		Assert.Equal("None", Saved().fittedDecal);
		Assert.True(Values.isDecalPurchased("Rally", "skull"));
	}
}
