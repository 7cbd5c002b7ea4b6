/*
 * Reward popup for undos, built like the lives popup. Set(2) shows '+2 TIME COOKIES!'. 'GET 0'
 * plays on Open and 'GET 1' on Opened, which is also where the hit button is subscribed. A tap,
 * select or cancel each play a click and close the dialog. ParticlesBurst lets other code play the
 * burst effect on demand.
 */
using UnityEngine;
using TMPro;
using CymeLio.Dialogs;

namespace BrivoMex
{
    public class KitchenDialog_Undos_Claim : KitchenDialogKeyInput
    {
        public TextMeshPro textCount;
        public ParticleSystem particlesBurst;
        public InputColliderTouchButton buttonHit;
        

        public void Set( int pUndos )
        {
            textCount.text = "+" + pUndos + " TIME COOKIES!";
        }

        public override void Opened()
        {
            base.Opened();

            GlobalReference.audio.PlayClip( "GET 1", GlobalAudio.CHANNEL_SFX );

            // The hit button can close the dialog only after Opened has run; the handler is
            // removed in Events_Clear.
            buttonHit.__released += Event_Button_Hit;
        }

        internal void ParticlesBurst()
        {
            particlesBurst.Play();
        }

        public override void Open()
        {
            base.Open();

            GlobalReference.audio.PlayClip( "GET 0", GlobalAudio.CHANNEL_SFX );
        }

        protected override void Input_Key_Cancel()
        {
            base.Input_Key_Cancel();

            Event_Button_Hit( null );
        }

        protected override void Input_Key_Select()
        {
            base.Input_Key_Select();

            Event_Button_Hit(null);
        }



        protected override void Events_Clear()
        {
            base.Events_Clear();

            buttonHit.__released -= Event_Button_Hit;
        }

        private void Event_Button_Hit( GameObject pParams )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            Close();
        }
    }
}
