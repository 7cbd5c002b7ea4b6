/*
 * Switching hint that points at a HUD element instead of a jelly in the level. Open finds the
 * first jelly in the stack other than the current one and moves the hand and background once to
 * the x and y of that jelly's HUD entry, keeping their own z. Opened shows the animated hand and a
 * localized speech bubble with voice. The tutorial closes only when a JELLY_SELECT event makes
 * that other jelly current.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_Switching_UI: Tutorial
    {
        public GameObject       hand;
        public GameObject       background;
        private Jelly     jelly;
        private Jelly     jellyOther;
        private PlayUISpeech    speech;

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            // This picks the first jelly in the stack that differs from the current one; that
            // jelly's HUD entry is positioned below.
            jellyOther = PlayGlobal.level.jellies.stack.Find((Jelly oFind) => oFind != jelly);

            PlayUIJelly jellyHud = PlayGlobal.ui.Jellies_Get(jellyOther);
            // Only x and y are copied from the HUD entry, so the hand and background keep their
            // original depth. There is no Update tracking, so they stay where Open placed them.
            Vector3 position = hand.transform.position;
            position.x = jellyHud.transform.position.x;
            position.y = jellyHud.transform.position.y;
            hand.transform.position = position;

            position = background.transform.position;
            position.x = jellyHud.transform.position.x;
            position.y = jellyHud.transform.position.y;
            background.transform.position = position;

            // The hand stays hidden after being moved, until Opened shows it.
            hand.SetActive(false);
        }
        public override void Opened()
        {
            base.Opened();

            hand.SetActive(true);
            hand.GetComponent<Animation>().Play();
            hand.GetComponent<Animation>().Sample();

            // This bubble sits 0.4 units above the jelly, lower than the 0.7 used by the other
            // tutorials.
            speech = PlayGlobal.ui.Speech(jelly.gameObject, new Vector3(0f, 0.4f, 0f), CymeLio.Localization.Localizer.instance.Get("LEVEL 19 SPEECH 5").ToUpper());
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
        }
        public override void Close()
        {
            base.Close();

            // Unlike the in-level switching tutorial, Close does not reopen the Play view.
            speech.Close();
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
            // Selecting any jelly other than the recorded one leaves the hint showing.
            if (PlayGlobal.level.jellies.jelly == jellyOther)
            {
                hand.SetActive(false);

                Close();
            }
        }
    }
}
