using System;
using UnityEngine;

/// <summary>
/// Race clock on the gameplay object tagged "Timer". It runs the countdown from the moment the
/// scene loads, starts the race when it ends, gives the player's progress and, when the race is
/// over, writes the results into PersistentValues and shows the results panel.
/// </summary>
public class timerScript : MonoBehaviour
{
	/// <summary>
	/// Metres from the cars' spawn point to the finish line (a quarter mile).
	/// </summary>
	public float trackLength = 402.336f;
	public float countdownTime = 3f;
	/// <summary>
	/// Seconds the race waits for the enemy after the player finishes; after that the enemy's
	/// time is estimated from its speed.
	/// </summary>
	public float enemyWaitLimit = 5f;
	/// <summary>
	/// The inactive object holding RaceResultsController; activating it shows the results.
	/// </summary>
	public GameObject raceResults;

	/// <summary>
	/// Player's progress along the track, 0 at the spawn point to 1 at the finish line.
	/// </summary>
	[NonSerialized]
	public float distancePlayer;

	private const float MPS_TO_MPH = 2.23694f;

	private float countdownStart;
	private float startTime;
	private bool raceOver;
	private CarControl player;
	private CarControl enemy;

	/// <summary>
	/// True from the end of the countdown.
	/// </summary>
	public bool raceStarted { get { return Time.time >= startTime; } }
	/// <summary>
	/// Seconds since the start (negative during the countdown).
	/// </summary>
	public float raceTime { get { return Time.time - startTime; } }
	/// <summary>
	/// Countdown progress, 0 when the scene loads to 1 at the start.
	/// </summary>
	public float countdownRatio {
		get {
			if (countdownTime <= 0f) {
				return 1f;
			}
			return Mathf.Clamp01 ((Time.time - countdownStart) / countdownTime);
		}
	}

	void Awake ()
	{
		Time.timeScale = ConstantValues.GAMEPLAY_DELTATIME;
		countdownStart = Time.time;
		startTime = countdownStart + countdownTime;

		// The race's own results start clean.
		PersistentValues values = Singleton<PersistentValues>.Instance;
		values.playerTime = 0f;
		values.enemyTime = 0f;
		values.player60Time = 0f;
		values.player100Time = 0f;
		values.enemy60Time = 0f;
		values.enemy100Time = 0f;
		values.playerLastVelocity = 0f;
		values.enemyLastVelocity = 0f;
		values.nitroUsed = false;
		values.allPerfectShifts = true;
		values.lastShiftWasPerfect = false;
		values.perfectShifts = 0;
		values.hasPerfecStart = false;
		values.PerfectShiftCounter = 0;
		values.GoodShiftCounter = 0;
	}

	void Start ()
	{
		findCars ();
	}

	void Update ()
	{
		if (raceOver) {
			return;
		}
		if (player == null) {
			findCars ();
			if (player == null) {
				return;
			}
		}

		distancePlayer = Mathf.Clamp01 (player.Distance / trackLength);

		if (!player.Finished) {
			return;
		}
		if (enemy == null || enemy.Finished || raceTime >= player.FinishTime + enemyWaitLimit) {
			endRace ();
		}
	}

	private void findCars ()
	{
		GameObject playerObject = GameObject.FindGameObjectWithTag ("Player");
		if (playerObject != null) {
			player = playerObject.GetComponent<CarControl> ();
		}
		GameObject enemyObject = GameObject.FindGameObjectWithTag ("Enemy");
		if (enemyObject != null) {
			enemy = enemyObject.GetComponent<CarControl> ();
		}
	}

	private void endRace ()
	{
		raceOver = true;
		PersistentValues values = Singleton<PersistentValues>.Instance;

		values.playerTime = player.FinishTime;
		values.player60Time = player.Time60;
		values.player100Time = player.Time100;
		values.playerLastVelocity = player.TopSpeed;

		if (enemy != null) {
			if (enemy.Finished) {
				values.enemyTime = enemy.FinishTime;
			} else {
				// Still on the track: the rest of the way at its present speed (at least 1 m/s).
				float speed = Mathf.Max (enemy.Speed / MPS_TO_MPH, 1f);
				values.enemyTime = raceTime + (trackLength - enemy.Distance) / speed;
			}
			values.enemy60Time = enemy.Time60;
			values.enemy100Time = enemy.Time100;
			values.enemyLastVelocity = enemy.TopSpeed;
		} else {
			// No opponent (early tutorial): the player wins.
			values.enemyTime = float.MaxValue;
		}

		values.comingFromGameplay = true;

		if (raceResults != null) {
			raceResults.SetActive (true);
		}
	}
}
