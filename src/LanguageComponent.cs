using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Localised label. Holds an ordered list of language keys (entry 0 is the default text) and shows
/// the chosen entry on the Text of its object, with the variables set by setVariableExpresion filled
/// into the placeholders "{0}", "{1}", ... of the text.
/// </summary>
public class LanguageComponent : MonoBehaviour {

	public string[] keys = new string[0];

	private Text _label;
	private string[] _variables = new string[0];
	private int _shownIndex = 0;
	// Set once any method has put something on the label, so Awake does not overwrite it.
	private bool _shown = false;

	void Awake () {
		if (!_shown && keys.Length > 0) {
			showEntry (_shownIndex);
		}
	}

	/// <summary>
	/// Entry index with the variables filled in; the label is not touched.
	/// </summary>
	public string getText (int index) {
		if (index < 0 || index >= keys.Length) {
			Debug.LogError ("LanguageComponent on " + name + " has no text " + index);
			return string.Empty;
		}

		string text = LanguageManager.Instance.GetTextValue (keys [index]);
		if (text == null) {
			text = keys [index];
		}

		for (int i = 0; i < _variables.Length; i++) {
			text = text.Replace ("{" + i + "}", _variables [i]);
		}
		return text;
	}

	public void changeText (int index) {
		showEntry (index);
	}

	public void defaultText () {
		showEntry (0);
	}

	/// <summary>
	/// Shows a raw string, not taken from the language file.
	/// </summary>
	public void forceText (string text) {
		_shown = true;
		if (label != null) {
			label.text = text;
		}
	}

	/// <summary>
	/// Stores the values for the placeholders and shows the current entry again with them.
	/// </summary>
	public void setVariableExpresion (params string[] values) {
		_variables = values ?? new string[0];
		showEntry (_shownIndex);
	}

	private Text label {
		get {
			if (_label == null) {
				_label = GetComponent<Text> ();
			}
			return _label;
		}
	}

	private void showEntry (int index) {
		_shown = true;
		_shownIndex = index;
		if (label != null) {
			label.text = getText (index);
		}
	}
}
