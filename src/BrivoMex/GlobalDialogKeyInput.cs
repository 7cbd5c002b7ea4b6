/*
 * Base for dialogs that respond to the bound select and cancel keys. While its events are set, it
 * listens on the DIALOG1 input layer for releases of those two keys and forwards them to the
 * virtual hooks that subclasses override. It forwards only when the dialog manager's active dialog
 * is this one, so a dialog stacked underneath ignores keys meant for the one on top.
 */
using BrivoMex.Data;
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialogKeyInput : Dialog
	{
		// The keys listened to, so a rebinding meanwhile does not leave their listeners behind.
		private KeyCode keyCancel;
		private KeyCode keySelect;

		protected virtual void Input_Key_Select() { }
		protected virtual void Input_Key_Cancel() { }

		protected override void Events_Set()
		{
			base.Events_Set();

			DataPlayerInput input = GlobalReference.data.player.input;
			keyCancel = input.keyCancel.key;
			keySelect = input.keySelect.key;

			InputManager.Keys_AddListeners(keyCancel, GlobalReference.INPUT_KEY_DIALOGS, null, Event_Key_Cancel_Released);
			InputManager.Keys_AddListeners(keySelect, GlobalReference.INPUT_KEY_DIALOGS, null, Event_Key_Select_Released);
		}
		protected override void Events_Clear()
		{
			// Listeners are removed before base.Events_Clear, the reverse of the order in
			// Events_Set.
			InputManager.Keys_RemoveListeners(keyCancel, GlobalReference.INPUT_KEY_DIALOGS, null, Event_Key_Cancel_Released);
			InputManager.Keys_RemoveListeners(keySelect, GlobalReference.INPUT_KEY_DIALOGS, null, Event_Key_Select_Released);

			base.Events_Clear();
		}

		private void Event_Key_Cancel_Released()
		{
			if (manager.active == this)
			{
				Input_Key_Cancel();
			}
		}
		private void Event_Key_Select_Released()
		{
			if (manager.active == this)
			{
				Input_Key_Select();
			}
		}
	}
}
