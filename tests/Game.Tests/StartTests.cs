using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starts of the menu scene over a save made by an earlier start, as a returning player.</summary>
public abstract class PlayerTest : GameTest
{
	protected string SaveFile(string name) { return Path.Combine(SaveDir, name); }

	protected static MenuManager Menus { get { return Find<MenuManager>(); } }

	/// <summary>The player quits without a word to the game and starts it again.</summary>
	protected void Restart()
	{
		Host.Reset();
		Scenes.Register();
		Start();
	}

	/// <summary>A save past the tutorial owning cars (asset names), the first selected; the game is restarted on it at the splash.</summary>
	protected void Veteran(params string[] cars)
	{
		Start();
		foreach (string car in cars.Length == 0 ? new[] { "t1 1 Rally" } : cars)
			Values.playerData.purchasedCars.Add(new Car(car, Resources.Load<ScriptableCar>("Cars/standard/" + car).CarName, new CarColor(255, 255, 255)));
		Values.tutorialData.isTutorial = false;
		Values.SaveGameData();
		Restart();
	}

	/// <summary>Taps through the splash to the main menu.</summary>
	protected void ToMainMenu()
	{
		Host.Advance(2);
		Tap("Play");
	}

	/// <summary>A tap, then a second of frames for the menus to animate.</summary>
	protected static string Tap(string button)
	{
		string output = Run("click " + button);
		Host.Advance(1);
		Assert.DoesNotContain("error", output);
		Assert.DoesNotContain("nothing happens", output);
		return output;
	}
}

public class StartTests : PlayerTest
{
	[Fact]
	public void NewGameCreatesSaveWithBackupsAndSendsThePlayerToTheDealer()
	{
		Start();
		foreach (string file in new[] { "savedCars.txt", "missions.txt", "tutorial.txt", "BackupSavedCars.txt", "BackupMissions.txt", "BackupTutorial.txt" })
			Assert.True(File.Exists(SaveFile(file)), file);
		Assert.True(Values.firstRun);
		Assert.False(Values.haveToLogError);
		// Cars go into tiers by the t1/t2/t3 in their asset names.
		Assert.Equal(new[] { "t1 1 Rally", "t1 2 Hatch", "t1 3 Coupe" }, Values.Tier1Cars.Select(c => c.name));
		Assert.Equal(new[] { "t2 1 mustang", "t2 2 Roadster", "t2 3 Muscle" }, Values.Tier2Cars.Select(c => c.name));
		Assert.Equal(new[] { "t3 1 GT", "t3 2 Supercar", "t3 3 Hyper" }, Values.Tier3Cars.Select(c => c.name));
		// No splash for a new player: the dealer with the tutorial's cash popup.
		Assert.IsType<CarDealerShoowRoom>(Menus.currentMenu);
		Assert.Contains("Tutorial Popup 6/Text", Run("show"));
		Assert.Equal(ConstantValues.TUTORIAL_06_CASH, Values.PlayerStandarGold);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void StartLoadsTheSaveElseItsBackupElseBeginsAgain(bool damagePrimary, bool damageBackup)
	{
		Veteran("t1 1 Rally", "t1 2 Hatch");
		Values.setUserSelectedCar(1);
		Values.playerData.playerXP = 321;
		Values.SaveGameData();
		if (damagePrimary) File.WriteAllText(SaveFile("savedCars.txt"), "<PlayerSavedData");
		if (damageBackup) File.WriteAllText(SaveFile("BackupSavedCars.txt"), "");
		Restart();

		bool fresh = damageBackup;
		Assert.Equal(fresh, Values.firstRun);
		Assert.Equal(damagePrimary, Values.haveToLogError);
		Assert.Equal(fresh ? 0 : 321, Values.playerData.playerXP);
		Assert.Equal(fresh ? 0 : 2, Values.userAvailableCars.Count);
		if (fresh) return;
		Assert.Equal("Hatch", Values.userSelectedCar.CarName);
		// The splash first; its tap opens the main menu with the selected car in the garage.
		Assert.Same(Menus.SplashScreen, Menus.currentMenu);
		ToMainMenu();
		Assert.Same(Menus.MainMenu, Menus.currentMenu);
		Assert.True(Menus.Garage.activeSelf);
		Assert.NotNull(Menus.spawner.showingCar);
		Assert.Equal("Hatch", SceneKit.Get(Menus.spawner, "lastSpawnedCar"));
		// A damaged save is reported on the main menu.
		Assert.Equal(damagePrimary, Run("show").Contains("Data Corruption"));
	}

	[Fact]
	public void ASavedCarGoneFromTheGameIsDroppedAndTheSelectedCarKept()
	{
		Veteran("t1 1 Rally", "t1 2 Hatch", "t1 3 Coupe");
		Values.setUserSelectedCar(2);
		Values.playerData.purchasedCars[0].CompleteName = "t1 9 Gone";
		Values.SaveGameData();
		Restart();
		Assert.Equal(new[] { "Hatch", "Coupe" }, Values.userAvailableCars.Select(c => c.CarName));
		Assert.Equal("Coupe", Values.userSelectedCar.CarName);
	}

	[Fact]
	public void GarageSpotShowsTheSelectedCarAfterItsNameWasAskedForBeforeAnyCarStood()
	{
		Veteran();
		Run("call Car Spawner showCarByName Rally");
		ToMainMenu();
		Assert.StartsWith("Rally(", Menus.spawner.showingCar.name);
	}

	[Fact]
	public void MenusOpenAndGoBackAlongThePoolShowingTheTopBarAsTheyAsk()
	{
		Veteran();
		Assert.False(Menus.TopProfileBar.gameObject.activeSelf);
		ToMainMenu();
		MenuManager mm = Menus;
		Assert.True(mm.TopProfileBar.IsOpen);
		foreach (string button in new[] { "RACE", "MY GARAGE", "UPGRADES", "CAR DEALER" })
		{
			Tap(button);
			Menu shown = button == "RACE" ? mm.TieredRaceMenu : button == "MY GARAGE" ? mm.PlayerGarage : button == "UPGRADES" ? mm.UpgradesMenu : mm.NewCarDealer;
			Assert.Same(shown, mm.currentMenu);
			Assert.True(shown.IsOpen && shown.gameObject.activeSelf, button);
			Assert.False(mm.MainMenu.gameObject.activeSelf);
			// The dealer ignores BACK while its turntable still loads the car.
			Host.Advance(1);
			Tap("BACK");
			Assert.Same(mm.MainMenu, mm.currentMenu);
			Assert.True(mm.MainMenu.IsOpen && !shown.gameObject.activeSelf, button);
		}
		// Two steps deep and back one at a time.
		Tap("CUSTOMIZE");
		Tap("PAINT");
		Assert.IsType<CustomizePaintMenu>(mm.currentMenu);
		Tap("BACK");
		Assert.IsType<CustomizeMenuController>(mm.currentMenu);
		Tap("BACK");
		Assert.Same(mm.MainMenu, mm.currentMenu);
		// Back from the main menu reaches the splash, which hides the top bar; leaving it shows the bar again.
		Tap("BACK");
		Assert.Same(mm.SplashScreen, mm.currentMenu);
		Assert.False(mm.TopProfileBar.gameObject.activeSelf);
		Tap("Play");
		Assert.True(mm.TopProfileBar.gameObject.activeSelf && mm.TopProfileBar.IsOpen);
		// The crew ladder opens with the top bar closed; its own back returns to the tiers.
		mm.GoToCrewRaceMenu(2);
		Host.Advance(1);
		Assert.Same(mm.CrewRaceMenuTier2, mm.currentMenu);
		Assert.False(mm.TopProfileBar.IsOpen);
		Tap("Crew Race Tier 2/Go Back Button");
		Assert.Same(mm.TieredRaceMenu, mm.currentMenu);
		Assert.Contains("DefaultClick", Fabric.EventManager.Instance.postedEvents);
	}

	[Fact]
	public void TutorialKeepsThePlayerAtTheDealerUntilTheFirstCar()
	{
		Start();
		Tap("OK");
		Tap("BACK");
		Assert.IsType<CarDealerShoowRoom>(Menus.currentMenu);
		Assert.Contains("Tutorial Popup 20/", Run("show"));
	}

	[Fact]
	public void MuteIsKeptForTheNextStartOfTheMenus()
	{
		Veteran();
		ToMainMenu();
		Tap("OPTIONS");
		Assert.True(Menus.OptionsMenu.activeSelf);
		Tap("Mute Music");
		Assert.True(GameObject.Find("BGM").GetComponent<AudioSource>().mute);
		Assert.False(GameObject.Find("Sounds").GetComponent<AudioSource>().mute);
		Tap("CLOSE");
		Assert.False(Menus.OptionsMenu.activeSelf);
		// Back from a race: the menu scene is built again and its music starts muted.
		Application.LoadLevel("mainInterfaceScene");
		Host.RunFrames(5);
		Assert.True(Values.isBGMMuted);
		Assert.True(GameObject.Find("BGM").GetComponent<AudioSource>().mute);
		Assert.False(GameObject.Find("Sounds").GetComponent<AudioSource>().mute);
		// Its options show the choice, and one tap takes it back.
		Menus.showOptions();
		Assert.Contains("Mute Music [toggle on]", Run("show Options"));
		Tap("Mute Music");
		Assert.False(GameObject.Find("BGM").GetComponent<AudioSource>().mute);
	}

	[Fact]
	public void LabelsTakeTheLanguageFileTextsWithVariablesFilledIn()
	{
		Veteran();
		Assert.Contains("Splash Screen/Play [button] \"Tap the screen to continue\"", Run("show"));
		ToMainMenu();
		Tap("RACE");
		Tap("Tier 1/LADDER");
		string shown = Run("show Tier 1");
		Assert.Contains("Title: \"Ladder 1/", shown);
		Assert.DoesNotContain("{", shown);
		// A popup fills in the car's name.
		Menus.importedCarPopup.showPopup(new ImportManager.ImportedCar { carName = "Rally" });
		Assert.Equal("Your Rally has arrived! Go to the garage?", Menus.importedCarPopup.textContent.GetComponent<UnityEngine.UI.Text>().text);
	}
}
