/*
 * Main menu buttons and keys: Play loads the Map scene, Settings opens the global settings dialog,
 * and Exit asks for confirmation before calling game.Exit. The select and cancel keys on Layer1
 * trigger Play and, after 0.1 of a second, Exit. It registers as MainMenuGlobal.ui in Awake and
 * wires its events in Start, where it also opens the notifications prompt if the player has not
 * seen it.
 */
using UnityEngine;

using CymeLio;
using CymeLio.Localization;

namespace BrivoMex
{
    public class MainMenuUI : MonoBehaviour
    {
        public GameUIButtonScale buttonPlay;
        public GameUIButtonScale buttonSettings;
        public GameUIButtonScale buttonExit;


        private void Awake()
        {
            MainMenuGlobal.ui = this;
        }
        
        private void Start()
        {
            // Wired in Start, after every Awake in the scene. It reads key bindings from
            // GlobalReference.data, so that must be set by then.
            Events_Set();

            // Asks once for push notifications; the prompt records that it was seen.
            if (!GlobalReference.data.player.seenNotifications)
            {
                GlobalReference.dialogs.Open(GlobalReference.DIALOGS_NOTIFY);
            }
        }

        private void OnDestroy()
        {
            Events_Clear();
        }

        private void Events_Set()
        {
            buttonPlay.__released += Event_Button_Play;
            buttonSettings.__released += Event_Button_Setting;
            buttonExit.__released += Event_Button_Exit;
            
            Data.DataPlayerInput input = GlobalReference.data.player.input;

            // Layer1 matches MainMenuGlobal.INPUT_KEY_GAME; while a global dialog's blocker is up,
            // GlobalDialogs sets the key layer mask to Layer3.
            InputManager.Keys_AddListeners( input.keySelect.key, InputKey.InputLayer.Layer1, null, Event_Key_Select_Released );
            InputManager.Keys_AddListeners( input.keyCancel.key, InputKey.InputLayer.Layer1, null, Event_Key_Cancel_Released);
        }
        
        private void Events_Clear()
        {
            buttonPlay.__released -= Event_Button_Play;
            buttonSettings.__released -= Event_Button_Setting;
            buttonExit.__released -= Event_Button_Exit;

            Data.DataPlayerInput input = GlobalReference.data.player.input;

            // Reads the bindings again, so removal matches the added listeners only while the
            // bound keys are unchanged.
            InputManager.Keys_RemoveListeners( input.keySelect.key, InputKey.InputLayer.Layer1, null, Event_Key_Select_Released);
            InputManager.Keys_RemoveListeners( input.keyCancel.key, InputKey.InputLayer.Layer1, null, Event_Key_Cancel_Released);
        }



        private void Event_Button_Play( GameObject pCaller )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            GlobalReference.game.Load( GlobalReference.SCENE_MAP );
        }

        private void Event_Button_Setting( GameObject pCaller )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            GlobalReference.dialogs.Open( GlobalReference.DIALOGS_SETTINGS );
        }

        private void Event_Button_Exit( GameObject pCaller )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            ( GlobalReference.dialogs.Open(GlobalReference.DIALOGS_CONFIRM) as GlobalDialog_Confirm ).Set( Localizer.instance.Get( "GAME EXIT TITLE" ), Localizer.instance.Get( "GAME EXIT MESSAGE" ), () =>
            {
                GlobalReference.game.Exit();
            } );
        }
        
        private void Event_Key_Select_Released()
        {
            Event_Button_Play(null);
        }
        
        private void Event_Key_Cancel_Released()
        {
            // Wait
            Global.instance.Wait( 0.1f, () => { Event_Button_Exit( null ); }, true );
        }
    }
}
