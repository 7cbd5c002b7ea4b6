/*
 * Global dialog manager that registers itself as GlobalReference.dialogs. While its blocker is up,
 * it switches InputManager.keyLayerMask to the dialog layer and restores the saved layer when the
 * blocker hides.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
    [System.Serializable]
    public class GlobalDialogs : DialogManager
    {
        private InputKey.InputLayer inputKeyLayerPrevious;

        private bool isBlockerActive;

        protected override void Awake()
        {
            base.Awake();

            GlobalReference.dialogs = this;
        }

        protected override void Blocker_Show()
        {
            base.Blocker_Show();

            // The flag keeps a second Show from saving the dialog layer as the previous one, which
            // would leave input stuck on that layer after Hide.
            if (!isBlockerActive)
            {
                isBlockerActive = true;
                inputKeyLayerPrevious = InputManager.keyLayerMask;
                InputManager.keyLayerMask = GlobalReference.INPUT_KEY_DIALOGS;
            }
        }

        protected override void Blocker_Hide()
        {
            base.Blocker_Hide();

            if (isBlockerActive)
            {
                isBlockerActive = false;
                InputManager.keyLayerMask = inputKeyLayerPrevious;
            }
        }

    }
}
