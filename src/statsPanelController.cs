using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Car stats panel. The front sliders and labels show the car's power, grip, weight and gearbox with
/// its fitted upgrades; the back sliders preview one part at a candidate stage (UpgradesMenu). A
/// stat goes onto its slider as INITIAL_VALUE + stat * VALUEMAGNIFICATION, over 0..MAXVALUE (power:
/// counted in tens, over the tier's POWER_SLIDER range), mapped onto the slider's own min..max.
/// </summary>
public class statsPanelController : MonoBehaviour {

	public Slider powerSlider, gripSlider, weightSlider, gearboxSlider;
	public Slider powerBackSlider, gripBackSlider, weightBackSlider, gearboxBackSlider;
	public Text powerLabel, gripLabel, weightLabel, gearboxLabel;

	/// <summary>
	/// Car_Stats_Calcs gives power in hundreds (tier 1 cars about 340-390, tier 3 about 620-820);
	/// the POWER_SLIDER ranges (15-70, 30-80, 40-95) hold it in tens.
	/// </summary>
	private const float POWER_SLIDER_UNIT = 10f;

	private static MathVeltenix.RoundCriteria ROUND { get { return ConstantValues.STATSPANEL_ROUND_CRITERIA; } }

	/// <summary>
	/// Stats with the fitted stages (stage -2 = fitted, in Car_Stats_Calcs).
	/// </summary>
	public void fillCarValues (ScriptableCar car) {
		float power = Car_Stats_Calcs.calculateUpgradePower (car, -2, -2, -2, ROUND);
		float grip = Car_Stats_Calcs.calculateUpgradeGrip (car, -2, ROUND);
		int weight = Car_Stats_Calcs.calculateUpgradeWeight (car, -2, ROUND);
		float gearbox = Car_Stats_Calcs.calculateUpgradeTransmission (car, -2, ROUND);

		setPower (powerSlider, car, power);
		setGrip (gripSlider, grip);
		setWeight (weightSlider, weight);
		setGearbox (gearboxSlider, gearbox);

		powerLabel.text = Mathf.RoundToInt (power).ToString ();
		gripLabel.text = Mathf.RoundToInt (grip).ToString ();
		weightLabel.text = weight.ToString ();
		gearboxLabel.text = Mathf.RoundToInt (gearbox).ToString ();
	}

	/// <summary>
	/// Empties the previews; only the part being looked at gets one again.
	/// </summary>
	public void resetBackSliders () {
		powerBackSlider.value = powerBackSlider.minValue;
		gripBackSlider.value = gripBackSlider.minValue;
		weightBackSlider.value = weightBackSlider.minValue;
		gearboxBackSlider.value = gearboxBackSlider.minValue;
	}

	/// <summary>
	/// Power with ENGINE, TURBO or INTAKE at stage (-1 = none) and the other two parts as fitted.
	/// </summary>
	public void calculatePower (ScriptableCar car, int stage, BaseUpgrade.TYPE part) {
		int engine = part == BaseUpgrade.TYPE.ENGINE ? stage : -2;
		int intake = part == BaseUpgrade.TYPE.INTAKE ? stage : -2;
		int turbo = part == BaseUpgrade.TYPE.TURBO ? stage : -2;
		setPower (powerBackSlider, car, Car_Stats_Calcs.calculateUpgradePower (car, engine, intake, turbo, ROUND));
	}

	/// <summary>
	/// Weight with the BODY part at stage (-1 = none).
	/// </summary>
	public void calculateWeight (ScriptableCar car, int stage) {
		setWeight (weightBackSlider, Car_Stats_Calcs.calculateUpgradeWeight (car, stage, ROUND));
	}

	/// <summary>
	/// Grip with the TIRES part at stage (-1 = none).
	/// </summary>
	public void calculateGrip (ScriptableCar car, int stage) {
		setGrip (gripBackSlider, Car_Stats_Calcs.calculateUpgradeGrip (car, stage, ROUND));
	}

	/// <summary>
	/// Gearbox with the TRANSMISION part at stage (-1 = none).
	/// </summary>
	public void calculateGearbox (ScriptableCar car, int stage) {
		setGearbox (gearboxBackSlider, Car_Stats_Calcs.calculateUpgradeTransmission (car, stage, ROUND));
	}

	private void setPower (Slider slider, ScriptableCar car, float power) {
		float min = ConstantValues.POWER_SLIDER_TIER1_MIN;
		float max = ConstantValues.POWER_SLIDER_TIER1_MAX;
		if (car.Tier == 2) {
			min = ConstantValues.POWER_SLIDER_TIER2_MIN;
			max = ConstantValues.POWER_SLIDER_TIER2_MAX;
		} else if (car.Tier == 3) {
			min = ConstantValues.POWER_SLIDER_TIER3_MIN;
			max = ConstantValues.POWER_SLIDER_TIER3_MAX;
		}
		float value = ConstantValues.UPGRADE_STAGE_POWER_INITIAL_VALUE + power / POWER_SLIDER_UNIT * ConstantValues.UPGRADE_STAGE_POWER_VALUEMAGNIFICATION;
		setSlider (slider, value, min, max);
	}

	private void setGrip (Slider slider, float grip) {
		float value = ConstantValues.UPGRADE_STAGE_GRIP_INITIAL_VALUE + grip * ConstantValues.UPGRADE_STAGE_GRIP_VALUEMAGNIFICATION;
		setSlider (slider, value, 0, ConstantValues.UPGRADE_STAGE_GRIP_MAXVALUE);
	}

	private void setWeight (Slider slider, float weight) {
		float value = ConstantValues.UPGRADE_STAGE_WEIGHT_INITIAL_VALUE + weight * ConstantValues.UPGRADE_STAGE_WEIGHT_VALUEMAGNIFICATION;
		setSlider (slider, value, 0, ConstantValues.UPGRADE_STAGE_WEIGHT_MAXVALUE);
	}

	private void setGearbox (Slider slider, float gearbox) {
		float value = ConstantValues.UPGRADE_STAGE_GEARBOX_INITIAL_VALUE + gearbox * ConstantValues.UPGRADE_STAGE_GEARBOX_VALUEMAGNIFICATION;
		setSlider (slider, value, 0, ConstantValues.UPGRADE_STAGE_GEARBOX_MAXVALUE);
	}

	private void setSlider (Slider slider, float value, float from, float to) {
		slider.value = MathVeltenix.remapRange (value, from, to, slider.minValue, slider.maxValue);
	}
}
