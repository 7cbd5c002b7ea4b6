/*
 * A base for map dialogs. Once the dialog is open, it listens for the player's Cancel and Select
 * key releases on the dialog input layer. It forwards them to overridable handlers, but only while
 * this dialog is the manager's active one.
 */
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class MapDialogKeyInput : Dialog
	{
		// The Select release that opens a dialog on the map would also close it: its keys wait until it is open.
		protected override void Events_SetOnOpened ()
		{
			base.Events_SetOnOpened ();

			var oKeys = GlobalReference.data.player.input;

			InputManager.Keys_AddListeners(oKeys.keyCancel.key, InputKey.InputLayer.Layer2,
				null,
				Event_Key_Cancel_Released
			);
				
			InputManager.Keys_AddListeners(oKeys.keySelect.key, InputKey.InputLayer.Layer2,
				null,
				Event_Key_Select_Released
			);
		}

		protected override void Events_Clear ()
		{
			var oKeys = GlobalReference.data.player.input;

			// Removal uses the same key, layer and handlers as registration, so the listeners
			// match.
			InputManager.Keys_RemoveListeners(oKeys.keyCancel.key, InputKey.InputLayer.Layer2,
				null,
				Event_Key_Cancel_Released
			);

			InputManager.Keys_RemoveListeners(oKeys.keySelect.key, InputKey.InputLayer.Layer2,
				null,
				Event_Key_Select_Released
			);

			base.Events_Clear();
		}

		protected virtual void Input_Key_Select()
		{
		}

		protected virtual void Input_Key_Cancel()
		{
		}

		private void Event_Key_Cancel_Released()
		{
			// The active check stops a dialog that sits under another open dialog from reacting to
			// the same key.
			if (manager.active == this)
				Input_Key_Cancel();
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
