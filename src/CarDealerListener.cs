/*
 * When snapping focuses an entry, hands the sprite and the button at that index to the showroom
 * selector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarDealerListener : SnapListener
{

    [SerializeField]
    private ShowRoomSelector menu;

    [SerializeField]
    private Sprite[] sprites;

    [SerializeField]
	private Button[] buttons;

	public override void FocusedOn(int index)
    {
        menu.setImage(sprites[index], buttons[index]);
    }
}
