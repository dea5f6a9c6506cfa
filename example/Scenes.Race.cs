using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// GamePlay Tokio: the race. The track of the selected tier, the start line and the two spawn
/// points, the race camera, the race clock (tag Timer) with the close-up line, the HUD, and the
/// results screen, which the clock activates when the race is over. The cars come from
/// CarPrefabs/&lt;CarName&gt;/car through spawnerPlayer and spawnerEnemy.
/// </summary>
public static partial class Scenes
{
	/// <summary>Metres past the start line where the close-up camera line lies.</summary>
	public const float CloseUpLineOffset = 300f;

	static void GamePlay()
	{
		// Prefabs of the scene: one track per tier and the speed particles spawnerPlayer puts on the car.
		GameObject[] tracks = new GameObject[3];
		string[] cities = { "Rio", "Tokyo", "Dubai" };
		for (int i = 0; i < tracks.Length; i++)
		{
			tracks[i] = Template(cities[i] + " Track");
			foreach (string part in new[] { "Road", "Buildings", "Finish Line" })
				Obj(part, tracks[i], false).Add<MeshRenderer>();
		}
		GameObject particles = Template("Velocity Particles");
		particles.Add<ParticleSystem>();
		particles.Add<VelocityParticlesController>();

		Obj("DevConfig", null, false).Add<DevConfig>();

		// Start line at z 0; the cars spawn carSpawnZoffset behind it, the player on the left lane.
		Transform startLine = Obj("Start Line", null, false).transform;
		Transform floor = Obj("Floor", null, false).transform;
		floor.gameObject.Add<MeshRenderer>();

		// The race clock and the close-up line the camera listens to.
		GameObject timerObject = Obj("Timer", null, false);
		timerObject.tag = "Timer";
		timerScript timer = timerObject.Add<timerScript>();

		GameObject closeUp = Obj("CloseUpLineGameplay", null, false);
		closeUp.tag = "CloseUpLineGameplay";
		closeUp.transform.position = new Vector3(0, 0, startLine.position.z + CloseUpLineOffset);
		closeUp.Add<closeUpGameplayCamBehaviour>();

		spawnerLevel level = Obj("Level Spawner", null, false).Add<spawnerLevel>();
		level.prefabLevel = tracks;
		level.levelBackgrounds = new Texture[0];

		spawnerPlayer player = Obj("Player Spawner", null, false).Add<spawnerPlayer>();
		player.SpawnPlayerPos = Obj("Player Spawner/Player Spawn Point", null, false).transform;
		player.SpawnPlayerPos.position = new Vector3(-2.5f, 0, startLine.position.z - ConstantValues.carSpawnZoffset);
		player.StartLine = startLine;
		player.PisoPosition = floor;
		player.velocityPartcileSystem = particles;

		spawnerEnemy enemy = Obj("Enemy Spawner", null, false).Add<spawnerEnemy>();
		enemy.SpawnEnemyPos = Obj("Enemy Spawner/Enemy Spawn Point", null, false).transform;
		enemy.SpawnEnemyPos.position = new Vector3(2.5f, 0, startLine.position.z - ConstantValues.carSpawnZoffset);
		enemy.StartLine = startLine;
		enemy.PisoPosition = floor;

		// The race camera: its Animator blends the shots from speed, gap and distance.
		GameObject cameraObject = Obj("Main Camera", null, false);
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.Add<Camera>();
		cameraObject.Add<Animator>();
		manageCamera cameraControl = cameraObject.Add<manageCamera>();
		cameraControl.realCamera = camera;
		// Gap in metres (player ahead > 0) to the blend value: 0 far behind, 2 level, 4 far ahead.
		cameraControl.curveForRaceBehaviour = new AnimationCurve(new Keyframe(-20, 0), new Keyframe(0, 2), new Keyframe(20, 4));

		BuildHud();
		timer.raceResults = BuildResults();
	}

	/// <summary>The race HUD: countdown, rev needle, gear, speed, the shift verdict, and the Shift and Nitro buttons.</summary>
	static void BuildHud()
	{
		GameObject canvas = Obj("Gameplay Canvas");
		canvas.Add<Canvas>();
		RaceHud hud = canvas.Add<RaceHud>();
		hud.countdown = Label(canvas, "Countdown");
		hud.rpm = Label(canvas, "RPM");
		hud.gear = Label(canvas, "Gear");
		hud.speed = Label(canvas, "Speed");
		hud.distance = Label(canvas, "Distance");
		hud.verdict = Label(canvas, "Shift Result");
		Button(canvas, "Shift", "SHIFT", hud.Shift);
		Button(canvas, "Nitro", "NITRO", hud.Nitro);
		Label(canvas, "Nitro Advice").gameObject.Add<nitroDebugAdvice>();
	}

	/// <summary>
	/// The results screen: an inactive panel under an active canvas that the results keep across
	/// the load of the main interface (RaceResultsController.parent).
	/// </summary>
	static GameObject BuildResults()
	{
		GameObject canvas = Obj("Race Results Canvas");
		canvas.Add<Canvas>();
		GameObject panel = Obj("Race Results", canvas);
		panel.Add<CanvasGroup>();

		RaceResultsTopBarController top = panel.Add<RaceResultsTopBarController>();
		top.cashLabel = Label(panel, "Top Bar/Cash");
		top.goldLabel = Label(panel, "Top Bar/Gold");
		FuelContainer tank = Comp<FuelContainer>(panel, "Top Bar/Fuel");
		for (int i = 1; i <= 10; i++) Comp<Image>(tank.gameObject, "Unit " + i);
		tank.fuelLabel = Label(tank.gameObject, "Amount");
		top.fuelTank = tank;
		top.noFuelMessage = Obj("Top Bar/No Fuel", panel);
		Label(top.noFuelMessage, "Text", "Not enough fuel to race again");
		top.noFuelMessage.SetActive(false);

		RaceResultsController results = panel.Add<RaceResultsController>();
		results.parent = canvas;
		results.VictoryDefeatLabel = Label(panel, "Result");

		results.playerWinFlag = Obj("Player/Winner", panel);
		Label(results.playerWinFlag, "Text", "WINNER");
		results.userCarRating = Label(panel, "Player/Rating");
		results.userCarTier = Label(panel, "Player/Tier");
		results.userCarTierImg = Comp<Image>(panel, "Player/Tier Image");
		results.PlayerMaxSpeedValue = Label(panel, "Player/Top Speed");
		results.PlayerZeroToSixtyValue = Label(panel, "Player/0-60");
		results.PlayerZeroToHundredValue = Label(panel, "Player/0-100");

		results.enemyWinFlag = Obj("Enemy/Winner", panel);
		Label(results.enemyWinFlag, "Text", "WINNER");
		results.enemyCarRating = Label(panel, "Enemy/Rating");
		results.enemyCarTier = Label(panel, "Enemy/Tier");
		results.enemyCarTierImg = Comp<Image>(panel, "Enemy/Tier Image");
		results.EnemyMaxSpeedValue = Label(panel, "Enemy/Top Speed");
		results.EnemyZeroToSixtyValue = Label(panel, "Enemy/0-60");
		results.EnemyZeroToHundredValue = Label(panel, "Enemy/0-100");

		results.tier1Img = Art("tier1");
		results.tier2Img = Art("tier2");
		results.tier3Img = Art("tier3");

		results.racePrice = Label(panel, "Rewards/Race Price");
		results.perfectStart = Label(panel, "Rewards/Perfect Start");
		results.perfectShifts = Label(panel, "Rewards/Perfect Shifts");
		results.goodShifts = Label(panel, "Rewards/Good Shifts");
		results.decalBonus = Label(panel, "Rewards/Decal Bonus");
		results.TotalMoneyBonus = Label(panel, "Rewards/Total");
		GameObject gold = Obj("Rewards/Gold Reward", panel);
		results.raceGoldPrice = Label(gold, "Gold Price");
		results.raceGoldTotal = Label(gold, "Gold Total");
		results.goldRewardObjects = new[] { gold };
		gold.SetActive(false);

		results.doubleReward = Obj("Double Reward", panel);
		Label(results.doubleReward, "Text", "Watch a video to double your cash");
		Button(results.doubleReward, "Watch Video", "WATCH VIDEO", results.duplicatePrice);
		results.doubleReward.SetActive(false);

		Button(panel, "Continue", "CONTINUE", results.showMenues);
		results.restartButton = Button(panel, "Restart", "RESTART", results.RestartGame);
		results.FacebookPost = Button(panel, "Share", "SHARE +300", results.PostToFacebook);
		Button(panel, "Replay", "REPLAY", results.showRecording);

		panel.Add<ResultsClip>();
		panel.SetActive(false);
		return panel;
	}
}

/// <summary>
/// Stands in for the race HUD's widgets: shows the countdown, the rev needle, gear, speed, the
/// distance and the verdict of the last shift of the car tagged Player, and passes the Shift and
/// Nitro taps to its CarControl.
/// </summary>
public class RaceHud : MonoBehaviour
{
	public Text countdown, rpm, gear, speed, distance, verdict;

	static readonly string[] verdicts = { "PERFECT", "GOOD", "EARLY", "LATE" };

	CarControl car;
	timerScript timer;

	public void Shift()
	{
		if (Find()) car.Shift();
	}

	public void Nitro()
	{
		if (Find()) car.Nitro();
	}

	bool Find()
	{
		if (car == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null) return false;
			car = player.GetComponent<CarControl>();
			car.OnGearChange += (state, newGear) =>
				verdict.text = (newGear == 0 ? "START: " : "SHIFT: ") + verdicts[state];
		}
		if (timer == null)
		{
			GameObject clock = GameObject.FindGameObjectWithTag("Timer");
			if (clock != null) timer = clock.GetComponent<timerScript>();
		}
		return car != null && timer != null;
	}

	void Update()
	{
		if (!Find()) return;
		countdown.text = timer.raceStarted ? (timer.raceTime < 1f ? "GO!" : timer.raceTime.ToString("f2") + " s")
			: ((int)System.Math.Ceiling(-timer.raceTime)).ToString();
		rpm.text = "RPM " + car.RPMRatio.ToString("f2");
		gear.text = "Gear " + car.Gear + "/" + car.GearCount;
		speed.text = Mathf.RoundToInt(car.Speed) + " mph" + (car.usingNitro ? " NITRO" : "");
		distance.text = Mathf.RoundToInt(car.Distance) + " / " + Mathf.RoundToInt(timer.trackLength) + " m";
	}
}

/// <summary>
/// Stands in for the results panel's opening clip, whose events play the swoosh, count the cash
/// up (showIncome) and play the bling.
/// </summary>
public class ResultsClip : MonoBehaviour
{
	public float incomeDelay = 0.5f;

	void Start()
	{
		Event("PlaySwoosh");
		Invoke("Income", incomeDelay);
	}

	void Income()
	{
		Event("showIncome");
		Event("PlayBling");
	}

	void Event(string method)
	{
		RaceResultsController results = GetComponent<RaceResultsController>();
		typeof(RaceResultsController).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Invoke(results, null);
	}
}
