/*
 * Shows a slider value on the sibling Text as a rounded percentage: 0.456 becomes 46%.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour {
    public void UpdateLabel(float value) {
        Text valueLabel = GetComponent<Text>();
        if (valueLabel != null)
            valueLabel.text = Mathf.RoundToInt(value * 100) + "%";
    }
}
