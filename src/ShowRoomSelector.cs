/*
 * Entry menu of the show room. On activation it hides the preview car, and its list calls open the
 * car dealer menu filtered by tier or make. setImage puts a make logo on the PreGarageMarkLogo
 * child and gives logoBtn the passed button's click event.
 */
using UnityEngine;

public class ShowRoomSelector : Menu {

	public MenuManager manager;

	[SerializeField]ShowRoomPreview _carsPreview;

	[SerializeField]CarDealerShoowRoom _showRoom;

	[SerializeField] UnityEngine.UI.Button logoBtn;

	public override void OnMenuActivated() {
		base.OnMenuActivated();
		_carsPreview.hideCarModel ();
	}

	public void setImage(Sprite Image, UnityEngine.UI.Button btn) {
		transform.Search ("PreGarageMarkLogo").GetComponent<UnityEngine.UI.Image>().overrideSprite = Image;
		logoBtn.onClick = btn.onClick;
	}

	public void listByTier(int tier) {
		manager.ShowMenu (_showRoom);
		_showRoom.gameObject.SetActive (true);

		if (_showRoom != null) {
			_showRoom.listByTier(tier);
		}
	}

	public void listByMark(int mark) {
		manager.ShowMenu (_showRoom);

		if (_showRoom != null) {
			_showRoom.listByMark(mark);
		}
	}
}
