/*
 * Empty marker attribute for tagging serialized fields, such as ScriptableUpgrades.Name.
 */
using UnityEngine;

public class ShowOnlyAttribute : PropertyAttribute {
}
