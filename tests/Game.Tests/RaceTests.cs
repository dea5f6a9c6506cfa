/*
 * Scripted game sessions are driven through a text-command host, and the tests assert how races
 * are set up, driven, paid and recorded. RaceTest gives the paths into a race. OwnCar and GoRace
 * go through the menus. RaceScene loads the gameplay scene alone with a resolved matchup. Drive
 * then steps frames and taps Shift against the car's ideal ratios, collecting each verdict in
 * Verdicts. Results forces the results screen with chosen times. All helpers share the static
 * Values, the MatchupManager singleton and Host, so each test sets Values before the scene loads
 * and reads them after frames have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The way to a race as the start takes it, a player who taps Shift at a chosen needle, and the
/// results screen of a race whose times are given.
/// </summary>
public abstract class RaceTest : GameTest
{
	/// <summary>The player's launch verdict, then one per shift (CarControl.SHIFT_*).</summary>
	protected readonly List<int> Verdicts = new List<int>();

	/// <summary>
	/// Read from the singleton on every access, so after NewSession it returns whichever instance
	/// the new session holds.
	/// </summary>
	protected static MatchupManager Matchup { get { return Singleton<MatchupManager>.Instance; } }

	/// <summary>
	/// Buys the first car as the tutorial asks and opens the race menu; with tutorialDone the game
	/// starts again from a save past the tutorial. Today's mission is one no race moves.
	/// </summary>
	protected void OwnCar(bool tutorialDone = false)
	{
		Start();
		Do("click OK", "call Car Dealer buyCarWithNormal", "click Yes", "click Deliver");
		// One second lets the next tutorial popup appear before it is clicked.
		Host.Advance(1);
		Do("click Tutorial Popup 9/OK");
		Values.missionsManager.currentMission = new BuyDecal(100);
		// The flags are saved before NewSession because the new session loads its state from the
		// save.
		if (tutorialDone)
		{
			TutorialData t = Values.tutorialData;
			t.isTutorial = false;
			t.playedTrain = t.playedCrew = t.playedFirstLadder = t.playedSecondLadder = t.playedDaily = true;
			Values.SaveGameData();
			NewSession();
			Do("click Play");
			Host.Advance(1);
		}
		Do("click RACE");
		Host.Advance(1);
		// With the tutorial finished, this popup never appears, and clicking it would fail the Do
		// checks.
		if (!tutorialDone) Do("click Tutorial Popup 10/OK");
	}

	/// <summary>Runs the start's commands; none may fail or find its control blocked.</summary>
	protected static string Do(params string[] lines)
	{
		string output = Run(lines);
		// Both checks match the text as written, so any output line containing "error" or "nothing
		// happens" fails the test.
		Assert.DoesNotContain("error", output);
		Assert.DoesNotContain("nothing happens", output);
		return output;
	}

	/// <summary>The game is started again on the same save.</summary>
	protected void NewSession()
	{
		// The order matters: the host is cleared first, then the scenes are registered again so
		// that Start can load them.
		Host.Reset();
		Scenes.Register();
		Start();
	}

	/// <summary>Picks a mode on a tier's race menu and taps Go Race (for a crew, the leader's too), up to the countdown.</summary>
	protected static void GoRace(string mode, int tier = 1)
	{
		// The race type is set before Go Race is clicked, because the click reads it.
		Do("call Tier " + tier + " setRaceType " + mode, "click Tier " + tier + "/Go Race");
		Host.Advance(1.5f);
		// A crew race opens a second screen with its own race button.
		if (mode == "crew")
		{
			Do("click Crew Race Tier " + tier + "/ButtonRace");
			Host.Advance(1.5f);
		}
	}

	/// <summary>
	/// Loads the race scene alone, past the tutorial, the player in a standard car against the
	/// enemy that pick resolves.
	/// </summary>
	protected void RaceScene(string car, MatchupManager.RaceType type, Action<MatchupManager> pick = null, int tier = 1)
	{
		// Everything is written to Values and the matchup before Start, because the scene reads it
		// while loading.
		Values.tutorialData.isTutorial = false;
		Values.missionsManager.currentMission = new BuyDecal(100);
		Values.userSelectedCar = Resources.Load<ScriptableCar>("Cars/standard/" + car);
		Matchup.raceType = type;
		Matchup.selectedTier = Values.selectedCrewTier = tier;
		// Pick runs after raceType and the tier are set, so a resolve call sees them, as in
		// m.resolveCrewOpponent(1, 4).
		if (pick != null) pick(Matchup);
		Start("GamePlay Tokio", 1);
	}

	/// <summary>
	/// Plays the race to its results: Shift when the needle reaches the ideal ratio plus the offset
	/// (launch for the start, shift for each gear), the nitro from nitroGear on. The defaults are
	/// perfect taps on the fast side of the window.
	/// </summary>
	protected RaceResultsController Drive(float launch = 0.04f, float shift = 0.02f, int nitroGear = 3)
	{
		CarControl car = null;
		Verdicts.Clear();
		// At most 3000 frames. The results screen is checked first each frame, so the method
		// returns on the first frame the screen exists.
		for (int frame = 0; frame < 3000; frame++)
		{
			RaceResultsController results = Find<RaceResultsController>();
			if (results != null) return results;
			// The handler is attached only once, while car is still null. Without that guard it
			// would be attached every frame and each verdict recorded many times.
			if (car == null && GameObject.FindWithTag("Player") != null)
			{
				car = GameObject.FindWithTag("Player").GetComponent<CarControl>();
				car.OnGearChange += (state, gear) => Verdicts.Add(state);
			}
			if (car != null && !car.Finished && car.GearCount > 0)
			{
				float[] ideal = car.GetComponent<CarStats>().IdealRatio;
				// Slot 0 is the launch; once launched, the slot is the current gear, which indexes
				// that gear's ideal ratio.
				int slot = car.Launched ? car.Gear : 0;
				// Shifting is ready when the car is launched, not already shifting and below its
				// top gear. Before launch, it is ready while the launch is not locked.
				bool ready = car.Launched ? !car.IsShifting && car.Gear < car.GearCount : !car.LaunchLocked;
				// The index is clamped to the last ideal entry. Example: with ideal 0.8 in the
				// current gear and shift 0.02, Shift is tapped on the first frame RPMRatio reaches
				// 0.82.
				if (ready && car.RPMRatio >= ideal[Math.Min(slot, ideal.Length - 1)] + (slot == 0 ? launch : shift)) car.Shift();
				// Nitro is called on every frame from nitroGear on; a caller passing 99 keeps it
				// from firing in any gear below 99.
				if (car.Launched && car.Gear >= nitroGear) car.Nitro();
			}
			Host.RunFrames(1);
		}
		throw new Exception("the race never ended");
	}

	/// <summary>Shows the results of the race scene's race as if it had ended in these times.</summary>
	protected static RaceResultsController Results(float playerTime, float enemyTime)
	{
		// The times and comingFromGameplay are set before the results object is activated, so the
		// controller reads them when it starts.
		Values.playerTime = playerTime;
		Values.enemyTime = enemyTime;
		Values.comingFromGameplay = true;
		GameObject.FindWithTag("Timer").GetComponent<timerScript>().raceResults.SetActive(true);
		// Three frames let the results controller run its setup before it is looked up.
		Host.RunFrames(3);
		return Find<RaceResultsController>();
	}

	/// <summary>The first material of a car's body: its paint and decal.</summary>
	protected static Material Body(string tag)
	{
		return GameObject.FindWithTag(tag).GetComponentInChildren<Renderer>().materials[0];
	}

	/// <summary>The text of the active label at this path.</summary>
	protected static string Text(string path)
	{
		// Takes the first match that has a Text component; First throws if none of the matches has
		// one.
		return Commands.Matches(path).First(o => o.GetComponent<Text>() != null).GetComponent<Text>().text;
	}
}

public class RaceTests : RaceTest
{
	/// <summary>
	/// Short aliases so the InlineData rows stay readable.
	/// </summary>
	const MatchupManager.RaceType TRAIN = MatchupManager.RaceType.TRAIN, LADDER = MatchupManager.RaceType.LADDER,
		CREW = MatchupManager.RaceType.CREW, DAILY = MatchupManager.RaceType.DAILY;

	[Fact]
	public void J14_RaceFromTheMenuIsDrivenAndRecorded()
	{
		// A fixed seed fixes the random opponent and race outcome, so the exact assertions below
		// can hold.
		UnityEngine.Random.seed = 3;
		OwnCar();
		GoRace("train");
		GameObject player = GameObject.FindWithTag("Player"), enemy = GameObject.FindWithTag("Enemy");
		Assert.Equal("Player: Rally", player.name);
		Assert.Equal("Enemy: " + Matchup.enemyCar.CarName, enemy.name);
		Assert.Equal(5, player.GetComponent<CarControl>().GearCount);
		Assert.Equal(ColorUtilities.convert_if_255_format(Values.getCarColor("Rally")), Body("Player").color);
		Assert.False(player.GetComponent<CarControlCIA>().enabled);
		Assert.True(enemy.GetComponent<CarControlCIA>().enabled);

		Drive();
		// Every recorded verdict must be perfect: the launch plus each shift, at the default
		// offsets.
		Assert.Equal(Enumerable.Repeat(CarControl.SHIFT_PERFECT, Verdicts.Count), Verdicts);
		Assert.True(Verdicts.Count >= 3);
		Assert.True(Values.nitroUsed);
		Assert.InRange(Values.playerTime, 10f, Values.enemyTime);
		Assert.InRange(Values.player60Time, 1f, Values.playerTime);
		Assert.InRange(Values.enemy60Time, 1f, Values.enemyTime);
		// Zero means the player never reached 100 in this race, which the results show as N/A.
		Assert.Equal(0f, Values.player100Time);
		Assert.Equal("You Win!", Text("Result"));
		Assert.Equal(Values.playerLastVelocity.ToString("f2"), Text("Player/Top Speed"));
		Assert.Equal("N/A", Text("Player/0-100"));
		Assert.Equal("30", Text("Perfect Start"));
		// 15 per perfect shift; Count - 1 leaves out the launch verdict, so 5 verdicts show 60.
		Assert.Equal((15 * (Verdicts.Count - 1)).ToString(), Text("Perfect Shifts"));
	}

	[Fact]
	public void LaunchAndShiftsAreJudgedAgainstTheIdealRatio()
	{
		// Perfect within 0.075 of the launch ratio and 0.0375 of a shift's, good within 0.15; the
		// last race is the perfect one with the nitro fired in third gear.
		var cases = new[] { (0f, CarControl.SHIFT_PERFECT), (0.1f, CarControl.SHIFT_GOOD), (-0.25f, CarControl.SHIFT_EARLY),
			(0.25f, CarControl.SHIFT_LATE), (0f, CarControl.SHIFT_PERFECT) };
		// The same offset is used for the launch and the shifts; only the last case fires nitro
		// from third gear, and 99 keeps it off.
		float[] times = new float[cases.Length];
		for (int i = 0; i < cases.Length; i++)
		{
			// Each race after the first starts a fresh session so earlier state does not carry
			// over.
			if (i > 0) NewSession();
			RaceScene("t1 1 Rally", TRAIN, m => m.resolveTrainOpponent(1, "rookie"));
			Drive(cases[i].Item1, cases[i].Item1, i == 4 ? 3 : 99);
			Assert.True(Verdicts.Count >= 3);
			Assert.All(Verdicts, v => Assert.Equal(cases[i].Item2, v));
			times[i] = Values.playerTime;
		}
		// Perfect beats good, good beats early and late, and nitro must cut more than 0.05 from
		// the plain perfect time; the times are shown in the failure message.
		Assert.True(times[0] < times[1] && times[1] < times[2] && times[1] < times[3] && times[4] < times[0] - 0.05f, string.Join(" ", times));
	}

	[Theory]
	[InlineData("t1 1 Rally", "daily", 0.02f, true)]  // the same car: better driving wins
	[InlineData("t1 1 Rally", "daily", 0.3f, false)]
	[InlineData("t1 1 Rally", "Boss 5", 0.02f, false)] // the stronger car wins
	[InlineData("t3 1 GT", "Boss 5", 0.1f, true)]
	public void StrongerCarOrBetterDrivingWins(string car, string enemy, float offset, bool playerWins)
	{
		// A fixed seed makes the opponent and the race outcome repeat from run to run.
		UnityEngine.Random.seed = 5;
		if (enemy == "daily") RaceScene(car, DAILY, m => m.resolveDailyCars(1));
		else RaceScene(car, CREW, m => m.resolveCrewOpponent(1, 4));
		// The launch offset is twice the shift offset, so 0.02 gives 0.04 and 0.02, which are
		// Drive's defaults.
		Drive(2 * offset, offset);
		Assert.Equal(playerWins, Values.playerTime < Values.enemyTime);
		// 0-60 and 0-100 times and top speeds of both cars.
		foreach (var (t60, t100, top, time) in new[] { (Values.player60Time, Values.player100Time, Values.playerLastVelocity, Values.playerTime),
			(Values.enemy60Time, Values.enemy100Time, Values.enemyLastVelocity, Values.enemyTime) })
		{
			Assert.InRange(t60, 1f, time);
			// When the top speed stays under 100, the 0-100 time stays zero; otherwise it lies
			// between the 0-60 time and the finish time.
			if (top >= 100) Assert.InRange(t100, t60, time); else Assert.Equal(0f, t100);
		}
	}

	[Fact]
	public void DowngradedAiShiftsWorse()
	{
		// Perfect launches and perfect shifts of the AI in three races, without and with downgradeIA.
		int[,] perfect = new int[2, 2];
		// Races 0-2 use the AI as it is and races 3-5 use the downgraded AI. i % 3 repeats seeds
		// 0, 1 and 2, so both runs race the same three seeds.
		for (int i = 0; i < 6; i++)
		{
			if (i > 0) NewSession();
			UnityEngine.Random.seed = i % 3;
			RaceScene("t1 1 Rally", LADDER, m => m.resolveLadderOpponent(1));
			GameObject enemy = GameObject.FindWithTag("Enemy");
			int run = i / 3;
			if (run > 0) enemy.GetComponent<CarControlCIA>().downgradeIA(0.3f, 0.3f);
			// The first index is the run; the second is 0 for the launch (gear 0) and 1 for a
			// shift, so perfect[1, 1] counts perfect shifts of the downgraded AI.
			enemy.GetComponent<CarControl>().OnGearChange += (state, gear) => { if (state == CarControl.SHIFT_PERFECT) perfect[run, gear == 0 ? 0 : 1]++; };
			Drive();
		}
		// The downgraded run must have fewer perfect launches and fewer perfect shifts; the four
		// counts are shown on failure.
		Assert.True(perfect[1, 0] < perfect[0, 0] && perfect[1, 1] < perfect[0, 1], string.Join(" ", perfect.Cast<int>()));
	}

	[Theory]
	[InlineData("rookie", "Cars/Tier1/train/0Easy")]
	[InlineData("advanced", "Cars/Tier1/train/1Medium")]
	[InlineData("pro", "Cars/Tier1/train/2Hard")]
	[InlineData("ladder", "Cars/Tier1/ladder", "Step 3")]
	[InlineData("crew", "Cars/Tier1/Bosses", "Boss 2")]
	public void EnemyIsTheMatchupsCar(string mode, string source, string name = null)
	{
		// Ladder progress 2 and one defeated boss set the expected opponents to Step 3 and Boss 2.
		Values.playerData.tier1LadderProgress = 2;
		Values.playerData.tier1DefeatedBoss = 1;
		if (mode == "ladder") RaceScene("t1 1 Rally", LADDER, m => m.resolveLadderOpponent(1));
		else if (mode == "crew") RaceScene("t1 1 Rally", CREW, m => m.resolveCrewOpponent(1, 1));
		else RaceScene("t1 1 Rally", TRAIN, m => m.resolveTrainOpponent(1, mode));
		ScriptableCar data = Matchup.enemyCar;
		Assert.Contains(data, Resources.LoadAll<ScriptableCar>(source));
		if (name != null) Assert.Equal(name, data.name);
		GameObject enemy = GameObject.FindWithTag("Enemy");
		Assert.Equal("Enemy: " + data.CarName, enemy.name);
		Assert.Equal(data.maxVelocityInRace, enemy.GetComponent<CarStats>().MaxSpeed);
		// Only the crew boss is painted in its forced colour; the other opponents stay white.
		Assert.Equal(mode == "crew" ? ColorUtilities.convert_if_255_format(data.forcedColor) : Color.white, Body("Enemy").color);
		if (name != null) Assert.Equal(data.forcedDecal, Body("Enemy").GetTexture("_DecalTex"));
	}

	[Fact]
	public void TutorialAndDailyRacesSpawnTheirOwnCars()
	{
		// Before the first car is bought the tutorial's two cars race, in their forced paint.
		Start("GamePlay Tokio", 1);
		ScriptableCar mustang = Resources.Load<ScriptableCar>(ConstantValues.TUTORIAL_PLAYER);
		Assert.Equal("Player: mustang", GameObject.FindWithTag("Player").name);
		Assert.Equal("Enemy: m1", GameObject.FindWithTag("Enemy").name);
		Assert.Equal(ColorUtilities.convert_if_255_format(mustang.forcedColor), Body("Player").color);
		Assert.Equal(mustang.forcedDecal, Body("Player").GetTexture("_DecalTex"));

		// A daily race is a mirror match in a car of the next tier.
		NewSession();
		RaceScene("t1 1 Rally", DAILY, m => m.resolveDailyCars(1));
		// The player car comes from tier 2 although the race is resolved for tier 1, and the enemy
		// takes the same car.
		Assert.Equal(2, Matchup.playerCar.Tier);
		Assert.Equal("Player: " + Matchup.playerCar.CarName, GameObject.FindWithTag("Player").name);
		Assert.Equal("Enemy: " + Matchup.playerCar.CarName, GameObject.FindWithTag("Enemy").name);
		Assert.Equal(Color.white, Body("Player").color);
		Assert.Equal(Color.white, Body("Enemy").color);
	}

	[Theory]
	[InlineData(0.9f)] // the seventh values stay beside the eighth
	[InlineData(0f)]   // without seventh values the eighth still has its place
	public void EighthIdealRatioAndTolerancesOfTheCarDataAreKept(float seventh)
	{
		ScriptableBaseStats data = Resources.Load<ScriptableCar>("Cars/standard/t3 2 Supercar").BaseStats;
		// With seventh set to 0, this checks that the eighth entry still sits at index 7 rather
		// than moving up.
		data.idealRatio7 = data.lightsRange7 = data.perfectTolerance7 = seventh;
		data.idealRatio8 = 0.95f;
		data.lightsRange8 = data.perfectTolerance8 = 0.2f;
		RaceScene("t3 2 Supercar", TRAIN);
		CarStats stats = GameObject.FindWithTag("Player").GetComponent<CarStats>();
		// Skip(6) leaves indices 6 and 7, the seventh and eighth gears.
		Assert.Equal(new[] { seventh, 0.95f }, stats.IdealRatio.Skip(6));
		Assert.Equal(new[] { seventh, 0.2f }, stats.IdealRatioToleranceForLights.Skip(6));
		// The perfect tolerance is the data value times 1.25, so 0.2 becomes 0.25.
		Assert.Equal(new[] { seventh * 1.25f, 0.2f * 1.25f }, stats.IdealRatioToleranceForPerfect.Skip(6));
	}

	[Fact]
	public void J15_ResultsPayTheRaceAndTheMenuShowsIt()
	{
		OwnCar();
		int cash = Values.PlayerStandarGold;
		GoRace("train");
		Drive();
		// Three seconds let the reward count finish before the total is read.
		Host.Advance(3);
		int total = int.Parse(Text("Rewards/Total"));
		// 750 for the race, 30 for the perfect start and 15 per perfect shift. Example: 4 verdicts
		// give 750 + 30 + 45 = 825.
		Assert.Equal(750 + 30 + 15 * (Verdicts.Count - 1), total);
		Assert.Equal(cash + total, Values.PlayerStandarGold);
		Assert.Equal((cash + total).ToString(), Text("Top Bar/Cash"));
		Assert.True(Values.tutorialData.playedTrain);

		Do("click Continue");
		Host.Advance(1);
		Assert.Equal((cash + total).ToString(), Text("Top Panel/Cash"));
		Assert.Equal(225, Values.playerData.playerXP);
	}

	[Fact]
	public void AfterThreeRacesTheMainMenuOffersTheAffordableUpgrades()
	{
		OwnCar(tutorialDone: true);
		// The first race starts from the race menu that OwnCar opened; later races click RACE
		// again from the main menu.
		for (int race = 1; race <= 3; race++)
		{
			if (race > 1) Do("click RACE");
			Host.Advance(1);
			GoRace("train");
			Drive();
			Host.Advance(3);
			Do("click Continue");
			Host.Advance(1);
		}
		AvailableUpgrades available = AvailableUpgrades.Instance;
		Assert.True(available.purchasableAmount > 0);
		// The popup text must report the same count that AvailableUpgrades computed.
		Assert.Contains("You can afford " + available.purchasableAmount + " upgrades", Run("show Affordable Upgrade Popup"));
		// The offer opens the most expensive part.
		Do("click UPGRADE");
		Host.Advance(1);
		Assert.Equal(available.mostExpensive, Find<UpgradesMenuController>().selectedUpgrade);
	}

	[Fact]
	public void EnvironmentPacksLoadAgainWhenTheMenusComeBackAfterARace()
	{
		OwnCar();
		GoRace("train");
		Drive();
		Host.Advance(3);
		Do("click Continue");
		// Two seconds let the menus reload their environment packs before the banner and cache are
		// checked.
		Host.Advance(2);
		AssetBundleManager manager = AssetBundleManager.instance;
		Assert.Equal("tier1_banner", GameObject.Find("Tier 1 Banner").GetComponent<Image>().sprite.name);
		Assert.Equal("tokyo_buildings", manager.myCache.TextureCache[1].name);
		Assert.False(manager.DownloadingFilesScreen.activeSelf);
	}

	[Fact]
	public void TutorialRaceBeforeTheFirstCarShowsItsResultsWithoutRestart()
	{
		Start("GamePlay Tokio", 1);
		// The perfect-start flag alone sets the total: 30 and no race payout.
		Values.hasPerfecStart = true;
		Results(15f, 16f);
		Assert.Equal("You Win!", Text("Result"));
		Assert.Equal("30", Text("Rewards/Total"));
		Assert.False(Commands.Matches("Restart").Single().GetComponent<Button>().interactable);
	}

	[Theory]
	[InlineData(TRAIN, 1, "ROOKIE", 1, 750, "You Win!")]
	[InlineData(TRAIN, 2, "ADVANCED", 1, 2000, "You Win!")]
	[InlineData(TRAIN, 3, "PRO", -1, 820, "You Lose!")]
	[InlineData(TRAIN, 1, "ROOKIE", 0, 0, "Draw!")]
	[InlineData(LADDER, 1, null, 1, 1200, "You Win!")]
	[InlineData(LADDER, 1, null, -1, 100, "You Lose!")]
	[InlineData(CREW, 1, null, 1, 1000, "You Win!")]
	[InlineData(CREW, 2, null, -1, 500, "You Lose!")]
	public void PayoutFollowsTypeTierDifficultyAndResult(MatchupManager.RaceType type, int tier, string difficulty, int result, int price, string label)
	{
		RaceScene("t1 1 Rally", type, m =>
		{
			// Only train rows give a difficulty; the name is parsed from the enum, so it must
			// match a member exactly.
			if (difficulty != null) m.trainDifficulty = (MatchupManager.TrainDifficulty)Enum.Parse(typeof(MatchupManager.TrainDifficulty), difficulty);
		}, tier);
		int cash = Values.PlayerStandarGold;
		// A result of 1 makes the enemy a second slower, so the player wins; -1 loses, and 0 is a
		// draw that pays 0.
		Results(15f, 15f + result);
		Assert.Equal(label, Text("Result"));
		Assert.Equal(price.ToString(), Text("Race Price"));
		Assert.Equal(cash + price, Values.PlayerStandarGold);
	}

	[Theory]
	// race, ladder step or bosses beaten before, won → after; the second boss ends the tutorial
	[InlineData(LADDER, 0, true, 1)]
	[InlineData(LADDER, 2, false, 2)]
	[InlineData(CREW, 0, false, 0)]
	[InlineData(CREW, 1, true, 2)]
	[InlineData(CREW, 2, true, 3)]
	public void WinsMoveTheLadderAndTheCrew(MatchupManager.RaceType type, int before, bool won, int after)
	{
		Values.playerData.tier1LadderProgress = Values.playerData.tier1DefeatedBoss = before;
		RaceScene("t1 1 Rally", type);
		// The tutorial flag is set after the scene loads, so the results logic sees a tutorial
		// race.
		Values.tutorialData.isTutorial = true;
		Results(15f, won ? 16f : 14f);
		PlayerSavedData data = Values.playerData;
		Assert.Equal(after, type == LADDER ? data.tier1LadderProgress : data.tier1DefeatedBoss);
		Assert.Equal(type == CREW && !won, Values.loosedAgainstCrewBoss);
		// Beating the second crew boss is what ends the tutorial; any other outcome leaves the
		// flag set.
		Assert.Equal(!(type == CREW && after == 2), Values.tutorialData.isTutorial);
		Assert.Equal(type == CREW && after == 3, Values.tutorialData.tier1expertEnabled);
		// Quitting and starting a new session checks that the progress was saved, not just held in
		// memory.
		Run("quit");
		NewSession();
		Assert.Equal(after, type == LADDER ? Values.playerData.tier1LadderProgress : Values.playerData.tier1DefeatedBoss);
	}

	[Fact]
	public void ThirdWinOverTheCrewLeaderOpensTheNextChapter()
	{
		// Five bosses down and two earlier wins make this the third win over the leader.
		Values.playerData.tier1DefeatedBoss = 5;
		Values.playerData.tier1BossWins = 2;
		RaceScene("t1 1 Rally", CREW, m => m.resolveCrewOpponent(1, 7));
		Assert.Equal("Enemy: Coupe", GameObject.FindWithTag("Enemy").name);
		Results(15f, 16f);
		Assert.Equal("5000", Text("Race Price"));
		Assert.Equal(2, Values.PlayerPremiumGold);
		Assert.Equal(2, Values.playerData.achievedChapter);
		Do("click Continue");
		Host.Advance(1);
		Assert.True(Values.unlockedTier);
		Assert.Equal(3, Values.playerData.tier1BossWins);
	}

	[Theory]
	[InlineData(TRAIN, 1, 5, 4)]
	[InlineData(CREW, 2, 5, 3)]
	[InlineData(CREW, 2, 1, 1)]
	public void RestartSpendsFuelAndRacesAgain(MatchupManager.RaceType type, int tier, int fuel, int left)
	{
		RaceScene("t1 1 Rally", type, null, tier);
		Results(15f, 16f);
		// Fuel is set after the results screen opens, so Restart's cost is checked against this
		// value.
		Values.playerData.fuelAvailable = fuel;
		Do("click Restart");
		Host.RunFrames(3);
		// Example: a tier 2 crew race with 1 fuel leaves 1, so nothing restarts and the no-fuel
		// message shows.
		bool restarted = left < fuel;
		Assert.Equal(left, Values.playerData.fuelAvailable);
		Assert.Equal(restarted, Find<RaceResultsController>() == null);
		Assert.Equal(restarted, Find<timerScript>() != null && !Find<timerScript>().raceStarted);
		if (!restarted) Assert.Equal("Not enough fuel to race again", Text("No Fuel/Text"));
	}

	[Fact]
	public void NoVideoKeepsTheDoubleRewardAndSharePaysOnce()
	{
		RaceScene("t1 1 Rally", TRAIN);
		Values.racesPlayedThisSession = 3; // the fourth results screen of a session offers the video
		RaceResultsController results = Results(15f, 16f);
		int cash = Values.PlayerStandarGold;
		Do("click Watch Video");
		Assert.True(results.doubleReward.activeSelf);
		Assert.Equal(cash, Values.PlayerStandarGold);

		// Run is used instead of Do because the second click is expected to report the button as
		// not interactable.
		string shared = Run("click Share", "click Share");
		Assert.Contains("not interactable", shared);
		Assert.Contains("OpenURL: http://www.facebook.com/dialog/feed?", shared);
		Assert.Contains("I+won+a+race", shared);
		// The share reward is 300, paid for the first click only.
		Assert.Equal(cash + 300, Values.PlayerStandarGold);
	}

	[Fact]
	public void J17_DailyRaceFromTheMenuCountsAndPaysTheStreak()
	{
		UnityEngine.Random.seed = 3;
		OwnCar(tutorialDone: true);
		GoRace("daily");
		// The daily race is counted as soon as it starts, before it is driven.
		Assert.Equal(1, Values.playerData.dailyRacesToday);
		Assert.Equal("Player: " + Matchup.playerCar.CarName, GameObject.FindWithTag("Player").name);
		Drive();
		Assert.Equal("You Win!", Text("Result"));
		Assert.Equal("500", Text("Race Price"));
		Assert.False(Commands.Matches("Restart").Single().GetComponent<Button>().interactable);
		// One more frame passes before the streak is checked, since the streak update is checked
		// only after this frame runs.
		Host.RunFrames(1);
		Assert.Equal(1, Values.playerData.consecutiveDailyRaces);
		Do("click Continue");
		Host.Advance(1);
		Assert.NotNull(Find<DailyRewardMissionController>());
	}

	[Theory]
	// result (1 win, -1 loss, 0 draw), streak before → price, streak after, gold
	[InlineData(1, 0, 500, 1, 0)]
	[InlineData(1, 2, 600, 3, 1)]
	[InlineData(1, 8, 900, 9, 2)]
	[InlineData(-1, 4, 140, 0, 0)]
	[InlineData(0, 4, 0, 4, 0)]
	public void DailyStreakFollowsTheResultAndPays(int result, int streak, int price, int after, int gold)
	{
		Values.playerData.consecutiveDailyRaces = streak;
		RaceScene("t1 1 Rally", DAILY, m => m.resolveDailyCars(1));
		// A result of 1 wins, -1 loses and 0 draws, as in the payout theory above.
		RaceResultsController results = Results(15f, 15f + result);
		Host.RunFrames(1);
		Assert.Equal(price.ToString(), Text("Race Price"));
		Assert.Equal(after, Values.playerData.consecutiveDailyRaces);
		Assert.Equal(gold, Values.PlayerPremiumGold);
		Assert.False(results.doubleReward.activeSelf);
	}

	[Fact]
	public void DailyRacesAreCountedPerDayAfterACoolDown()
	{
		Start();
		DailyRaceController daily = Singleton<DailyRaceController>.Instance;
		PlayerSavedData data = Values.playerData;
		// canRace is called for its result and for its side effects: it resets the daily count and
		// the streak once days have passed.
		Assert.True(daily.canRace());
		daily.dailyStarted();
		Assert.Equal(1, data.dailyRacesToday);
		Assert.False(daily.canRace());
		// Just after a start, the time left lies within a minute below the full cool-down.
		Assert.InRange(daily.timeLeft.TotalMinutes, daily.coolDownMinutes - 1, daily.coolDownMinutes);

		// A race one day ago clears today's count but keeps the streak.
		data.lastDailyRace = DateTime.Now.AddDays(-1);
		data.consecutiveDailyRaces = 4;
		Assert.True(daily.canRace());
		Assert.Equal(0, data.dailyRacesToday);
		Assert.Equal(4, data.consecutiveDailyRaces);
		// Two days without a race reset the streak to zero once canRace runs.
		data.lastDailyRace = DateTime.Now.AddDays(-2);
		daily.canRace();
		Assert.Equal(0, data.consecutiveDailyRaces);
	}
}
