/*
 * Runs whichever optional callback matches the pressed button, confirm or cancel, then always
 * calls PopupKilled to close the popup.
 */
using UnityEngine;
using System;

public class ConfirmationPopup : PopupScreen
{
		public Action confirmCallback;
		public Action cancelCallback;

		public ConfirmationPopup ()
		{
		}

		public void CancelAction()
		{
				if(cancelCallback != null)
						cancelCallback();

				PopupKilled();
		}

		public void ConfirmAction()
		{
				if(confirmCallback != null)
						confirmCallback();

				PopupKilled();
		}

}
