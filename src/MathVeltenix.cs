/*
 * Float helpers: a linear remap from one range to another, clamped to the target range, and
 * rounding chosen by an enum.
 */
using UnityEngine;

public static class MathVeltenix {

    public static float remapRange(float value, float from1, float to1, float from2 = 0, float to2 = 1) {
        float val;
        // Example: remapRange(5, 0, 10) gives 0.5, and remapRange(15, 0, 10) gives 1.5 before the
        // clamp lowers it to 1.
        val = ((value - from1) / (to1 - from1)) * (to2 - from2) + from2;
        val = Mathf.Clamp(val, from2, to2);
        return val;
    }

    public enum RoundCriteria {
        /// <summary>
        /// notRound takes -1, so ToFloor is 0, the enum's default value.
        /// </summary>
        notRound =-1,ToFloor, ToCeil, ToNearest
    }

    public static float round(float value, RoundCriteria roundCriteria) {
        if (roundCriteria == RoundCriteria.notRound) {
            return value;
        }else if (roundCriteria == RoundCriteria.ToCeil) {
            return Mathf.Ceil(value);
        } else if (roundCriteria == RoundCriteria.ToFloor) {
            return Mathf.Floor(value);
        }
        else {
            // ToNearest and any other value not tested above take this branch.
            return Mathf.Round(value);
        }
    }
}
