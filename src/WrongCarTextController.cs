/*
 * On each enable, sets the LanguageComponent's variable to the selected tier, then calls
 * defaultText.
 */
using UnityEngine;

public class WrongCarTextController : MonoBehaviour {

	void OnEnable ()
	{
		this.GetComponent<LanguageComponent>().setVariableExpresion(Singleton<MatchupManager>.Instance.selectedTier.ToString());
		this.GetComponent<LanguageComponent>().defaultText();
	}
}
