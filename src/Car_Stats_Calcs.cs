/*
 * Static formulas turning a car's base stats and fitted upgrades into power, weight, grip and
 * transmission figures. Power comes from torque, top RPM, a tier multiplier and a gear factor
 * built by calculateGearRatio, and each upgrade's power reuses calculatePower with the upgrade's
 * Value as torque. The upgrade methods share a stage convention: -2 asks the car for its fitted
 * stage, -1 means nothing fitted, and any other value indexes the matching upgrade array.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public static class Car_Stats_Calcs {

    /// <summary>
    /// With gears, power = tier multiplier × (nM + RPMmax) × the sum of gear[i]/(i+1). Example: nM
    /// 300, RPMmax 6000, gears {3, 2, 1}, tier 2 gives 0.012 × 6300 × 4.333 ≈ 327.6 before
    /// rounding.
    /// </summary>
    public static float calculatePower(int nM, int RPMmax, float[] GearRatio,
        [Optional][DefaultParameterValue(1)]int Tier, [Optional][DefaultParameterValue(MathVeltenix.RoundCriteria.notRound)] MathVeltenix.RoundCriteria roundCriteria)
    {
        if (GearRatio == null)
        {
            // Without gears the formula differs and uses integer math, so 250 × 6100 / 10000
            // yields 152, not 152.5.
            return ((nM * RPMmax) / 10000);
        }

        // Tiers other than 1 to 3 keep the tier-1 multiplier.
        float multiplicador = 1.0f / 100;
        if (Tier == 1) { multiplicador = 1.0f / 100; }
        else if (Tier == 2) { multiplicador = 1.2f / 100; }
        else if (Tier == 3) { multiplicador = 1.6f / 100; }

        float GearFactor = 0;
        // An empty gear array leaves the factor at 0, so the product is zero before rounding.
        for (int i = 0; i <= GearRatio.Length - 1; i++)
        {
            GearFactor = GearFactor + ((GearRatio[i]) / (i + 1));
        }

        return MathVeltenix.round(multiplicador * (nM + RPMmax) * GearFactor, roundCriteria);
    }

    public static float calculateUpgradePower(ScriptableCar car, [Optional][DefaultParameterValue(-2)] int engineStage, [Optional][DefaultParameterValue(-2)] int intakeStage, [Optional][DefaultParameterValue(-2)] int turboStage, 
        [Optional][DefaultParameterValue(MathVeltenix.RoundCriteria.notRound)] MathVeltenix.RoundCriteria roundCriteria)
    {
        // Base power uses the car's own torque and RPM; the upgrades below reuse the same gearbox
        // and tier.
        float basePower = calculatePower(car.BaseStats.nM, car.BaseStats.RPMmax, Car_Stats_Calcs.calculateGearRatio(car.BaseStats), car.BaseStats.Tier, roundCriteria);
        
        // -2 resolves to the fitted engine stage; intake and turbo follow the same pattern.
        if (engineStage == -2) { engineStage = car.getFittedUpgradeStage(BaseUpgrade.TYPE.ENGINE); }
        float engine;
        // An upgrade's Value is cast to int and used as torque, and that int times the truncated
        // RPM modifier is passed as RPM.
        if (engineStage == -1) { engine = 0; }
        else { engine = calculatePower((int)car.Upgrade_values.EngineUpgrades[engineStage].Value, 
                                            (int)car.Upgrade_values.EngineUpgrades[engineStage].Value * (int)ConstantValues.RPM_MODIFIER_FOR_UPDATES_VALUES, 
                                            Car_Stats_Calcs.calculateGearRatio(car.BaseStats), car.BaseStats.Tier, roundCriteria); }
        
        if (intakeStage == -2) { intakeStage = car.getFittedUpgradeStage(BaseUpgrade.TYPE.INTAKE); }
        float intake;
        if (intakeStage == -1) { intake = 0; }
        else { intake = calculatePower((int)car.Upgrade_values.IntakeUpgrades[intakeStage].Value, 
                                            (int)car.Upgrade_values.IntakeUpgrades[intakeStage].Value * (int)ConstantValues.RPM_MODIFIER_FOR_UPDATES_VALUES, 
                                            Car_Stats_Calcs.calculateGearRatio(car.BaseStats), car.BaseStats.Tier, roundCriteria); }

        if (turboStage == -2) { turboStage = car.getFittedUpgradeStage(BaseUpgrade.TYPE.TURBO); }
            float turbo;
        if (turboStage == -1) { turbo = 0; }
        else { turbo = calculatePower((int)car.Upgrade_values.TurboUpgrades[turboStage].Value, 
                                            (int)car.Upgrade_values.TurboUpgrades[turboStage].Value * (int)ConstantValues.RPM_MODIFIER_FOR_UPDATES_VALUES, 
                                            Car_Stats_Calcs.calculateGearRatio(car.BaseStats), car.BaseStats.Tier, roundCriteria); }
            
        // Unfitted upgrades contribute 0 to the sum.
        return basePower + engine + intake + turbo;
    }

    /// <summary>
    /// Body upgrades subtract from base weight; each term is rounded by the criterion and truncated
    /// to int before subtracting.
    /// </summary>
    public static int calculateUpgradeWeight(ScriptableCar car, [Optional][DefaultParameterValue(-2)] int stage, 
        [Optional][DefaultParameterValue (MathVeltenix.RoundCriteria.ToNearest)] MathVeltenix.RoundCriteria roundCriteria)
    {
        // An unrounded criterion is still honoured, but a warning naming the car is logged.
        if (roundCriteria == MathVeltenix.RoundCriteria.notRound) { Debug.LogWarning("Upgrade Weight: Debería redondear con algun criterio: " + car.BaseStats.CarName); }
        if (stage == -2) { stage = car.getFittedUpgradeStage(BaseUpgrade.TYPE.BODY); }
        if (stage == -1) 
        { 
            return (int)MathVeltenix.round(car.BaseStats.BaseWeigth, roundCriteria); 
        }

        int finalWeigth = (int)MathVeltenix.round(car.BaseStats.BaseWeigth, roundCriteria) - (int)MathVeltenix.round(car.Upgrade_values.BodyUpgrades[stage].Value, roundCriteria);
        return finalWeigth;
    }
    public static float calculateUpgradeGrip(ScriptableCar car, [Optional][DefaultParameterValue(-2)] int stage, 
        [Optional][DefaultParameterValue(MathVeltenix.RoundCriteria.ToNearest)] MathVeltenix.RoundCriteria roundCriteria)
    {
        if (stage == -2) { stage = car.getFittedUpgradeStage(BaseUpgrade.TYPE.TIRES); }
        if (stage == -1) 
        { 
            return MathVeltenix.round(car.BaseStats.BaseGrip, roundCriteria);
        }
        
        // Unlike the unfitted branch, this sums int-truncated terms, so the result is always
        // whole.
        float finalGrip = (int)MathVeltenix.round(car.BaseStats.BaseGrip, roundCriteria) + (int)MathVeltenix.round(car.Upgrade_values.TiresUpgrades[stage].Value, roundCriteria);
        return finalGrip;
    }
    public static float calculateUpgradeTransmission(ScriptableCar car, [Optional][DefaultParameterValue(-2)] int stage, 
        [Optional][DefaultParameterValue(MathVeltenix.RoundCriteria.notRound)] MathVeltenix.RoundCriteria roundCriteria)
    {
        if (stage == -2) { stage = car.getFittedUpgradeStage(BaseUpgrade.TYPE.TRANSMISION); }
        if (stage == -1) 
        { 
            return MathVeltenix.round(car.BaseStats.BaseTransmition, roundCriteria);
        }

        // Transmission upgrades lower the base value, as body upgrades do for weight.
        float finalTransmission = (int)MathVeltenix.round(car.BaseStats.BaseTransmition, roundCriteria) - (int)MathVeltenix.round(car.Upgrade_values.TransmitionUpgrades[stage].Value, roundCriteria);
        return finalTransmission;
    }
    /// <summary>
    /// Sizes the array by the highest non-zero gearbox field and puts each non-zero gear at its
    /// index; zero gears below the top stay 0, e.g. gears 1, 2 and 4 set give length 4 with slot 2
    /// at 0.
    /// </summary>
    public static float[] calculateGearRatio(ScriptableBaseStats BaseStats)
    {
        float[] gears = null;
        int n = 0;
        if (BaseStats.gearbox7 != 0) n = 7;
        else if (BaseStats.gearbox6 != 0) n = 6;
        else if (BaseStats.gearbox5 != 0) n = 5;
        else if (BaseStats.gearbox4 != 0) n = 4;
        else if (BaseStats.gearbox3 != 0) n = 3;
        else if (BaseStats.gearbox2 != 0) n = 2;
        else if (BaseStats.gearbox1 != 0) n = 1;

        // Resize on a null reference allocates a new array; with all gears zero it is empty, not
        // null, so calculatePower takes the gear-factor path.
        System.Array.Resize(ref gears, n);
        if (BaseStats.gearbox1 != 0) gears.SetValue(BaseStats.gearbox1, 0);
        if (BaseStats.gearbox2 != 0) gears.SetValue(BaseStats.gearbox2, 1);
        if (BaseStats.gearbox3 != 0) gears.SetValue(BaseStats.gearbox3, 2);
        if (BaseStats.gearbox4 != 0) gears.SetValue(BaseStats.gearbox4, 3);
        if (BaseStats.gearbox5 != 0) gears.SetValue(BaseStats.gearbox5, 4);
        if (BaseStats.gearbox6 != 0) gears.SetValue(BaseStats.gearbox6, 5);
        if (BaseStats.gearbox7 != 0) gears.SetValue(BaseStats.gearbox7, 6);
        return gears;
    }
    
    

}
