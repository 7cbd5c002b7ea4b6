/*
 * Keyboard version of the depth-direction hint, with no hand or background. Open stops the current
 * jelly and hides the UI view. Opened shows a localized message naming the player's up and down
 * keys and their alternates, with a voice clip. The first JELLY_MOVE_START event closes it, which
 * closes the speech and reopens the Play view.
 */
namespace BrivoMex
{
    using UnityEngine;

    public class Tutorial_SwipeZ_PC: Tutorial
    {
        private Jelly jelly;
        private PlayUISpeech speech;

        public override void Open()
        {
            base.Open();

            jelly = PlayGlobal.level.jellies.jelly;
            // The jelly is halted before the hint shows.
            jelly.Move_Stop();
            PlayGlobal.ui.View_Close();
        }
        public override void Opened()
        {
            base.Opened();

            // Tokens <0> to <3> map in order to up, down, alternate up and alternate down. The
            // message is uppercased only after all replacements are made.
            string message = CymeLio.Localization.Localizer.instance.Get("LEVEL 3 SPEECH 0 PC");
            message = message.Replace("<0>", GlobalReference.data.player.input.keyUp.ToString());
            message = message.Replace("<1>", GlobalReference.data.player.input.keyDown.ToString());
            message = message.Replace("<2>", GlobalReference.data.player.input.keyUpAlt.ToString());
            message = message.Replace("<3>", GlobalReference.data.player.input.keyDownAlt.ToString());
            speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject,new Vector3(0f, 0.7f, 0f), message.ToUpper());
            PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
        }
        public override void Close()
        {
            base.Close();

            // This assumes Opened has set speech.
            speech.Close();
            PlayGlobal.ui.View_Open(PlayUIView.Type.Play);
        }

        protected override void Events_SetOnOpened()
        {
            base.Events_SetOnOpened();

            // Any movement start closes the tutorial, not only movement in the up or down
            // direction.
            EventManager.AddListener("JELLY_MOVE_START",   Event_Jelly_Move);
        }
        protected override void Events_Clear()
        {
            EventManager.RemoveListener("JELLY_MOVE_START", Event_Jelly_Move);

            base.Events_Clear();
        }

        private void Event_Jelly_Move(object pData)
        {
            Close();
        }
    }
}
