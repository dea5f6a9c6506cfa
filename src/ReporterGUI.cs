using UnityEngine;

/// <summary>
/// GUI for Reporter.
/// To use it, attach it as a component to the GameObject that holds the Reporter.
/// </summary>
public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;

	void Awake() {
		reporter = gameObject.GetComponent<Reporter>();
	}

	/// <summary>
	/// Runs the Reporter's drawing in every GUI pass; a Reporter is expected on this same
	/// GameObject.
	/// </summary>
	void OnGUI(){
		reporter.OnGUIDraw();
	}
}
