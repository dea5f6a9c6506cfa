/*
 * Holds one car's base specification as a Unity asset and can recompute BasePower from it. The
 * specification covers torque, maximum RPM, up to seven gear ratios, grip, weight, nitro values
 * and several per-slot tuning values. calculatePower first builds the gear list through
 * calculateGearRatio. It then combines a tier constant, torque plus maximum RPM, and a weighted
 * sum of the ratios, and overwrites the stored BasePower with the result.
 */
using System;
using UnityEngine;

[Serializable]
public class ScriptableBaseStats : ScriptableObject
{
    [ShowOnly]
    public string Name;
    [ShowOnly]
    public string CarName;
    [ShowOnly]
    public string CarLargeName;

    public int Mark;
    public int ID;
    public int ExcelID;
    public int Tier;
    public int maxVelocity;

    public float BasePower;
    public int BaseGrip;
    public int BaseWeigth;
    public float BaseTransmition;
    public float BaseNitrousPower;
    public float BaseNitrousDuration;

    /// <summary>
    /// nM and RPMmax are added together as ints in calculatePower before any float scaling.
    /// </summary>
    public int nM, RPMmax;

    public float gearbox1 = 0;
    public float gearbox2 = 0;
    public float gearbox3 = 0;
    public float gearbox4 = 0;
    public float gearbox5 = 0;
    public float gearbox6 = 0;
    public float gearbox7 = 0;
    public string wheeldrive;
    public int wheelbase = 0;
    public string suspension;

    public float timeData;
    public float idealRatio1;
    public float idealRatio2;
    public float idealRatio3;
    public float idealRatio4;
    public float idealRatio5;
    public float idealRatio6;
    public float idealRatio7;
    public float idealRatio8;

    public float lightsRange1;
    public float lightsRange2;
    public float lightsRange3;
    public float lightsRange4;
    public float lightsRange5;
    public float lightsRange6;
    public float lightsRange7;
    public float lightsRange8;

    public float perfectTolerance1;
    public float perfectTolerance2;
    public float perfectTolerance3;
    public float perfectTolerance4;
    public float perfectTolerance5;
    public float perfectTolerance6;
    public float perfectTolerance7;
    public float perfectTolerance8;

    /// <summary>
    /// The array length is set by the highest non-zero gearbox field, and each non-zero gear is
    /// written to its own slot, so gaps stay 0. For example, gearbox1 3.2, gearbox2 0 and gearbox3
    /// 1.4 give [3.2, 0, 1.4]. With every gearbox at 0 the length is 0 and an empty array is
    /// returned.
    /// </summary>
    private float[] calculateGearRatio()
    {
        float[] TotalGears = null;
        int RatioNumb = 0;

        if (gearbox7 != 0)
        {
            RatioNumb = 7;
        }
        else if (gearbox6 != 0)
        {
            RatioNumb = 6;
        }
        else if (gearbox5 != 0)
        {
            RatioNumb = 5;
        }
        else if (gearbox4 != 0)
        {
            RatioNumb = 4;
        }
        else if (gearbox3 != 0)
        {
            RatioNumb = 3;
        }
        else if (gearbox2 != 0)
        {
            RatioNumb = 2;
        }
        else if (gearbox1 != 0)
        {
            RatioNumb = 1;
        }

        // Resizing the null reference allocates a new zero-filled array of RatioNumb entries,
        // which is why unset gaps read as 0.
        Array.Resize(ref TotalGears, RatioNumb);

        if (gearbox1 != 0)
        {
            TotalGears.SetValue(gearbox1, 0);
        }
        if (gearbox2 != 0)
        {
            TotalGears.SetValue(gearbox2, 1);
        }
        if (gearbox3 != 0)
        {
            TotalGears.SetValue(gearbox3, 2);
        }
        if (gearbox4 != 0)
        {
            TotalGears.SetValue(gearbox4, 3);
        }
        if (gearbox5 != 0)
        {
            TotalGears.SetValue(gearbox5, 4);
        }
        if (gearbox6 != 0)
        {
            TotalGears.SetValue(gearbox6, 5);
        }
        if (gearbox7 != 0)
        {
            TotalGears.SetValue(gearbox7, 6);
        }
        return TotalGears;
    }

    public void calculatePower()
    {
        float[] TotalGears = calculateGearRatio();

        // Any Tier other than 2 or 3 keeps the 0.01 default.
        float constante = 0.01f;
        if (Tier == 1)
        {
            constante = 0.01f;
        }
        else if (Tier == 2)
        {
            constante = 0.012f;
        }
        else if (Tier == 3)
        {
            constante = 0.016f;
        }

        // Each ratio is divided by its one-based gear number, so higher gears weigh less. Ratios
        // 3.0, 2.0 and 1.5 sum to 3 + 1 + 0.5 = 4.5. With nM 300, RPMmax 7000 and Tier 2,
        // BasePower = 0.012 × 7300 × 4.5 = 394.2. An empty gear list gives a sum of 0, and so
        // BasePower 0.
        float somaDasRelacoes = 0f;
        for (int i = 0; i <= TotalGears.Length - 1; i++)
        {
            somaDasRelacoes += TotalGears[i] / (i + 1);
        }

        BasePower = constante * (nM + RPMmax) * somaDasRelacoes;
    }
}
