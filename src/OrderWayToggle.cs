/*
 * Holds the sort direction and category that the garage Sort reads. Each direction change also
 * turns the arrow graphic half a turn.
 */
using UnityEngine;
using UnityEngine.UI;
public class OrderWayToggle : MonoBehaviour {
	public RectTransform toggleArrow;
	public bool toggleUp = true;
	public bool orderByTier = true;
	public void toggleChanged(){
		toggleUp = !toggleUp;
		toggleArrow.Rotate (new Vector3 (0, 0, 1), 180);
	}

	public void orderCategory(Toggle toggle){
		if (toggle.isOn) {
			if(toggle.name.Equals("Tiers")){
				orderByTier = true;
			}else{
				orderByTier = false;
			}
		}
	}
}
