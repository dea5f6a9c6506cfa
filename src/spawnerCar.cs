/*
 * Base class for spawners that fills a car's CarStats from a ScriptableCar and then calls
 * CarControl.reInitStats. The three wrapper methods ask the ScriptableCar for a variant with one
 * upgrade, custom levels or maximum upgrades, and pass it to chargeStatsWithFittedUpgrades. That
 * method first runs chargeBaseStats and then overwrites the upgradeable values. chargeBaseStats
 * loads the shared penalty curves, builds the gear and tolerance arrays from numbered fields, and
 * sets weight, grip, engine, nitro, drive and suspension. The car must carry both CarStats and
 * CarControl.
 */
using UnityEngine;
using System;

public class spawnerCar : MonoBehaviour 
{
		/// <summary>
		/// The variant returned by getCarWithOneUpgrade goes through the same fitted path, so the
		/// stats reflect that single upgrade.
		/// </summary>
		protected void chargeStatsOneUpgrade (GameObject car, ScriptableCar data, BaseUpgrade.TYPE upgrade, int level)
		{
				chargeStatsWithFittedUpgrades (car, data.getCarWithOneUpgrade (upgrade, level));
		}
		
		protected void chargeStatsCustomUpgrades (GameObject car, ScriptableCar data, int bodylvl, int enginelvl, int intakelvl, int nitrolvl, int tireslvl, int transmisionlvl, int turbolvl)
		{
				chargeStatsWithFittedUpgrades (car, data.getCarWithCustomUpgrades (bodylvl, enginelvl, intakelvl, nitrolvl, tireslvl, transmisionlvl, turbolvl));
		}
		
		protected void chargeStatsAllUpgrades (GameObject car, ScriptableCar data)
		{
				chargeStatsWithFittedUpgrades (car, data.getCarWithMaxUpgrades ());
		}
		
		protected void chargeCurves (CarStats stats)
		{
				// Loads the shared curves asset on every call; the as-cast gives null if the asset
				// at that path is another type.
				curvesForCars curvesObj = Resources.Load (ConstantValues.CURVES_PATH) as curvesForCars;

				stats.setCurveForEarlyShift (curvesObj.curveForEarlyShiftPenalization);
				stats.setCurveForEarlyStart (curvesObj.curveForEarlyStartPenalization);
				stats.setCurveForLateShift (curvesObj.curveForLateShiftPenalization);
				stats.setCurveForLateStart (curvesObj.curveForLateStartPenalization);
				stats.setCurveForLigthsOpacity (curvesObj.curveForLightsShaderOpacity);
		}
		
		protected void chargeBaseStats (GameObject car, ScriptableCar data)
	{
		CarStats stats = car.GetComponent<CarStats> ();
		
		
		
		chargeCurves (stats);
		
		stats.Weight = data.BaseStats.BaseWeigth;
		
		stats.carName = data.CarName + " no Upgrades";
		
		// The array length is the highest-numbered non-zero field; e.g. gearbox1 to 5 set and 6
		// and 7 zero gives 5. A zero lower field is skipped, so its slot keeps what Array.Resize
		// kept from the existing array, or 0 for a new slot.
		int gbSize = 0;
		
		if (data.BaseStats.gearbox7 != 0) {
			gbSize = 7;} else if (data.BaseStats.gearbox6 != 0) {
			gbSize = 6;} else if (data.BaseStats.gearbox5 != 0) {
			gbSize = 5;} else if (data.BaseStats.gearbox4 != 0) {
			gbSize = 4;} else if (data.BaseStats.gearbox3 != 0) {
			gbSize = 3;} else if (data.BaseStats.gearbox2 != 0) {
			gbSize = 2;} else if (data.BaseStats.gearbox1 != 0) {
			gbSize = 1;}
		
		// With every gear field zero the length is 0 and the array becomes empty.
		Array.Resize<float> (ref stats.GearRatio, gbSize);
		
		if (data.BaseStats.gearbox1 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox1, 0);}
		if (data.BaseStats.gearbox2 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox2, 1);}
		if (data.BaseStats.gearbox3 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox3, 2);}
		if (data.BaseStats.gearbox4 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox4, 3);}
		if (data.BaseStats.gearbox5 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox5, 4);}
		if (data.BaseStats.gearbox6 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox6, 5);}
		if (data.BaseStats.gearbox7 != 0) {
			stats.GearRatio.SetValue (data.BaseStats.gearbox7, 6);}
		
		// Same scheme as the gearbox, with up to eight light tolerance slots.
		int lightSize = 0;
		
		if (data.BaseStats.lightsRange8 != 0) {
			lightSize = 8;} else if (data.BaseStats.lightsRange7 != 0) {
			lightSize = 7;} else if (data.BaseStats.lightsRange6 != 0) {
			lightSize = 6;} else if (data.BaseStats.lightsRange5 != 0) {
			lightSize = 5;} else if (data.BaseStats.lightsRange4 != 0) {
			lightSize = 4;} else if (data.BaseStats.lightsRange3 != 0) {
			lightSize = 3;} else if (data.BaseStats.lightsRange2 != 0) {
			lightSize = 2;} else if (data.BaseStats.lightsRange1 != 0) {
			lightSize = 1;}
		
		Array.Resize<float> (ref stats.IdealRatioToleranceForLights, lightSize);
		
		if (data.BaseStats.lightsRange1 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange1, 0);}
		if (data.BaseStats.lightsRange2 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange2, 1);}
		if (data.BaseStats.lightsRange3 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange3, 2);}
		if (data.BaseStats.lightsRange4 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange4, 3);}
		if (data.BaseStats.lightsRange5 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange5, 4);}
		if (data.BaseStats.lightsRange6 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange6, 5);}
		if (data.BaseStats.lightsRange7 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange7, 6);}
		if (data.BaseStats.lightsRange8 != 0) {
			stats.IdealRatioToleranceForLights.SetValue (data.BaseStats.lightsRange8, 7);}
		
		// Same scheme for the ideal shift ratios, up to eight slots.
		int idealRatioSize = 0;
		
		if (data.BaseStats.idealRatio8 != 0) {
			idealRatioSize = 8;} else if (data.BaseStats.idealRatio7 != 0) {
			idealRatioSize = 7;} else if (data.BaseStats.idealRatio6 != 0) {
			idealRatioSize = 6;} else if (data.BaseStats.idealRatio5 != 0) {
			idealRatioSize = 5;} else if (data.BaseStats.idealRatio4 != 0) {
			idealRatioSize = 4;} else if (data.BaseStats.idealRatio3 != 0) {
			idealRatioSize = 3;} else if (data.BaseStats.idealRatio2 != 0) {
			idealRatioSize = 2;} else if (data.BaseStats.idealRatio1 != 0) {
			idealRatioSize = 1;}
		
		Array.Resize<float> (ref stats.IdealRatio, idealRatioSize);

		if (data.BaseStats.idealRatio1 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio1, 0);}
		if (data.BaseStats.idealRatio2 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio2, 1);}
		if (data.BaseStats.idealRatio3 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio3, 2);}
		if (data.BaseStats.idealRatio4 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio4, 3);}
		if (data.BaseStats.idealRatio5 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio5, 4);}
		if (data.BaseStats.idealRatio6 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio6, 5);}
		if (data.BaseStats.idealRatio7 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio7, 6);}
		if (data.BaseStats.idealRatio8 != 0) {
			stats.IdealRatio.SetValue (data.BaseStats.idealRatio8, 7);}
		
		// Same scheme for the perfect-shift tolerances, up to eight slots.
		int perfectTol = 0;
		
		if (data.BaseStats.perfectTolerance8 != 0) {
			perfectTol = 8;} else if (data.BaseStats.perfectTolerance7 != 0) {
			perfectTol = 7;} else if (data.BaseStats.perfectTolerance6 != 0) {
			perfectTol = 6;} else if (data.BaseStats.perfectTolerance5 != 0) {
			perfectTol = 5;} else if (data.BaseStats.perfectTolerance4 != 0) {
			perfectTol = 4;} else if (data.BaseStats.perfectTolerance3 != 0) {
			perfectTol = 3;} else if (data.BaseStats.perfectTolerance2 != 0) {
			perfectTol = 2;} else if (data.BaseStats.perfectTolerance1 != 0) {
			perfectTol = 1;}
		
		Array.Resize<float> (ref stats.IdealRatioToleranceForPerfect, perfectTol);

		if (data.BaseStats.perfectTolerance1 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance1, 0);}
		if (data.BaseStats.perfectTolerance2 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance2, 1);}
		if (data.BaseStats.perfectTolerance3 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance3, 2);}
		if (data.BaseStats.perfectTolerance4 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance4, 3);}
		if (data.BaseStats.perfectTolerance5 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance5, 4);}
		if (data.BaseStats.perfectTolerance6 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance6, 5);}
		if (data.BaseStats.perfectTolerance7 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance7, 6);}
		if (data.BaseStats.perfectTolerance8 != 0) {
			stats.IdealRatioToleranceForPerfect.SetValue (data.BaseStats.perfectTolerance8, 7);}
		
		// Scales the value already on CarStats, not one taken from data; e.g. 0.1 becomes 0.15,
		// and each further call multiplies again.
		stats.IdealRatioToleranceForGood *= 1.5f;
		
		// Slot 0 is widened by 2.5 and the rest by 1.25; e.g. [0.02, 0.04] becomes [0.05, 0.05].
		for (int i = 1; i < stats.IdealRatioToleranceForPerfect.Length; i++) {
			stats.IdealRatioToleranceForPerfect [i] *= 1.25f;
		}
				stats.IdealRatioToleranceForPerfect [0] *= 2.5f;
		
		
		stats.Grip = data.BaseStats.BaseGrip;
		// MaxSpeed comes from maxVelocityInRace, not from BaseStats, and the same value is copied
		// to MaxVelocityInRace below.
		stats.MaxSpeed = data.maxVelocityInRace;
		stats.EngineTorque = data.BaseStats.nM;
		stats.MaxEngineRPM = data.BaseStats.RPMmax;
		
		stats.Transmition = data.BaseStats.BaseTransmition;
		// Runs after Transmition is assigned; chargeStatsWithFittedUpgrades calls it again after
		// replacing Transmition.
		stats.setShiftPenalizationTime ();
		
		stats.NitrousPower = data.BaseStats.BaseNitrousPower;
		stats.NitrousDuration = data.BaseStats.BaseNitrousDuration;
		
		// Any suspension string other than "rear" counts as front movement.
		if (data.BaseStats.suspension == "rear") {
			stats.FrontMovement = false;
		} else {
			stats.FrontMovement = true;
		}
		
		// A wheeldrive string other than front, rear or both leaves both flags as they already
		// were.
		if (data.BaseStats.wheeldrive == "front") {
			stats.FrontWheelDrive = true;
			stats.RearWheelDrive = false;
		} else if (data.BaseStats.wheeldrive == "rear") {
			stats.FrontWheelDrive = false;
			stats.RearWheelDrive = true;
		} else if (data.BaseStats.wheeldrive == "both") {
			stats.FrontWheelDrive = true;
			stats.RearWheelDrive = true;
		}
		
		stats.WheelBase = data.BaseStats.wheelbase;
		
		stats.MaxVelocityInRace = data.maxVelocityInRace;
		
		// Pushes the base stats into CarControl; the fitted path calls it again with the upgraded
		// values.
		car.GetComponent<CarControl> ().reInitStats ();
	}
	
	/// <summary>
	/// Base stats must be loaded first, because only they set the curves, arrays, drive and
	/// wheelbase. calculateCarStats then fills the upgraded values copied below. The name lists
	/// each upgrade type's fitted stage, e.g. "B1 E2 I0 N0 T1 TR0 TB0".
	/// </summary>
	protected void chargeStatsWithFittedUpgrades (GameObject car, ScriptableCar data)
	{
		chargeBaseStats (car, data);
		data.calculateCarStats ();
		CarStats stats = car.GetComponent<CarStats> ();
		
		stats.Weight = data.upgradedWeigth;
		stats.carName = data.CarName + " Fitted Upgrades: B" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.BODY) +
				" E" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.ENGINE) +
				" I" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.INTAKE) +
				" N" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.NITRO) +
				" T" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.TIRES) +
				" TR" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.TRANSMISION) +
				" TB" +
				data.getFittedUpgradeStage (BaseUpgrade.TYPE.TURBO);

		// The upgraded grip is rounded to the nearest whole number, e.g. 7.6 gives 8.
		stats.Grip = Mathf.RoundToInt (data.upgradedGrip);
		
		
		stats.EngineTorque = data.upgradednM;
		
		stats.MaxEngineRPM = data.upgradedRPMmax;
		
		stats.Transmition = data.upgradedTransmition;
		
		stats.NitrousDuration = data.nitroBoostDuration;
		stats.NitrousPower = data.nitroBoostPower;
		// Runs again now that Transmition and the nitro values are replaced.
		stats.setShiftPenalizationTime ();
		
		car.GetComponent<CarControl> ().reInitStats ();
	}
   
}
