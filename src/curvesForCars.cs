using UnityEngine;

/// <summary>
/// Penalty curves shared by every car, kept in the asset Resources/Cars/Curves. On the four
/// penalisation curves the time axis is how far the shift or launch RPM ratio was from the ideal
/// ratio (absolute difference, 0..1) and the value is the penalty in seconds.
/// </summary>
public class curvesForCars : ScriptableObject
{
	public AnimationCurve curveForEarlyShiftPenalization;
	public AnimationCurve curveForEarlyStartPenalization;
	public AnimationCurve curveForLateShiftPenalization;
	public AnimationCurve curveForLateStartPenalization;
	public AnimationCurve curveForLightsShaderOpacity;
}
