/*
 * Sets one RGB channel of a Renderer's material color, or of a Light's color when no Renderer is
 * present, and assigns a random opaque color on pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeColor : MonoBehaviour, IPointerClickHandler {
	void OnEnable () {
	}

	public void SetRed(float value)
	{
		this.OnValueChanged(value, 0);
	}

	public void SetGreen(float value)
	{
		this.OnValueChanged(value, 1);
	}

	public void SetBlue(float value)
	{
		this.OnValueChanged(value, 2);
	}

	/// <summary>
	/// Reads the current color, edits one channel and writes it back; with neither component the
	/// edited white is simply discarded.
	/// </summary>
	public void OnValueChanged(float value, int channel)
	{
		Color currentColor = Color.white;

		if(this.GetComponent<Renderer>() != null)
		{
			currentColor = this.GetComponent<Renderer>().material.color;
		}
		else if(this.GetComponent<Light>() != null)
		{
			currentColor = this.GetComponent<Light>().color;
		}

		// Color's indexer maps 0, 1 and 2 to red, green and blue, as the SetRed, SetGreen and
		// SetBlue wrappers pass.
		currentColor[channel] = value;

		if(this.GetComponent<Renderer>() != null)
		{
			this.GetComponent<Renderer>().material.color = currentColor;
		}
		else if(this.GetComponent<Light>() != null)
		{
			this.GetComponent<Light>().color = currentColor;
		}
	}

	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData data)
	{
		if(this.GetComponent<Renderer>() != null)
		{
			this.GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1f);
		}
		else if(this.GetComponent<Light>() != null)
		{
			this.GetComponent<Light>().color = new Color(Random.value, Random.value, Random.value, 1f);
		}
	}

	#endregion
}
