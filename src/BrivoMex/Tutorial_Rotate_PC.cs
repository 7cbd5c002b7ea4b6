/*
 * Keyboard rotation tutorial that walks through three messages as rotate events arrive. Opened
 * enables rotation and shows a hint naming the rotate key. ROTATE START swaps it for a hint
 * listing the movement keys. The first ROTATE CHANGE swaps that for a closing hint naming the
 * rotate key again, held in speechClose. ROTATE COMPLETE closes the tutorial. Close checks both
 * bubbles for null because speechClose exists only once a change has happened.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_Rotate_PC: Tutorial
    {
        private Jelly jelly;
        private PlayUISpeech speech;
        private PlayUISpeech speechClose;

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            // The jelly is halted and the play UI hidden before the first hint shows.
            jelly.Move_Stop();
            PlayGlobal.ui.View_Close();
        }
        public override void Opened()
        {
            base.Opened();

            PlayGlobal.game.inputAllowRotate = true;
            string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 0 SPEECH 2 PC");
            message = message.Replace("<0>", GlobalReference.data.player.input.keyRotate.ToString());
            // Unlike most of the other tutorials, this message is not uppercased.
            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject,new Vector3(0f, 0.7f, 0f), message);
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
        }
        public override void Close()
        {
            base.Close();

            // Either bubble may be unset depending on which rotate events have fired, so each one
            // is closed only when present.
            if (speech != null)
            {
                speech.Close();
            }
            if (speechClose != null)
            {
                speechClose.Close();
            }
            PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            // All three handlers are added after opening, and Events_Clear removes each of them
            // before calling the base.
            EventManager.AddListener("ROTATE START",    Event_Rotate_Start);
            EventManager.AddListener("ROTATE CHANGE",   Event_Rotate_Changed);
            EventManager.AddListener("ROTATE COMPLETE",   Event_Rotate_Complete);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("ROTATE START",     Event_Rotate_Start);
            EventManager.RemoveListener("ROTATE CHANGE",     Event_Rotate_Changed);
            EventManager.RemoveListener("ROTATE COMPLETE",     Event_Rotate_Complete);

            base.Events_Clear();
        }

        /// <summary>
        /// The current bubble is replaced with a message listing the movement keys. Tokens
        /// &lt;0&gt; to &lt;3&gt; map to left, right, alternate left and alternate right, and
        /// View_Close is called again here.
        /// </summary>
        private void Event_Rotate_Start(object pData)
        {
            PlayGlobal.ui.View_Close();
            speech.Close();
            string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 0 SPEECH 3 PC");
            message = message.Replace("<0>", GlobalReference.data.player.input.keyLeft.ToString());
            message = message.Replace("<1>", GlobalReference.data.player.input.keyRight.ToString());
            message = message.Replace("<2>", GlobalReference.data.player.input.keyLeftAlt.ToString());
            message = message.Replace("<3>", GlobalReference.data.player.input.keyRightAlt.ToString());
            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), message);
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
        }
        private void Event_Rotate_Changed(object pData)
        {
            // speechClose doubles as a shown-once flag: after the first change it is non-null, so
            // later ROTATE CHANGE events do nothing.
            if (speechClose == null)
            {
                speech.Close();
                string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 0 SPEECH 4 PC");
                message = message.Replace("<0>", GlobalReference.data.player.input.keyRotate.ToString());
                speechClose = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, new Vector3(0f, 0.7f, 0f), message);
                PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
            }
        }
        private void Event_Rotate_Complete(object pData)
        {
            // Completing a rotation ends the tutorial whichever hint is showing.
            Close();
        }
    }
}
