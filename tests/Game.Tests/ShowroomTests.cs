/*
 * Each test starts from a saved player made by Veteran or Returning, walks the older dealer
 * screens by tapping labels, and checks the menu that ends up current, the two currency balances
 * and the owned cars. Purchases are then checked again after Restart, to prove they were saved.
 * Owned reads car names in Values.userAvailableCars order, so its expected arrays are
 * order-sensitive. Active resolves a path below a menu's object and reports whether that object is
 * active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The older dealer screens (J25): the selector, the car picker with its showroom page, the classic dealer.</summary>
public class ShowroomTests : RaceMenuTest
{
	static string[] Owned() { return Values.userAvailableCars.Select(c => c.CarName).ToArray(); }

	static bool Active(Component menu, string path) { return SceneKit.Find(menu.gameObject, path).activeSelf; }

	[Fact]
	public void SelectorListsTheDealerByTierOrByTheMarkOnItsLogo()
	{
		Veteran();
		ToMainMenu();
		Tap("SHOWROOM");
		Tap("Dealer Selector/TIER 2");
		Assert.Same(Menus.NewCarDealer, Menus.currentMenu);
		// The strip is looked up once and read again after each listing, because every listing
		// replaces its children.
		GameObject strip = SceneKit.Find(Menus.NewCarDealer.gameObject, "Elements/Cars/Container");
		Assert.Equal(new[] { "Mustang V8", "Roadster 3.0", "Muscle 454" }, strip.GetComponentsInChildren<Text>().Select(t => t.text));
		// Back once the turntable has the car.
		Host.Advance(1);
		Tap("BACK");
		// The logo starts on mark 1; a swipe of the marks strip puts that mark on it, whose tap lists the mark's cars.
		Tap("SHOW MARK");
		// The logo starts on mark 1, so SHOW MARK lists that mark's two cars across tiers.
		Assert.Equal(new[] { "Rally Sport", "Muscle 454" }, strip.GetComponentsInChildren<Text>().Select(t => t.text));
		Host.Advance(1);
		Tap("BACK");
		ShowRoomSelector selector = Find<ShowRoomSelector>();
		// Focusing the marks strip on index 3 puts Mark3 on the logo, and that mark's tap lists
		// its own cars.
		selector.transform.Find("Marks").GetComponent<HorizontalScrollSnap>().focusOnIndex(3);
		Assert.Equal("Mark3", selector.transform.Find("PreGarageMarkLogo").GetComponent<Image>().overrideSprite.name);
		Tap("SHOW MARK");
		Assert.Same(Menus.NewCarDealer, Menus.currentMenu);
		Assert.Equal(new[] { "Sport Coupe", "Supercar V10" }, strip.GetComponentsInChildren<Text>().Select(t => t.text));
	}

	[Theory]
	[InlineData("Muscle", true)]
	[InlineData("Hatch", false)]
	public void PickerPreviewsACarAndBuysItAsAnImportDeliveredForGold(string car, bool withGold)
	{
		Veteran();
		// 300 gold is enough for either car, so both paths reach the confirm popup.
		Unibiller.CreditBalance("gold", 300);
		ToMainMenu();
		Tap("PICK A CAR");
		Tap("Car Picker/" + car);
		ShowRoom room = Find<ShowRoom>();
		Assert.Same(room, Menus.currentMenu);
		ScriptableCar shown = Values.Tier1Cars.Concat(Values.Tier2Cars).First(c => c.CarName == car);
		Assert.Equal(shown.PremiumCost.ToString(), Text(room, "Gold Price"));
		Assert.StartsWith(car + "(", Menus.spawner.showingCar.name);
		Tap("Show Room/Buy Both Panel/" + (withGold ? "BUY WITH GOLD" : "BUY WITH CASH"));
		Tap("Yes!");
		// Only the chosen currency moves: the gold buy takes PremiumCost from 300 and leaves the
		// 25000 cash, while the cash buy takes NormalCost and leaves the gold.
		Assert.Equal(withGold ? 300 - shown.PremiumCost : 300, Values.PlayerPremiumGold);
		Assert.Equal(withGold ? 25000 : 25000 - shown.NormalCost, Values.PlayerStandarGold);
		Assert.True(Active(room, "Importing Panel"));
		// The bought car becomes an import and is not owned yet.
		Assert.Equal(shown.name, ImportManager.Instance.getImportedCarByName(shown.name).completeName);
		// Back on the car's page during the import: its countdown, not the prices.
		Tap("BACK");
		Tap("Car Picker/" + car);
		Assert.True(Active(room, "Importing Panel") && !Active(room, "Buy Both Panel"));
		// The countdown is read as h:m:s, without padding.
		Assert.Matches(@"^\d+:\d+:\d+$", room.importingTimeLabel.text);
		// Gold is read again here, so the deliver-now charge can be checked as exactly ImportCost.
		int gold = Values.PlayerPremiumGold;
		// The import popup's deliver-now pays the import in gold: the car is owned, selected and saved.
		Tap("Car Import Popup/Deliver Now");
		Tap("Premium Purchase Confirm/YES");
		// The modal that confirms delivery must be dismissed before the car page shows the Drive
		// panel.
		Tap("Modal Window/ACEPTAR");
		Assert.Equal(gold - shown.ImportCost, Values.PlayerPremiumGold);
		Assert.Equal(new[] { "Rally", car }, Owned());
		Assert.Equal(car, Values.userSelectedCar.CarName);
		Assert.Empty(Values.playerData.importingCars);
		Assert.True(Active(room, "Drive Panel"));
		Restart();
		Assert.Equal(new[] { "Rally", car }, Owned());
	}

	[Fact]
	public void DuringTheTutorialATierTwoCarOpensItsPage()
	{
		// The tutorial is still on, with the car bought and the training race played, so Tutorial
		// Popup 12 opens first.
		Returning((data, tut) => { tut.isTutorial = true; tut.boughtCar = tut.playedTrain = true; });
		Tap("Tutorial Popup 12/OK");
		Tap("PICK A CAR");
		Tap("Car Picker/Muscle");
		ShowRoom room = Find<ShowRoom>();
		Assert.Same(room, Menus.currentMenu);
		Assert.Equal(Values.Tier2Cars.Single(c => c.CarName == "Muscle").PremiumCost.ToString(), Text(room, "Gold Price"));
		Assert.True(Active(room, "Buy Both Panel"));
	}

	[Fact]
	public void ClassicDealerStepsThroughATiersCarsAndBuysThroughItsConfirmation()
	{
		Veteran();
		ToMainMenu();
		Tap("CLASSIC DEALER");
		CarDealerController dealer = Find<CarDealerController>();
		Assert.Equal("Rally", dealer.SelectedCarTitle.text);
		Assert.True(dealer.DrivePanel.activeSelf && !dealer.BuyPanel.activeSelf);
		// "<" on the first car keeps Rally selected, so the list stops at its start and does not
		// wrap.
		Tap("<");
		Assert.Equal("Rally", dealer.SelectedCarTitle.text);
		Tap(">");
		Assert.Equal("Hatch", dealer.SelectedCarTitle.text);
		Assert.StartsWith("Hatch(", Menus.spawner.showingCar.name);
		Assert.True(dealer.BuyPanel.activeSelf && !dealer.DrivePanel.activeSelf);
		Tap("Classic Dealer/TIER 3");
		Assert.Equal("GT", dealer.SelectedCarTitle.text);
		// Too little gold: nothing opens.
		Tap("Classic Dealer/BUY WITH GOLD");
		// Find gives null when no confirmation popup exists, so with too little gold nothing was
		// opened.
		Assert.False(Find<ConfirmationPopup>() != null);
		ScriptableCar gt = Values.Tier3Cars[0];
		// Exactly the GT's gold price is credited, so the balance reads 0 after the buy.
		Unibiller.CreditBalance("gold", gt.PremiumCost);
		Tap("Classic Dealer/BUY WITH GOLD");
		Tap("Confirmation Popup/YES");
		Assert.Equal(0, Values.PlayerPremiumGold);
		Assert.Equal(new[] { "Rally", "GT" }, Owned());
		Assert.True(dealer.DrivePanel.activeSelf);
		Tap("Classic Dealer/DRIVE");
		Assert.Equal("GT", Values.userSelectedCar.CarName);
		Restart();
		Assert.Equal(new[] { "Rally", "GT" }, Owned());
	}
}
