/*
 * Turns a snap focus change into selections. Focusing index i clicks button i when it exists, sets
 * the dealer tier to i plus one, applies the paint named by that button and applies decal i except
 * at index 0. Start sets tier 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnapListener : MonoBehaviour {

	public HorizontalScrollSnap snap;
	public CarDealerSelectorController carDealerController;
	public CustomizePaintMenu paintController;
	public CustomizeDecalMenu decalController;

	public List<UnityEngine.UI.Button> ButtonsList = new List<UnityEngine.UI.Button> ();

	void Start() {
		snap.FocusedOnIndex += FocusedOn;
		if (carDealerController != null) {
			carDealerController.selectedCarTier = 1;
		}
	}

	public virtual void FocusedOn(int index) {
		if (index < ButtonsList.Count) {
			ButtonsList [index].onClick.Invoke ();
		}
		if (carDealerController != null) {
			carDealerController.selectedCarTier = index + 1;
		}
		if (paintController != null && index < ButtonsList.Count) {
			paintController.setCarColor(ButtonsList[index].name);
		}
		if (decalController != null && index != 0) {
			decalController.setDecal(index);
		}
	}
}
