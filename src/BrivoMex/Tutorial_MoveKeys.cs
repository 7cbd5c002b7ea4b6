/*
 * Keyboard movement hint with no hand graphic. Open hides the current UI view, and each frame a
 * background follows the current jelly. Opened shows a speech bubble listing the player's left and
 * right keys and their alternates. The first JELLY_MOVE_START event closes the tutorial, which
 * closes the speech and reopens the Play view.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_MoveKeys: Tutorial
    {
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
            // Paired with View_Open in Close, so the play UI stays hidden for as long as the
            // tutorial is up.
            PlayGlobal.ui.View_Close();
        }

        public override void Opened()
        {
            base.Opened();

            TrackTarget();

            // Tokens <0> to <3> map in order to the left, right, alternate left and alternate
            // right bindings. All replacements happen before the text is uppercased.
            string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 0 SPEECH 1 PC");
            message = message.Replace("<0>", GlobalReference.data.player.input.keyLeft.ToString());
            message = message.Replace("<1>", GlobalReference.data.player.input.keyRight.ToString());
            message = message.Replace("<2>", GlobalReference.data.player.input.keyLeftAlt.ToString());
            message = message.Replace("<3>", GlobalReference.data.player.input.keyRightAlt.ToString());
            // Uses the level's current jelly directly rather than the cached field, though Open
            // stores the same reference.
            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), message.ToUpper());
        }
        public override void Close()
        {
            base.Close();

            speech.Close();
            PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
        }

        private void TrackTarget()
        {
            // Only the background follows the jelly here, taking FocusOn's x and y and keeping its
            // own z.
            Vector3 currentFocus = FocusOn(jelly.transform.position);
            currentFocus.z = background.transform.position.z;
            background.transform.position = currentFocus;
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            // Any start of jelly movement counts as success, whichever key caused it.
            EventManager.AddListener("JELLY_MOVE_START",   Event_Jelly_Move);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("JELLY_MOVE_START",    Event_Jelly_Move);

            base.Events_Clear();
        }

        private void Event_Jelly_Move(object pData)
        {
            Close();
        }
    }
}
