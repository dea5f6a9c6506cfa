using UnityEngine;

/// <summary>
/// AI driver of the enemy car (enabled by spawnerEnemy, disabled on the player's car). It taps
/// the sibling CarControl's Shift when the RPM reaches the ideal ratio plus a random error, and
/// fires the nitro once it reaches nitroGear.
/// </summary>
public class CarControlCIA : MonoBehaviour
{
	/// <summary>
	/// When set, every shift is made exactly at the ideal ratio.
	/// </summary>
	public bool perfectShift;
	/// <summary>
	/// When set, the launch is made exactly at the ideal ratio.
	/// </summary>
	public bool perfectStart;
	/// <summary>
	/// Largest random ratio error of a shift and of the launch.
	/// </summary>
	[SerializeField]
	private float shiftError = 0.06f;
	[SerializeField]
	private float startError = 0.08f;
	[SerializeField]
	private int nitroGear = 3;

	private CarControl control;
	private CarStats stats;
	private float shiftLateness;
	private float startLateness;
	private float target = -1f;
	private int targetGear = -1;

	/// <summary>
	/// Makes the AI worse: shifts and launch come later by these ratio amounts and scatter more.
	/// </summary>
	public void downgradeIA (float shiftDowngrade, float startDowngrade)
	{
		shiftLateness += shiftDowngrade;
		shiftError += shiftDowngrade;
		startLateness += startDowngrade;
		startError += startDowngrade;
		target = -1f;
	}

	void Update ()
	{
		if (control == null) {
			control = GetComponent<CarControl> ();
			stats = GetComponent<CarStats> ();
			if (control == null || stats == null) {
				return;
			}
		}

		if (!control.Launched) {
			if (control.LaunchLocked) {
				return;
			}
			if (targetGear != 0 || target < 0f) {
				targetGear = 0;
				target = aim (0, perfectStart, startLateness, startError);
			}
			if (control.RPMRatio >= target) {
				control.Shift ();
			}
			return;
		}

		if (control.Finished) {
			return;
		}

		if (control.Gear >= nitroGear) {
			control.Nitro ();
		}

		if (control.IsShifting || control.Gear >= control.GearCount) {
			return;
		}
		if (targetGear != control.Gear || target < 0f) {
			targetGear = control.Gear;
			target = aim (control.Gear, perfectShift, shiftLateness, shiftError);
		}
		if (control.RPMRatio >= target) {
			control.Shift ();
		}
	}

	/// <summary>
	/// The needle value this tap aims for, kept where the needle always gets (the countdown rev
	/// ends at 1; on the limiter the needle climbs to 1.5).
	/// </summary>
	private float aim (int slot, bool perfect, float lateness, float error)
	{
		float ideal = 0.9f;
		if (stats.IdealRatio != null && stats.IdealRatio.Length > 0) {
			ideal = stats.IdealRatio [slot < stats.IdealRatio.Length ? slot : stats.IdealRatio.Length - 1];
		}
		float value = ideal;
		if (!perfect) {
			value += lateness + (Random.value * 2f - 1f) * error;
		}
		return Mathf.Clamp (value, 0.1f, slot == 0 ? 0.99f : 1.4f);
	}
}
