/*
 * Teaches switching control to another jelly. Open records the current jelly and finds the first
 * other jelly in the level's stack, then hides the hand and the UI view. Opened shows the animated
 * hand, which follows that other jelly every frame, and a message naming the player's switch key.
 * Only a JELLY_SELECT that makes the other jelly current hides the hand and closes, which closes
 * the speech and reopens the Play view.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_Switching: Tutorial
    {
        public GameObject   hand;
        public GameObject   background;
        private Jelly       jelly;
        private Jelly       jellyOther;
        private PlayUISpeech      speech;

        private void Update()
        {
            TrackTarget();
        }

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            // This is the first jelly in the stack that is not the current one, so in a level with
            // three jellies the hand points at whichever comes first.
            jellyOther = PlayGlobal.level.jellies.stack.Find((Jelly oFind) => oFind != jelly);
            hand.SetActive(false);
            PlayGlobal.ui.View_Close();
        }
        public override void Opened()
        {
            base.Opened();

            hand.SetActive(true);
            TrackTarget();
            hand.GetComponent<Animation>().Play();
            hand.GetComponent<Animation>().Sample();

            string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 19 SPEECH 4 PC");
            // The <0> token becomes the player's switch-key binding before the message is
            // uppercased.
            message = message.Replace("<0>", GlobalReference.data.player.input.keySwitch.ToString());
            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), message.ToUpper());
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
        }
        public override void Close()
        {
            base.Close();

            speech.Close();
            PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
        }

        private void TrackTarget()
        {
            // The hand and background follow the jelly to switch to, not the current one, and keep
            // their own z values.
            Vector3 currentFocus = FocusOn(jellyOther.transform.position);
            currentFocus.z = hand.transform.position.z;
            hand.transform.position = currentFocus;
            currentFocus.z = background.transform.position.z;
            background.transform.position = currentFocus;
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            EventManager.AddListener("JELLY_SELECT",    Event_Jelly_Select);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("JELLY_SELECT",     Event_Jelly_Select);

            base.Events_Clear();
        }

        private void Event_Jelly_Select(object pData)
        {
            // Selection events that leave a different jelly current are ignored, and the tutorial
            // stays open.
            if (PlayGlobal.level.jellies.jelly == jellyOther)
            {
                hand.SetActive(false);

                Close();
            }
        }
    }
}
