/*
 * When blocking is on, marks the covered menu and top bar as background while the popup is open
 * and clears them on close; OverMenu must run before PopupKilled.
 */
using UnityEngine;

public class PopupScreen : Menu
{
	private Menu _overMenu;
	public bool BlocksBgScreenInteraction = true;
	public Menu TopBarMenu;
	
	public void OverMenu(Menu menu)
	{
		_overMenu = menu;

		if (BlocksBgScreenInteraction)
		{
			_overMenu.isOnBackground = true;
			TopBarMenu.isOnBackground = true;
		}
	}

	public void PopupKilled()
	{
		if (BlocksBgScreenInteraction)
		{
			_overMenu.isOnBackground = false;
			TopBarMenu.isOnBackground = false;
		}
		IsOpen = false;
	}

}
