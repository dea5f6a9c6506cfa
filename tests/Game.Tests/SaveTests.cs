using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : PlayerTest
{
	static string Shown(string label) { return GameObject.Find(label).GetComponent<UnityEngine.UI.Text>().text; }

	[Fact]
	public void CashAndGoldAreCreditedDebitedShownAndKeptAcrossStarts()
	{
		Veteran();
		ToMainMenu();
		int cash = Values.PlayerStandarGold;
		Run("call PersistentValues increasePlayerStandarGold 500", "call PersistentValues increasePlayerPremiumGold 30");
		Assert.Equal(cash + 500, Values.PlayerStandarGold);
		Assert.Equal((cash + 500).ToString(), Shown("Cash"));
		Assert.Equal("30", Shown("Gold"));
		Values.increasePlayerPremiumGold(-12);
		Values.increasePlayerStandarGold(-(cash + 100));
		Assert.Equal("18", Shown("Gold"));
		Assert.Equal("400", Shown("Cash"));
		// A debit past zero is refused whole.
		Values.increasePlayerPremiumGold(-19);
		Values.increasePlayerStandarGold(-401);
		Assert.Equal(18, Values.PlayerPremiumGold);
		Assert.Equal(400, Values.PlayerStandarGold);
		Assert.Equal("18", Shown("Gold"));

		Restart();
		ToMainMenu();
		Assert.Equal("400", Shown("Cash"));
		Assert.Equal("18", Shown("Gold"));
	}

	[Fact]
	public void SaveWritesPrimaryAndBackupResetWritesDefaultsRestoreBringsTheBackupBack()
	{
		Veteran();
		Values.playerData.playerXP = 70;
		Values.tutorialData.playedTrain = true;
		Run("call PersistentValues SaveGameData");
		foreach (string file in new[] { "savedCars.txt", "BackupSavedCars.txt" })
			Assert.Equal(70, Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(SaveFile(file)).playerXP);
		Assert.True(Serializer.LoadSerializableObjectFromFile<TutorialData>(SaveFile("BackupTutorial.txt")).playedTrain);

		// The primary changes alone (as a failed write would leave it); restore takes the backup and rewrites both.
		PlayerSavedData other = new PlayerSavedData { playerXP = 5 };
		Serializer.SaveSerializableObjectToFile(other, SaveFile("savedCars.txt"));
		Values.playerData.playerXP = 6;
		Run("call PersistentValues restoreDataBackUp");
		Assert.Equal(70, Values.playerData.playerXP);
		Assert.Single(Values.playerData.purchasedCars);
		Assert.Equal(70, Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(SaveFile("savedCars.txt")).playerXP);

		// Reset rewrites every file with defaults, which a pause after it keeps; the next start is a new game.
		Run("call PersistentValues resetSavedData", "pause");
		foreach (string file in new[] { "savedCars.txt", "BackupSavedCars.txt" })
			Assert.Empty(Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(SaveFile(file)).purchasedCars);
		Assert.True(Serializer.LoadSerializableObjectFromFile<TutorialData>(SaveFile("tutorial.txt")).isTutorial);
		Restart();
		Assert.Equal(0, Values.playerData.playerXP);
		Assert.IsType<CarDealerShoowRoom>(Menus.currentMenu);

		// A damaged backup can't be restored.
		File.WriteAllText(SaveFile("BackupSavedCars.txt"), "<PlayerSavedData");
		Assert.Contains("error", Run("call PersistentValues restoreDataBackUp"));
	}

	[Fact]
	public void CarColourIsSavedOnTheGameScaleFromEitherScale()
	{
		Veteran();
		Values.setCarColor("Rally", new Color(0.5f, 0.25f, 1f));
		CarColor saved = Values.playerData.purchasedCars[0].carColor;
		Assert.Equal(new[] { 128, 64, 255 }, new[] { saved.Red, saved.Green, saved.Blue });
		Values.setCarColor("Rally", ConstantValues.CAR_COLOR_LIST[3]);
		Assert.Equal(ConstantValues.CAR_COLOR_LIST[3], Values.getCarColor("Rally"));
	}

	[Fact]
	public void GameIsSavedWhenPausedAndOnQuitButNotOnResume()
	{
		Veteran();
		string save = SaveFile("savedCars.txt");
		Values.playerData.playerXP = 9;
		Run("resume");
		Assert.Equal(0, Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(save).playerXP);
		Run("pause");
		Assert.Equal(9, Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(save).playerXP);
		Values.playerData.playerXP = 10;
		Run("quit");
		Assert.Equal(10, Serializer.LoadSerializableObjectFromFile<PlayerSavedData>(save).playerXP);
	}

	[Fact]
	public void XpFromRacesAndUpgradesAccumulatesIsShownAndSaved()
	{
		Veteran();
		// A race's results leave XP to give (30% of its price), given when the main menu opens.
		Values.hasToGiveXP = true;
		Values.xpToGive = 225;
		ToMainMenu();
		Assert.Equal("225", Shown("XP"));
		Assert.False(Values.hasToGiveXP);
		// An upgrade bought with cash gives a tenth of its cost.
		Tap("UPGRADES");
		int cost = Values.userSelectedCar.Upgrade_values.getUpgrades(BaseUpgrade.TYPE.ENGINE)[0].NormalCost;
		Tap("Buy Normal");
		Tap("Yes");
		int xp = 225 + cost / 10;
		Assert.Equal(xp, Values.playerData.playerXP);
		Assert.Equal(xp.ToString(), Shown("XP"));
		// Leaving and coming back to the main menu gives no race XP again.
		Tap("BACK");
		Assert.Equal(xp, Values.playerData.playerXP);
		Restart();
		ToMainMenu();
		Assert.Equal(xp.ToString(), Shown("XP"));
	}
}
