/*
 * Keyboard variant of the computer hint. It zooms the camera onto the block named "Computer",
 * keeps a hand and background on it every frame, and has the current jelly say a localized message
 * naming the player's special key. Open also stops keyboard movement before moving the camera.
 * Opened builds the message, and a JELLY_SPECIAL event hides the hand and closes the tutorial
 * along with its speech.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_Computers_PC: Tutorial
    {
        public GameObject       hand;
        public GameObject       background;
        private Jelly           jelly;
        private Block           computer;
        private PlayUISpeech    speech;

        private Vector3 intendedPosition;

        private void Update()
        {
            TrackTarget();
        }

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            computer = PlayGlobal.level.blocks.Find("Computer");
            // This is the only step in Open that the touch version of this tutorial does not have.
            PlayGlobal.game.Input_Key_Move_StopAll();
            PlayGlobal.camera.Set(computer.transform, PlayCamera.ZOOM);
            hand.SetActive(false);
        }
        public override void Opened()
        {
            base.Opened();

            hand.SetActive(true);
            TrackTarget();
            hand.GetComponent<Animation>().Play();
            // Sampling right after Play applies the animation's current pose immediately rather
            // than on the next update.
            hand.GetComponent<Animation>().Sample();

            string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 43 SPEECH 4 PC");
            // The <0> token in the localized text is replaced with the text form of the player's
            // special-key binding. The whole message is uppercased only afterwards, so the key
            // name is uppercased too.
            message = message.Replace("<0>", GlobalReference.data.player.input.keySpecial.ToString());
            speech = PlayGlobal.ui.Speech(jelly.gameObject, new Vector3(0f, 0.7f, 0f), message.ToUpper());
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
        }
        public override void Close()
        {
            base.Close();

            // This assumes Opened has assigned speech.
            speech.Close();
        }

        private void TrackTarget()
        {
            // FocusOn gives the x and y of the computer block, while the hand and background keep
            // their own depth.
            Vector3 currentFocus = FocusOn(computer.transform.position);
            currentFocus.z = hand.transform.position.z;
            hand.transform.position = currentFocus;
            currentFocus.z = background.transform.position.z;
            background.transform.position = currentFocus;
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            // JELLY_SPECIAL is the only event that ends this tutorial, and it is removed again in
            // Events_Clear.
            EventManager.AddListener("JELLY_SPECIAL",       Event_Jelly_Special);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("JELLY_SPECIAL",        Event_Jelly_Special);

            base.Events_Clear();
        }

        private void Event_Jelly_Special(object pData)
        {
            hand.SetActive(false);

            Close();
        }
    }
}
