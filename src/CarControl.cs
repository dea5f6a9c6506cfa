using System;
using UnityEngine;

/// <summary>
/// Drives one car down the strip. Each frame after the start it turns the stats copied from
/// CarStats (torque, RPM limit, gear ratios, weight, grip, nitro) into RPM, speed and distance,
/// moving the car along z. The launch and every shift are judged against IdealRatio: perfect and
/// good inside their windows, early below and late above, with the penalties of the curves.
/// The player's HUD calls Shift and Nitro; on the enemy CarControlCIA calls them.
/// </summary>
public class CarControl : MonoBehaviour
{
	public const int SHIFT_PERFECT = 0;
	public const int SHIFT_GOOD = 1;
	public const int SHIFT_EARLY = 2;
	public const int SHIFT_LATE = 3;

	public delegate void GearChange (int state, int gear);

	/// <summary>
	/// Raised with gear 0 when the car leaves the line at the start and with the new gear after
	/// each shift. state is one of the SHIFT_ values.
	/// </summary>
	public event GearChange OnGearChange;

	/// <summary>
	/// Speed in mph.
	/// </summary>
	[NonSerialized]
	public float Speed;
	[NonSerialized]
	public bool usingNitro;

	private const float FINAL_DRIVE = 3.7f;
	private const float WHEEL_RADIUS = 0.33f;
	private const float DRIVE_EFFICIENCY = 0.85f;
	private const float AIR_DRAG = 0.4f;
	private const float ROLLING_RESISTANCE = 0.015f;
	private const float GRAVITY = 9.81f;
	private const float MPS_TO_MPH = 2.23694f;
	private const float IDLE_RATIO = 0.1f;
	private const float PENALTY_DRIVE_FACTOR = 0.5f;
	private const float BRAKE_AFTER_FINISH = 6f;
	// How fast the needle climbs into the red while the engine sits on the limiter (ratio per second).
	private const float OVER_REV_RATE = 0.5f;
	private const float OVER_REV_MAX = 0.5f;

	private timerScript timer;

	// Stats copied by reInitStats.
	private float engineTorque;
	private float maxEngineRPM;
	private float[] gearRatio;
	private float[] idealRatio;
	private float[] perfectTolerance;
	private float goodTolerance;
	private float mass;
	private float gripForce;
	private float maxSpeed;
	private float shiftTime;
	private float nitroPower;
	private float nitroDuration;
	private AnimationCurve earlyShiftCurve, lateShiftCurve, earlyStartCurve, lateStartCurve;

	// Race state.
	private bool launchLocked;
	private int launchState;
	private float launchDeviation;
	private float launchRatio;
	private bool launched;
	private int gear = 1;
	private float velocity;
	private float distance;
	private float rpmRatio = IDLE_RATIO;
	private float overRev;
	private float shiftTimer;
	private float penaltyTimer;
	private float nitroTimer;
	private bool nitroFired;
	private bool finished;
	private float finishTime;
	private float time60;
	private float time100;
	private float topSpeed;
	private int shiftsMade;

	/// <summary>
	/// Metres driven since the spawn point.
	/// </summary>
	public float Distance { get { return distance; } }
	/// <summary>
	/// The rev needle as a fraction of the RPM limit: the countdown rev before the start, then the
	/// engine RPM, climbing past 1 while the engine sits on the limiter.
	/// </summary>
	public float RPMRatio { get { return rpmRatio; } }
	public int Gear { get { return gear; } }
	public int GearCount { get { return gearRatio != null ? gearRatio.Length : 0; } }
	public bool Launched { get { return launched; } }
	public bool LaunchLocked { get { return launchLocked; } }
	public bool IsShifting { get { return shiftTimer > 0f; } }
	public bool Finished { get { return finished; } }
	/// <summary>
	/// Race seconds when the car crossed the finish line.
	/// </summary>
	public float FinishTime { get { return finishTime; } }
	/// <summary>
	/// Race seconds to 60 mph, 0 if never reached.
	/// </summary>
	public float Time60 { get { return time60; } }
	/// <summary>
	/// Race seconds to 100 mph, 0 if never reached.
	/// </summary>
	public float Time100 { get { return time100; } }
	/// <summary>
	/// Highest speed reached, in mph.
	/// </summary>
	public float TopSpeed { get { return topSpeed; } }

	/// <summary>
	/// Copies every stat from the sibling CarStats and puts the car back on the line.
	/// </summary>
	public void reInitStats ()
	{
		CarStats stats = GetComponent<CarStats> ();

		engineTorque = stats.EngineTorque;
		maxEngineRPM = stats.MaxEngineRPM > 0 ? stats.MaxEngineRPM : 7000f;
		if (stats.GearRatio != null && stats.GearRatio.Length > 0) {
			gearRatio = (float[])stats.GearRatio.Clone ();
		} else {
			gearRatio = new float[] { 1f };
		}
		idealRatio = stats.IdealRatio != null ? (float[])stats.IdealRatio.Clone () : new float[0];
		perfectTolerance = stats.IdealRatioToleranceForPerfect != null ? (float[])stats.IdealRatioToleranceForPerfect.Clone () : new float[0];
		goodTolerance = stats.IdealRatioToleranceForGood;
		mass = stats.Weight > 100 ? stats.Weight : 100f;

		// Share of the weight on the driven wheels.
		float drivenShare = 0.6f;
		if (stats.FrontWheelDrive && stats.RearWheelDrive) {
			drivenShare = 1f;
		} else if (stats.FrontWheelDrive) {
			drivenShare = 0.5f;
		}
		// Tyre friction: 0.5 plus Grip / 1000 (grip 300 gives 0.8).
		gripForce = (0.5f + stats.Grip / ConstantValues.GRIP_MODIFIER) * mass * GRAVITY * drivenShare;

		maxSpeed = stats.MaxSpeed;
		shiftTime = stats.ShiftPenalizationTime;
		nitroPower = stats.NitrousPower;
		nitroDuration = stats.NitrousDuration;

		earlyShiftCurve = stats.CurveForEarlyShift;
		lateShiftCurve = stats.CurveForLateShift;
		earlyStartCurve = stats.CurveForEarlyStart;
		lateStartCurve = stats.CurveForLateStart;

		launchLocked = false;
		launched = false;
		gear = 1;
		velocity = 0f;
		distance = 0f;
		rpmRatio = IDLE_RATIO;
		overRev = 0f;
		shiftTimer = 0f;
		penaltyTimer = 0f;
		nitroTimer = 0f;
		nitroFired = false;
		usingNitro = false;
		finished = false;
		finishTime = 0f;
		time60 = 0f;
		time100 = 0f;
		topSpeed = 0f;
		shiftsMade = 0;
		Speed = 0f;
	}

	/// <summary>
	/// The shift tap. Before the start it sets the launch RPM (judged against IdealRatio[0]);
	/// after it, it shifts up one gear, judged against IdealRatio[gear].
	/// </summary>
	public void Shift ()
	{
		if (!findTimer () || gearRatio == null) {
			return;
		}

		if (!launched) {
			if (!timer.raceStarted) {
				if (!launchLocked) {
					lockLaunch (countdownNeedle ());
				}
				return;
			}
			// A tap that comes after the start but before the car left counts as the launch.
			launch ();
			return;
		}

		if (finished || shiftTimer > 0f || gear >= gearRatio.Length) {
			return;
		}

		float ratio = engineRatio () + overRev;
		float deviation;
		int state = judge (ratio, gear, out deviation);

		// A perfect shift takes a quarter of the gearbox time; any other takes all of it plus the
		// curve of its side.
		if (state == SHIFT_PERFECT) {
			shiftTimer = shiftTime * 0.25f;
		} else if (ratio < slotValue (idealRatio, gear, 0.9f)) {
			shiftTimer = shiftTime + penalty (earlyShiftCurve, deviation);
		} else {
			shiftTimer = shiftTime + penalty (lateShiftCurve, deviation);
		}

		gear++;
		shiftsMade++;
		overRev = 0f;
		rpmRatio = Mathf.Max (engineRatio (), IDLE_RATIO);

		if (isPlayer ()) {
			PersistentValues values = Singleton<PersistentValues>.Instance;
			if (state == SHIFT_PERFECT) {
				values.PerfectShiftCounter++;
				values.perfectShifts++;
				values.lastShiftWasPerfect = true;
			} else {
				if (state == SHIFT_GOOD) {
					values.GoodShiftCounter++;
				}
				values.allPerfectShifts = false;
				values.lastShiftWasPerfect = false;
				values.perfectShifts = 0;
			}
		}

		if (OnGearChange != null) {
			OnGearChange (state, gear);
		}
	}

	/// <summary>
	/// Fires the nitro once per race, after the start, for NitrousDuration seconds.
	/// </summary>
	public void Nitro ()
	{
		if (!launched || finished || nitroFired || nitroDuration <= 0f) {
			return;
		}
		nitroFired = true;
		usingNitro = true;
		nitroTimer = nitroDuration;

		if (isPlayer ()) {
			Singleton<PersistentValues>.Instance.nitroUsed = true;
		}
	}

	void Update ()
	{
		if (!findTimer () || gearRatio == null) {
			return;
		}

		if (!launched) {
			if (!timer.raceStarted) {
				if (!launchLocked) {
					rpmRatio = countdownNeedle ();
				}
				return;
			}
			launch ();
		}

		// The first frame of the race only counts the time since the start, so the distance
		// always matches the race clock.
		float dt = Time.deltaTime;
		float raceTime = timer.raceTime;
		if (dt > raceTime) {
			dt = raceTime;
		}
		if (dt <= 0f) {
			return;
		}
		drive (dt, raceTime);
	}

	private void drive (float dt, float raceTime)
	{
		float ratio = engineRatio ();
		float force = 0f;

		if (!finished && shiftTimer <= 0f && ratio < 1f) {
			// Torque peaks at the gear's ideal ratio, the point to shift at, and falls off past it.
			float ideal = slotValue (idealRatio, gear, 0.9f);
			float torqueFactor = ratio <= ideal ? 0.6f + 0.4f * ratio / ideal : 1f - 2f * (ratio - ideal);
			float engineForce = engineTorque * torqueFactor * gearRatio [gear - 1] * FINAL_DRIVE * DRIVE_EFFICIENCY / WHEEL_RADIUS;
			if (usingNitro) {
				engineForce *= 1f + nitroPower;
			}
			force = Mathf.Min (engineForce, gripForce);
			if (penaltyTimer > 0f) {
				force *= PENALTY_DRIVE_FACTOR;
			}
		}

		float resistance = 0f;
		if (velocity > 0f) {
			resistance = AIR_DRAG * velocity * velocity + ROLLING_RESISTANCE * mass * GRAVITY;
			if (finished) {
				resistance += BRAKE_AFTER_FINISH * mass;
			}
		}

		float previousSpeed = Speed;
		velocity += (force - resistance) / mass * dt;
		if (velocity < 0f) {
			velocity = 0f;
		}
		if (maxSpeed > 0f && velocity * MPS_TO_MPH > maxSpeed) {
			velocity = maxSpeed / MPS_TO_MPH;
		}

		float step = velocity * dt;
		distance += step;
		Vector3 position = transform.position;
		transform.position = new Vector3 (position.x, position.y, position.z + step);

		Speed = velocity * MPS_TO_MPH;
		if (Speed > topSpeed) {
			topSpeed = Speed;
		}
		if (time60 <= 0f && Speed >= 60f) {
			time60 = crossingTime (previousSpeed, Speed, 60f, raceTime, dt);
		}
		if (time100 <= 0f && Speed >= 100f) {
			time100 = crossingTime (previousSpeed, Speed, 100f, raceTime, dt);
		}

		if (shiftTimer > 0f) {
			shiftTimer -= dt;
		}
		if (penaltyTimer > 0f) {
			penaltyTimer -= dt;
		}
		if (usingNitro) {
			nitroTimer -= dt;
			if (nitroTimer <= 0f) {
				usingNitro = false;
			}
		}

		// On the limiter the engine bounces just under and over 1; the needle keeps climbing.
		float engine = engineRatio ();
		if (engine >= 0.99f && shiftTimer <= 0f && !finished) {
			overRev = Mathf.Min (overRev + OVER_REV_RATE * dt, OVER_REV_MAX);
		} else {
			overRev = 0f;
		}
		rpmRatio = Mathf.Max (engine + overRev, IDLE_RATIO);

		if (!finished && distance >= timer.trackLength) {
			finished = true;
			usingNitro = false;
			// Back to the moment the line was crossed inside this frame.
			finishTime = raceTime - (distance - timer.trackLength) / velocity;
			if (shiftsMade == 0 && isPlayer ()) {
				Singleton<PersistentValues>.Instance.allPerfectShifts = false;
			}
		}
	}

	/// <summary>
	/// The car leaves the line: the launch is judged now if it was not set in the countdown.
	/// </summary>
	private void launch ()
	{
		if (!launchLocked) {
			lockLaunch (countdownNeedle ());
		}
		launched = true;
		gear = 1;

		// Below the ideal launch RPM the engine bogs, above it the wheels spin: either way the
		// drive is halved for the seconds the curve gives. A perfect launch has no penalty.
		if (launchState != SHIFT_PERFECT) {
			if (launchRatio < slotValue (idealRatio, 0, 0.9f)) {
				penaltyTimer = penalty (earlyStartCurve, launchDeviation);
			} else {
				penaltyTimer = penalty (lateStartCurve, launchDeviation);
			}
		}

		if (isPlayer ()) {
			Singleton<PersistentValues>.Instance.hasPerfecStart = launchState == SHIFT_PERFECT;
		}

		if (OnGearChange != null) {
			OnGearChange (launchState, 0);
		}
	}

	private void lockLaunch (float ratio)
	{
		launchLocked = true;
		launchRatio = ratio;
		rpmRatio = ratio;
		launchState = judge (ratio, 0, out launchDeviation);
	}

	/// <summary>
	/// Judges an RPM ratio against the ideal ratio of a slot (0 = launch, g = shift out of gear g).
	/// </summary>
	private int judge (float ratio, int slot, out float deviation)
	{
		float ideal = slotValue (idealRatio, slot, 0.9f);
		float perfect = slotValue (perfectTolerance, slot, 0.05f);
		deviation = Mathf.Abs (ratio - ideal);

		if (deviation <= perfect) {
			return SHIFT_PERFECT;
		}
		if (deviation <= goodTolerance) {
			return SHIFT_GOOD;
		}
		return ratio < ideal ? SHIFT_EARLY : SHIFT_LATE;
	}

	private static float slotValue (float[] values, int slot, float fallback)
	{
		if (values == null || values.Length == 0) {
			return fallback;
		}
		if (slot >= values.Length) {
			slot = values.Length - 1;
		}
		return values [slot];
	}

	private static float penalty (AnimationCurve curve, float deviation)
	{
		if (curve == null) {
			return 0f;
		}
		return Mathf.Max (curve.Evaluate (deviation), 0f);
	}

	private static float crossingTime (float speedBefore, float speedNow, float mark, float raceTime, float dt)
	{
		float fraction = 1f;
		if (speedNow > speedBefore) {
			fraction = (mark - speedBefore) / (speedNow - speedBefore);
		}
		float time = raceTime - dt + dt * fraction;
		return time > 0f ? time : 0.001f;
	}

	private float engineRatio ()
	{
		return velocity * gearRatio [gear - 1] * FINAL_DRIVE / WHEEL_RADIUS * 60f / (2f * Mathf.PI) / maxEngineRPM;
	}

	/// <summary>
	/// Before the start the engine revs from idle up to the limit over the countdown.
	/// </summary>
	private float countdownNeedle ()
	{
		return Mathf.Max (timer.countdownRatio, IDLE_RATIO);
	}

	private bool isPlayer ()
	{
		return gameObject.tag == "Player";
	}

	private bool findTimer ()
	{
		if (timer == null) {
			GameObject timerObject = GameObject.FindGameObjectWithTag ("Timer");
			if (timerObject == null) {
				return false;
			}
			timer = timerObject.GetComponent<timerScript> ();
		}
		return timer != null;
	}
}
