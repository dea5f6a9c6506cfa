/*
 * A list button that shows a car name and a make logo. When pressed, it plays the click sound,
 * scrolls the snap to its own index plus one and reports its index to the callback given in
 * Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShowRoomButton : MonoBehaviour {
	[SerializeField] Image _markLogo;
	[SerializeField] Text _carName;

	public Text carNameField {
		get {
			return _carName;
		}
	}

	private Action<int> _callBack;
	private int _buttonIndex;

	[SerializeField] Sprite[] marksLogos;

	private HorizontalScrollSnap _snap;

	public void Initialize(HorizontalScrollSnap snap, string markName, string carName, int index, Action<int> callback, string customName) {

		_snap = snap;
		_buttonIndex = index;

		if (callback != null) {
			_callBack = callback;
		}

		// A non-null custom name wins over the car name, and a null callback keeps the earlier
		// one. The logo is the sprite named markName plus _btnImg; a later match overrides an
		// earlier one, and no match keeps the current sprite.
		if (customName != null) {
			_carName.text = customName;
		}
		else if (_carName != null) {
			_carName.text = carName;
		}

		if (_markLogo != null) {
			for (int i = 0; i < marksLogos.Length; i++) {
				if (marksLogos[i].name == markName + "_btnImg") {
					_markLogo.overrideSprite = marksLogos[i];
				}
			}
		}
	}

	public void buttonAction() {
		Fabric.EventManager.Instance.PostEvent ("DefaultClick", Fabric.EventAction.PlaySound);

		if (_snap != null) {
			_snap.focusOnIndex (_buttonIndex + 1);
		}

		if (_callBack != null) {
			_callBack.Invoke (_buttonIndex);
		}
	}
}
