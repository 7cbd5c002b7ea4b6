/*
 * Thank-you dialog on the map with a single okay button; okay, select and cancel all close it. The
 * first time it finishes opening, it sets seenThankYou on the player's data and saves, so later
 * displays skip the save.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
    public class MapDialog_ThankYou : MapDialogKeyInput
    {
        [Header("Buttons")]
        public GameUIButtonScale buttonOkay;

        private Data.DataLevel data;

        private int starCount;

        public override void Open()
        {
            base.Open();

            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_PANEL, GlobalAudio.CHANNEL_SFX );
        }

        public override void Close()
        {
            base.Close();

            GlobalReference.audio.PlayClip(GlobalAudio.CLIP_PANEL_CLOSE, GlobalAudio.CHANNEL_SFX);
        }

        public override void Opened()
        {
            base.Opened();

            // The flag check keeps the save from running every time the dialog opens.
            if( !GlobalReference.data.player.seenThankYou )
            {
                GlobalReference.data.player.seenThankYou = true;
                GlobalReference.data.Save();
            }
        }

        protected override void Input_Key_Cancel()
        {
            base.Input_Key_Cancel();

            Events_Okay( null );
        }

        protected override void Input_Key_Select()
        {
            base.Input_Key_Select();

            Events_Okay(null);
        }
        


        protected override void Events_Set ()
        {
            base.Events_Set ();
            buttonOkay.__released += Events_Okay;
        }

        protected override void Events_Clear()
        {
            // Removed before base cleanup, reversing the order used in Events_Set.
            buttonOkay.__released -= Events_Okay;

            base.Events_Clear();
        }

        private void Events_Okay( GameObject pButton )
        {
            Close();
        }
    }
}
