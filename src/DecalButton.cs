using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the decal strip in CustomizeDecalMenu. btnIndex is the snap page: 0 is the
/// persistent "None" button, 1 and up are availableDecals[btnIndex - 1]. A tap scrolls the strip to
/// the button's page and applies the decal (or removes it for "None").
/// </summary>
public class DecalButton : MonoBehaviour {

	public HorizontalScrollSnap snap;
	public CustomizeDecalMenu menu;
	public int btnIndex;
	public Image buttonIcon;

	void Awake () {
		GetComponent<Button> ().onClick.AddListener (onClicked);
	}

	public float getWidth () {
		return GetComponent<RectTransform> ().sizeDelta.x;
	}

	public void onClicked () {
		if (snap != null) {
			// Screens are named from 1: page btnIndex is screen btnIndex + 1.
			snap.focusOnIndex (btnIndex + 1);
		}
		if (menu == null) {
			return;
		}
		if (btnIndex == 0) {
			menu.setNoDecal ();
		} else {
			menu.setDecal (btnIndex);
		}
	}
}
