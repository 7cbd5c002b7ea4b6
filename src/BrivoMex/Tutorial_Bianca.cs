/*
 * Points a hand animation and a background at the current jelly, keeps them on it every frame, and
 * closes once a JELLY_SPECIAL event arrives. Open caches the jelly and hides the hand. Opened
 * shows the hand, snaps it onto the jelly and starts its animation. The event handler hides the
 * hand again and closes.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_Bianca: Tutorial
    {
        public GameObject     hand;
        public GameObject     background;
        private Jelly         jelly;

        private void Update()
        {
            // This relies on jelly having been set by Open, since it reads the jelly's position
            // every frame.
            TrackTarget();
        }

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            hand.SetActive(false);
        }
        public override void Opened()
        {
            base.Opened();

            hand.SetActive(true);
            TrackTarget();
            // Sample right after Play applies the clip's current pose at once, so the hand is
            // posed before the next frame renders.
            hand.GetComponent<Animation>().Play();
            hand.GetComponent<Animation>().Sample();
        }

        private void TrackTarget()
        {
            // FocusOn supplies the x and y, and each object keeps its own z. If FocusOn gives (3,
            // 2, 10) and the hand sits at z -1, the hand moves to (3, 2, -1).
            Vector3 currentFocus = FocusOn(jelly.transform.position);
            currentFocus.z = hand.transform.position.z;
            hand.transform.position = currentFocus;
            currentFocus.z = background.transform.position.z;
            background.transform.position = currentFocus;
        }

        protected override void Events_Set()
        {
            base.Events_Set();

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
