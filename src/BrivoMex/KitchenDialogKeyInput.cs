/*
 * Base for kitchen dialogs that routes the player's bound select and cancel keys, on input Layer2,
 * to two virtual hooks that subclasses override. Every open dialog listens to the same keys, so
 * each release handler acts only when the manager's active dialog is this one, and a covered
 * dialog ignores the key.
 */
using UnityEngine;
using CymeLio.Dialogs;
using BrivoMex.Data;

namespace BrivoMex
{
    public class KitchenDialogKeyInput : Dialog
    {
        protected virtual void Input_Key_Select() { }
        protected virtual void Input_Key_Cancel() { }

        protected override void Events_Set()
        {
            base.Events_Set();

            DataPlayerInput input = GlobalReference.data.player.input;

            InputManager.Keys_AddListeners( input.keyCancel.key, InputKey.InputLayer.Layer2, null, Event_Key_Cancel_Released);
            InputManager.Keys_AddListeners( input.keySelect.key, InputKey.InputLayer.Layer2, null, Event_Key_Select_Released);
        }

        protected override void Events_Clear()
        {
            DataPlayerInput input = GlobalReference.data.player.input;

            // Removes the listeners with the same keys, layer and handlers used in Events_Set, and
            // does so before base cleanup, the reverse of the setup order.
            InputManager.Keys_RemoveListeners( input.keyCancel.key, InputKey.InputLayer.Layer2, null, Event_Key_Cancel_Released);
            InputManager.Keys_RemoveListeners( input.keySelect.key, InputKey.InputLayer.Layer2, null, Event_Key_Select_Released);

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
