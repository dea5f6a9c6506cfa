using UnityEngine;

/// <summary>
/// Physical stats of a race car, on the car prefab next to CarControl. spawnerCar fills them from
/// the car's ScriptableCar and then calls CarControl.reInitStats, which copies them.
/// Units: Weight kg, Grip tyre friction = 0.5 + Grip / 1000, EngineTorque Nm, MaxEngineRPM rpm,
/// Transmition shift time in ms, MaxSpeed / MaxVelocityInRace mph, NitrousPower extra torque
/// fraction (0.2 = +20%), NitrousDuration s. Gear ratios are per gear (index = gear - 1).
/// IdealRatio holds RPM / MaxEngineRPM values: index 0 is the launch, index g the shift out of
/// gear g; the tolerances are ratio distances around it.
/// </summary>
public class CarStats : MonoBehaviour
{
	public string carName;

	public int Weight = 1300;
	public int Grip = 300;
	public int MaxSpeed;
	public int EngineTorque = 300;
	public int MaxEngineRPM = 7000;
	public int WheelBase;
	public int MaxVelocityInRace;

	public float Transmition = 400f;
	public float NitrousPower;
	public float NitrousDuration;

	public bool FrontMovement = true;
	public bool FrontWheelDrive;
	public bool RearWheelDrive = true;

	public float[] GearRatio = new float[0];
	public float[] IdealRatio = new float[0];
	public float[] IdealRatioToleranceForLights = new float[0];
	public float[] IdealRatioToleranceForPerfect = new float[0];
	/// <summary>
	/// Half width of the good window around the ideal ratio, for every gear and the launch.
	/// spawnerCar widens it by half on spawn.
	/// </summary>
	public float IdealRatioToleranceForGood = 0.1f;

	private float shiftPenalizationTime = 0.4f;
	private AnimationCurve curveForEarlyShift;
	private AnimationCurve curveForEarlyStart;
	private AnimationCurve curveForLateShift;
	private AnimationCurve curveForLateStart;
	private AnimationCurve curveForLigthsOpacity;

	/// <summary>
	/// Seconds without drive for every gear change, from Transmition (ms), at least 0.05 s.
	/// </summary>
	public float ShiftPenalizationTime { get { return shiftPenalizationTime; } }
	public AnimationCurve CurveForEarlyShift { get { return curveForEarlyShift; } }
	public AnimationCurve CurveForEarlyStart { get { return curveForEarlyStart; } }
	public AnimationCurve CurveForLateShift { get { return curveForLateShift; } }
	public AnimationCurve CurveForLateStart { get { return curveForLateStart; } }
	public AnimationCurve CurveForLigthsOpacity { get { return curveForLigthsOpacity; } }

	public void setShiftPenalizationTime ()
	{
		shiftPenalizationTime = Transmition / ConstantValues.GEARBOX_MODIFIER;
		if (shiftPenalizationTime < 0.05f) {
			shiftPenalizationTime = 0.05f;
		}
	}

	public void setCurveForEarlyShift (AnimationCurve curve)
	{
		curveForEarlyShift = curve;
	}

	public void setCurveForEarlyStart (AnimationCurve curve)
	{
		curveForEarlyStart = curve;
	}

	public void setCurveForLateShift (AnimationCurve curve)
	{
		curveForLateShift = curve;
	}

	public void setCurveForLateStart (AnimationCurve curve)
	{
		curveForLateStart = curve;
	}

	public void setCurveForLigthsOpacity (AnimationCurve curve)
	{
		curveForLigthsOpacity = curve;
	}
}
