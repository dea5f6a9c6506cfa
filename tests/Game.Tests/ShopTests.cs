using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J3 fuel, J4 the car dealer, J5 importing a car, J6 the garage.</summary>
public static class ShopTests
{
	public abstract class Shop : PlayerTest
	{
		protected static PlayerSavedData Data { get { return Values.playerData; } }

		protected static CarDealerShoowRoom DealerMenu { get { return (CarDealerShoowRoom)Menus.NewCarDealer; } }

		/// <summary>The dealer from the main menu, its turntable done with the first car of tier 1.</summary>
		protected void ToDealer()
		{
			ToMainMenu();
			Tap("CAR DEALER");
			Host.Advance(2);
		}

		/// <summary>A car of the dealer's strip chosen and loaded on the turntable.</summary>
		protected static void Choose(string car)
		{
			Tap("Car Dealer/" + car);
			Host.Advance(2);
		}

		protected static string[] Owned() { return Data.purchasedCars.Select(c => c.CompleteName).ToArray(); }
	}

	public class Fuel : Shop
	{
		[Fact]
		public void SpendingStartsTheRefillPeriodAndGoldBuysARefillThroughTheConfirmPopup()
		{
			Veteran();
			ToMainMenu();
			Assert.Equal(10, Values.fuelTankLimit);
			Assert.Equal(10, Data.fuelAvailable);
			Run("call MainInterfaceCanvas spendFuelPoint");
			Assert.Equal(9, Data.fuelAvailable);
			Assert.Contains("Standard Tank/Fuel/Amount: \"9\"", Run("show Top Panel"));
			// Spending from a full tank starts the refill period.
			Assert.InRange((DateTime.Now - Data.fuelSpentTime).TotalSeconds, 0, 5);
			Assert.Equal(Data.fuelSpentTime.AddMinutes(7), Data.nextRefill);

			// No gold: the confirm opens the gold shop and the tank stays as it was.
			Tap("REFILL 20");
			Assert.Contains("Premium Purchase Confirm/Price: \"20\"", Run("show"));
			Tap("Premium Purchase Confirm/Yes");
			Assert.True(Menus.hardCurrencyShop.activeSelf);
			Assert.Equal(9, Data.fuelAvailable);
			Tap("Gold Store/Close");

			Values.increasePlayerPremiumGold(50);
			Tap("REFILL 20");
			Tap("Premium Purchase Confirm/Yes");
			Assert.Equal(10, Data.fuelAvailable);
			Assert.Equal(30, Values.PlayerPremiumGold);
			Assert.Contains("Amount: \"10\"", Run("show Top Panel"));
		}

		[Fact]
		public void EmptyTankShowsTheFuelPopupElseGoRaceSpendsAUnitAndStartsTheRace()
		{
			Veteran();
			ToMainMenu();
			Tap("RACE");
			Tap("Tier 1/TRAIN");
			Data.fuelAvailable = 0;
			Data.fuelSpentTime = DateTime.Now.AddMinutes(-2);
			Data.nextRefill = Data.fuelSpentTime.AddMinutes(7);
			Tap("Tier 1/GO RACE");
			Assert.Same(Menus.fuelPopup, Menus.currentMenu);
			string popup = Run("show Fuel Popup");
			Assert.Contains("Fuel: \"0/10\"", popup);
			Assert.Contains("Next Fuel: \"04:", popup);
			// Its refill is the same gold purchase.
			Values.increasePlayerPremiumGold(20);
			Tap("Fuel Popup/Refill");
			Tap("Premium Purchase Confirm/Yes");
			Assert.Equal(10, Data.fuelAvailable);
			Assert.Equal(0, Values.PlayerPremiumGold);
			Tap("Fuel Popup/Close");
			Assert.Same(Menus.TieredRaceMenu, Menus.currentMenu);

			// With fuel, the start spends one unit and its callback loads the race.
			Tap("Tier 1/GO RACE");
			Host.Advance(1);
			Assert.Equal(9, Data.fuelAvailable);
			Assert.NotEqual("mainInterfaceScene", Application.loadedLevelName);
		}

		/// <summary>
		/// A start after minutes away: each 7 minutes bring a unit, less the units spent in the last
		/// session, capped at the tank; the minutes left over (with those banked before) are banked.
		/// minutes -1: a save that never had a session, which fills the tank.
		/// </summary>
		[Theory]
		[InlineData(30, 3, 1, 0, 6, 2)]
		[InlineData(200, 3, 0, 0, 10, 0)]
		[InlineData(5, 3, 0, 0, 3, 5)]
		[InlineData(5, 3, 0, 3, 4, 1)]
		[InlineData(7, 2, 5, 0, 2, 0)]
		[InlineData(-1, 3, 0, 0, 10, 0)]
		public void OfflineMinutesRefillTheTank(int minutes, int fuel, int spent, double banked, int expected, double bankedAfter)
		{
			Veteran();
			Data.lastSession = minutes < 0 ? default(DateTime) : DateTime.Now.AddMinutes(-minutes);
			Data.fuelAvailable = fuel;
			Data.fuelSpentInSession = spent;
			Data.accumTime = banked;
			Data.fuelSpentTime = DateTime.Now;
			Values.SaveGameData();
			Restart();
			Assert.Equal(expected, Data.fuelAvailable);
			Assert.Equal(bankedAfter, Data.accumTime, 1);
			Assert.Equal(0, Data.fuelSpentInSession);
			Assert.InRange((DateTime.Now - Data.lastSession).TotalSeconds, 0, 5);
			Assert.Equal(expected.ToString(), ((FuelContainer)SceneKit.Get(Menus, "_standarFuelTank")).fuelLabel.text);
		}

		[Theory]
		[InlineData(4, 15, 6)]
		[InlineData(9, 30, 10)]
		[InlineData(5, 6, 5)]
		public void ImportTimerRestoresAUnitPerSevenMinutesSinceTheSpend(int fuel, int minutesAgo, int expected)
		{
			Veteran();
			ToMainMenu();
			Data.fuelAvailable = fuel;
			DateTime spent = DateTime.Now.AddMinutes(-minutesAgo);
			Data.fuelSpentTime = spent;
			Host.Advance(1.2f);
			Assert.Equal(expected, Data.fuelAvailable);
			// A refill starts the next period with the minutes left over; no refill leaves it running.
			Assert.Equal(expected == fuel, Data.fuelSpentTime == spent);
			Assert.Contains("Amount: \"" + expected + "\"", Run("show Top Panel"));
		}
	}

	public class CarDealer : Shop
	{
		[Fact]
		public void DealerShowsTheTierWithPricesAndSellsForGoldInTheChosenColour()
		{
			Veteran();
			ToDealer();
			string strip = Run("show Car Dealer/Elements");
			foreach (string car in new[] { "Rally Sport", "City Hatch", "Sport Coupe" })
				Assert.Contains("[button] \"" + car + "\"", strip);
			// The first car is owned: it can only be driven.
			Assert.Contains("Drive Car Panel/Drive [button]", Run("show Car Dealer"));

			Choose("City Hatch");
			string shown = Run("show Car Dealer");
			Assert.Contains("Cash Price: \"18000\"", shown);
			Assert.Contains("Gold Price: \"60\"", shown);
			Assert.Contains("Rating: \"108\"", shown);
			Assert.Contains("Power/Value: \"386\"", shown);
			Assert.Contains("BuyBoth Car Panel/Premium Price [button] \"60\"", shown);
			Tap("155,0,0");
			Assert.Equal(new Color(155, 0, 0), ((ShowRoomPreview)SceneKit.Get(DealerMenu, "_showRoom")).carColor);

			// Short of gold: the gold shop.
			Tap("60");
			Assert.True(DealerMenu.purchaseHardPopup.activeSelf);
			Assert.False(DealerMenu.premiumPurchasePopup.gameObject.activeSelf);
			Tap("Gold Store/Close");

			Values.increasePlayerPremiumGold(70);
			Tap("60");
			Assert.Contains("Premium Purchase Confirm/Price: \"60\"", Run("show"));
			Tap("Premium Purchase Confirm/Yes");
			Assert.Equal(10, Values.PlayerPremiumGold);
			Assert.Equal(ConstantValues.TUTORIAL_06_CASH, Values.PlayerStandarGold);
			Assert.Equal(new[] { "t1 1 Rally", "t1 2 Hatch" }, Owned());
			Car hatch = Data.purchasedCars[1];
			Assert.Equal(new[] { 155, 0, 0 }, new[] { hatch.carColor.Red, hatch.carColor.Green, hatch.carColor.Blue });
			Assert.Empty(Data.importingCars);
			// Delivered at once: selected, on the garage spot, back at the main menu.
			Assert.Equal("Hatch", Values.userSelectedCar.CarName);
			Assert.Equal("Hatch", SceneKit.Get(Menus.spawner, "lastSpawnedCar"));
			Assert.Same(Menus.MainMenu, Menus.currentMenu);
			Restart();
			Assert.Equal("Hatch", Values.userSelectedCar.CarName);
		}

		[Fact]
		public void TabsAndMarksListTheirCarsAndTooLittleCashOpensTheCashShop()
		{
			Veteran();
			ToDealer();
			Tap("Car Dealer/TIER 2");
			Host.Advance(1);
			Assert.Equal(new[] { "Mustang V8", "Roadster 3.0", "Muscle 454" }, StripNames());
			DealerMenu.listByMark(1);
			Host.Advance(1);
			Assert.Equal(new[] { "Rally Sport", "Muscle 454" }, StripNames());
			Choose("Muscle 454");
			Tap("100000");
			Assert.True(DealerMenu.purchaseSoftPopup.activeSelf);
			Assert.False(DealerMenu.standarPurchasePopup.gameObject.activeSelf);
			Assert.Equal(ConstantValues.TUTORIAL_06_CASH, Values.PlayerStandarGold);
			// DRIVE on an owned car selects it.
			Tap("Cash Store/Close");
			Choose("Rally Sport");
			Tap("DRIVE");
			Assert.Same(Menus.MainMenu, Menus.currentMenu);
			Assert.Equal("Rally", Values.userSelectedCar.CarName);
		}

		static string[] StripNames()
		{
			return Find<CarDealerShoowRoom>().GetComponentsInChildren<ShowRoomButton>()
				.Select(b => ((Text)SceneKit.Get(b, "_carName")).text).ToArray();
		}

		[Fact]
		public void TutorialFirstCarIsBoughtWithItsCashAndDeliveredFree()
		{
			Start();
			Tap("OK");
			Tap("12000");
			Tap("Standard Purchase Confirm/Yes");
			Assert.Equal(ConstantValues.TUTORIAL_06_CASH - 12000, Values.PlayerStandarGold);
			Assert.Empty(Data.importingCars);
			Tap("GET IT NOW");
			Assert.True(Values.tutorialData.boughtCar);
			Assert.False(Values.tutorialData.isTutorialEnemyRace);
			Assert.Equal(new[] { "t1 1 Rally" }, Owned());
			Assert.Equal(0, Values.PlayerPremiumGold);
			Assert.Same(Menus.MainMenu, Menus.currentMenu);
			// Shown on the garage spot, which takes its garage image.
			Assert.True(File.Exists(SaveFile("Rally Sport.png")));
		}
	}

	public class CarImport : Shop
	{
		[Fact]
		public void CashImportIsTimedThenArrivesOwnedOnceAndListedInTheGarage()
		{
			Veteran("t1 2 Hatch");
			// A short delivery in the car's data, so that the clock passes it.
			Resources.Load<ScriptableCar>("Cars/standard/t1 1 Rally").SecondsToImport = 2;
			ToDealer();
			Tap("12000");
			Tap("Standard Purchase Confirm/Yes");
			Assert.Equal(ConstantValues.TUTORIAL_06_CASH - 12000, Values.PlayerStandarGold);
			ImportManager.ImportedCar import = Assert.Single(Data.importingCars);
			Assert.Equal("t1 1 Rally", import.completeName);
			Assert.Equal(TimeSpan.FromSeconds(2), import.deliveryTime);
			string popup = Run("show Car Import Popup");
			Assert.Contains("Timer: \"0:0:", popup);
			Assert.Contains("Deliver Now [button] \"3\"", popup);
			Tap("WAIT");
			Assert.Contains("Importing Car Panel/Timer: \"0:0:", Run("show Car Dealer"));

			// Its time passes with the player on the dealer: the timer turns into DRIVE.
			Host.Advance(3, true);
			Assert.Contains("Drive Car Panel/Drive [button]", Run("show Car Dealer"));
			Assert.Single(Data.importingCars);

			// The game quits before the main menu opens; the next start hands the car over once.
			Run("quit");
			Restart();
			ToMainMenu();
			Assert.Empty(Data.importingCars);
			Assert.Contains("Car Arrived Popup/Text: \"Your Rally Sport has arrived!", Run("show"));
			Assert.Equal(new[] { "t1 2 Hatch", "t1 1 Rally" }, Owned());
			Assert.Equal("Rally", Values.userSelectedCar.CarName);

			// GO TO GARAGE adds nothing more; the garage lists the car as the selected one.
			Tap("GO TO GARAGE");
			Assert.Equal(new[] { "t1 2 Hatch", "t1 1 Rally" }, Owned());
			Assert.Same(Menus.PlayerGarage, Menus.currentMenu);
			MyCarButton rally = Menus.PlayerGarage.GetComponentsInChildren<MyCarButton>().Single(b => b.carName == "Rally");
			Assert.True(rally.GetComponent<Button>().interactable && rally.topSelectedBar.activeSelf);
		}

		[Fact]
		public void ImportSurvivesARestartAndDeliverNowPaysGoldToSkipTheWait()
		{
			Veteran("t1 2 Hatch");
			ToDealer();
			Tap("12000");
			Tap("Standard Purchase Confirm/Yes");
			Tap("WAIT");
			Restart();
			Assert.Equal("t1 1 Rally", Assert.Single(Data.importingCars).completeName);
			ToDealer();
			Assert.Contains("Importing Car Panel/Timer: \"0:0:", Run("show Car Dealer"));
			Tap("TIME LEFT");
			Assert.Contains("Car Import Popup/Timer: \"0:0:", Run("show Car Import Popup"));
			Tap("WAIT");

			// No gold: the gold shop.
			Tap("DELIVER NOW");
			Tap("Car Import Popup/Deliver Now");
			Assert.True(Menus.hardCurrencyShop.activeSelf);
			Assert.Single(Data.importingCars);
			Tap("Gold Store/Close");

			Values.increasePlayerPremiumGold(5);
			Tap("DELIVER NOW");
			Tap("Car Import Popup/Deliver Now");
			Assert.Contains("Premium Purchase Confirm/Price: \"3\"", Run("show"));
			Tap("Premium Purchase Confirm/Yes");
			Assert.Equal(2, Values.PlayerPremiumGold);
			Assert.Empty(Data.importingCars);
			Assert.Equal(new[] { "t1 2 Hatch", "t1 1 Rally" }, Owned());
			Assert.Equal("Rally", SceneKit.Get(Menus.spawner, "lastSpawnedCar"));
			Assert.Same(Menus.MainMenu, Menus.currentMenu);
			// Nothing arrives later.
			Host.Advance(1.5f);
			Assert.Empty(Values.importedCars);
		}
	}

	public class Garage : Shop
	{
		[Fact]
		public void GarageListsEveryCarAndChoosingAnOwnedOneSelectsShowsAndSavesIt()
		{
			Veteran("t1 1 Rally", "t1 2 Hatch");
			ToMainMenu();
			Tap("MY GARAGE");
			MyCarButton[] buttons = Menus.PlayerGarage.GetComponentsInChildren<MyCarButton>();
			Assert.Equal(9, buttons.Length);
			Assert.Equal(new[] { "Rally", "Hatch" }, buttons.Where(b => b.GetComponent<Button>().interactable).Select(b => b.carName));
			MyCarButton coupe = buttons.Single(b => b.carName == "Coupe");
			Assert.Equal("n/a", coupe.CarScoreField.text);
			Assert.Same(coupe.carNotBoughtImage, coupe.carImage.overrideSprite);
			Assert.True(buttons[0].topSelectedBar.activeSelf);
			Assert.False(buttons[1].topSelectedBar.activeSelf);
			// Hatch was never on the garage spot, so it has no picture yet: its mark stands in.
			Assert.Same(buttons[1].marks[1], buttons[1].carImage.overrideSprite);
			Assert.NotSame(buttons[0].marks[0], buttons[0].carImage.overrideSprite);

			Tap("City Hatch");
			Assert.Same(Menus.MainMenu, Menus.currentMenu);
			Assert.Equal(1, Values.userSelectedCarIndex);
			Assert.Equal("Hatch", SceneKit.Get(Menus.spawner, "lastSpawnedCar"));
			Assert.True(File.Exists(SaveFile("City Hatch.png")));
			Restart();
			Assert.Equal("Hatch", Values.userSelectedCar.CarName);
		}

		[Fact]
		public void ACarBoughtAfterTheGarageWasOpenedCanBeChosenThere()
		{
			Veteran();
			ToMainMenu();
			Tap("MY GARAGE");
			Tap("BACK");
			Values.increasePlayerPremiumGold(60);
			Tap("CAR DEALER");
			Host.Advance(2);
			Choose("City Hatch");
			Tap("60");
			Tap("Premium Purchase Confirm/Yes");
			Tap("MY GARAGE");
			Tap("Rally Sport");
			Tap("MY GARAGE");
			Tap("City Hatch");
			Assert.Equal("Hatch", Values.userSelectedCar.CarName);
		}

		[Fact]
		public void OrderTogglesSortByTierOrNameEitherWay()
		{
			Veteran();
			ToMainMenu();
			Tap("MY GARAGE");
			Tap("Order/Names");
			Assert.Equal(new[] { "City Hatch", "GT Sport", "Hyper V12", "Muscle 454", "Mustang V8", "Rally Sport", "Roadster 3.0", "Sport Coupe", "Supercar V10" }, Listed());
			Tap("Order/Up");
			Assert.Equal("Supercar V10", Listed()[0]);
			Tap("Order/Tiers");
			Assert.Equal(new[] { "3", "3", "3", "2", "2", "2", "1", "1", "1" }, Listed(b => b.CarTierField.text));
			Tap("Order/Up");
			Assert.Equal(new[] { "1", "1", "1", "2", "2", "2", "3", "3", "3" }, Listed(b => b.CarTierField.text));
		}

		/// <summary>The garage's buttons in their layout (sibling) order.</summary>
		static string[] Listed(Func<MyCarButton, string> field = null)
		{
			Transform list = Menus.PlayerGarage.transform.Find("Cars List");
			return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<MyCarButton>())
				.Select(field ?? (b => b.CarNameField.text)).ToArray();
		}
	}
}
