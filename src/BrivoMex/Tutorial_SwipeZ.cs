/*
 * Touch tutorial for the depth-direction swipe. Open stops the current jelly, hides the hand and
 * closes the UI view. Opened shows the animated hand on the jelly with a localized speech bubble
 * and voice, then clears this tutorial's blocker so the manager can refresh. Each frame the hand
 * and background follow the jelly. The first JELLY_MOVE_START event hides the hand and closes,
 * which closes the speech and reopens the Play view.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_SwipeZ: Tutorial
    {
        public GameObject       hand;
        public GameObject       background;
        private Jelly     jelly;
        private PlayUISpeech    speech;

        private void Update()
        {
            TrackTarget();
        }

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            // The jelly is halted before the hint appears.
            jelly.Move_Stop();
            hand.SetActive(false);
            PlayGlobal.ui.View_Close();
        }
        public override void Opened()
        {
            base.Opened();

            hand.SetActive(true);
            TrackTarget();
            hand.GetComponent<Animation>().Play();
            // Sample applies the clip's current pose immediately after Play instead of waiting for
            // the next animation update.
            hand.GetComponent<Animation>().Sample();

            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), CymeLio.Localization.Localizer.instance.Get("LEVEL 3 SPEECH 0").ToUpper());
            // The voice uses a fixed count of 5 and the PITCH entry at index 2 of Tutorial_Speech.
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);

            // The blocker flag is lowered before Blocker_Refresh so the refresh sees the new
            // value.
            blocker = false;
            manager.Blocker_Refresh();
        }
        public override void Close()
        {
            base.Close();

            speech.Close();
            PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
        }

        private void TrackTarget()
        {
            // The hand and background keep their own z values, while x and y come from FocusOn on
            // the jelly.
            Vector3 currentFocus = FocusOn(jelly.transform.position);
            currentFocus.z = hand.transform.position.z;
            hand.transform.position = currentFocus;
            currentFocus.z = background.transform.position.z;
            background.transform.position = currentFocus;
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            // The listener is added only after opening and is removed before the base clears its
            // own listeners.
            EventManager.AddListener("JELLY_MOVE_START",   Event_Jelly_Move);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("JELLY_MOVE_START", Event_Jelly_Move);

            base.Events_Clear();
        }

        private void Event_Jelly_Move(object pData)
        {
            hand.SetActive(false);

            Close();
        }
    }
}
