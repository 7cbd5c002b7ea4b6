/*
 * Teaches flipping without keyboard hints. Open stops the current jelly, hides the hand and closes
 * the UI view. Opened shows the animated hand, enables rotation input, shows a localized speech
 * bubble and clears this tutorial's blocker. A FLIP_COMPLETE event hides the hand and closes the
 * tutorial, which closes the speech and reopens the Play view.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_Rotate: Tutorial
    {
        public GameObject       hand;
        public GameObject       background;
        private Jelly     jelly;
        private PlayUISpeech    speech;

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            // The jelly is halted before the tutorial appears.
            jelly.Move_Stop();
            hand.SetActive(false);
            PlayGlobal.ui.View_Close();
        }
        public override void Opened()
        {
            base.Opened();

            hand.SetActive(true);
            // The hand is not moved by this class; it stays wherever it already sits in the scene.
            hand.GetComponent<Animation>().Play();
            hand.GetComponent<Animation>().Sample();
            // Rotation input is switched on only once the tutorial has fully opened.
            PlayGlobal.game.inputAllowRotate = true;
            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), CymeLio.Localization.Localizer.instance.Get("LEVEL 0 SPEECH 2").ToUpper());

            // The flag is cleared before Blocker_Refresh is called, so the manager reads the new
            // value when it refreshes.
            blocker = false;
            manager.Blocker_Refresh();
        }
        public override void Close()
        {
            base.Close();

            speech.Close();
            PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            // The handler is added only once the tutorial is opened, and removed before the base
            // clears its own listeners.
            EventManager.AddListener("FLIP_COMPLETE",   Event_Flip_Complete);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("FLIP_COMPLETE",    Event_Flip_Complete);

            base.Events_Clear();
        }

        private void Event_Flip_Complete(object pData)
        {
            hand.SetActive(false);

            Close();
        }
    }
}
