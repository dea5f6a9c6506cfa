/*
 * Resolves car colors from the color table in ConstantValues. Random, default, null and name
 * lookups each choose an index and pass it to ColorFromList, which runs the entry through
 * convert_if_255_format so that colors stored as 0-255 channels come back as 0-1 Unity colors.
 */
using UnityEngine;
using System;

public static class ColorUtilities{
    
    /// <summary>
    /// A color counts as 0-255 format only when some channel is above 1; a channel of exactly 1
    /// does not count, so (1, 0, 0, 1) is returned as it is.
    /// </summary>
    static bool is255format(Color value) {
        if (value.b>1 || value.g > 1 || value.r > 1 || value.a > 1) {
            return true;
        }
        return false;
    }

    public static Color convert_if_255_format(Color value) {
        if (!is255format(value)) {
            return value;
        }
        Color val;
        // Alpha is set to 1 rather than scaled, so (255, 0, 0, 128) becomes (1, 0, 0, 1).
        val.a = 1;
        val.b = value.b / 255f;
        val.g = value.g / 255f;
        val.r = value.r / 255f;
        return val;
    }

    static Color ColorFromList(int listIndex) {
        return convert_if_255_format(ConstantValues.CAR_COLOR_LIST[listIndex]);
    }
    //get the defined random color number
    public static Color randomColor() {
        // The int overload of Random.Range excludes its maximum, so MAX_ENEMYS_CAR_COLOR_NUMBER
        // itself is never picked.
        int i = UnityEngine.Random.Range(ConstantValues.MIN_ENEMYS_CAR_COLOR_NUMBER, ConstantValues.MAX_ENEMYS_CAR_COLOR_NUMBER);
        return ColorFromList(i);
    }
    
    //get the defined default color number
    public static Color defaultColor() {
        return ColorFromList(ConstantValues.DEFAULT_CAR_COLOR_NUMBER);
    }

    //get the defined null color number
    public static Color NullColor() {
        return ColorFromList(ConstantValues.NULL_COLOR_NUMBER);
    }

    public static Color StringToColor(string name) {
        for (int i = 0; i < ConstantValues.CAR_COLOR_NAMES.Length; i++) {
            if (ConstantValues.CAR_COLOR_NAMES[i] == name) {
                return ColorFromList(i);
            }
        }
        // A name with no exact, case-sensitive match falls back to the default color.
        return defaultColor();
    }
}
