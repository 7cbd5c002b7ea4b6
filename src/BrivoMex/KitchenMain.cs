/*
 * Main controller of the Kitchen scene. It registers as KitchenGlobal.main, holds the tint for
 * locked food, and handles the back and achievements buttons. Food items call MoreInfo, which
 * opens the kitchen item dialog for items that are unlocked or pending a claim, and a global
 * locked message for all others.
 */
using UnityEngine;
using CymeLio.Scenes;
using CymeLio.Dialogs;
using CymeLio.Localization;

namespace BrivoMex
{
	public class KitchenMain : ScenePart
	{
        public InputColliderTouchButton buttonBack;
        public InputColliderTouchButton buttonAchievements;

        /// <summary>
        /// Tint that KitchenFoodItem applies to its sprite while the item is not unlocked.
        /// </summary>
        public Color lockedColor;



        protected override void Awake()
        {
            base.Awake();

            KitchenGlobal.main = this;

            Events_Set();
        }

        private void OnDestroy()
        {
            Events_Clear();
        }



        public void MoreInfo( KitchenFoodItem pItem )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );
            
            // The dialog registered as ITEM must be a KitchenDialog_Item; with the as cast, any
            // other type yields null and the Set call throws NullReferenceException.
            if( pItem.unlocked || pItem.unlock )
            {
                ( KitchenGlobal.dialogs.Open( "ITEM" ) as KitchenDialog_Item ).Set( pItem );
            }
            else
            {
                ( GlobalReference.dialogs.Open( GlobalReference.DIALOGS_MESSAGE ) as GlobalDialog_Message ).Set( Localizer.instance.Get( "KITCHEN ITEM LOCKED TITLE" ), Localizer.instance.Get( "KITCHEN ITEM LOCKED MESSAGE" ) );
            }
        }



        private void Events_Set()
        {
            buttonBack.__released += Event_Back;
            buttonAchievements.__released += Event_Achievements;
        }

        private void Events_Clear()
        {
            buttonBack.__released -= Event_Back;
            buttonAchievements.__released -= Event_Achievements;
        }



        private void Event_Back( GameObject pCaller )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            // Back leaves for the Map scene, not the main menu.
            GlobalReference.game.Load(GlobalReference.SCENE_MAP);
        }

        private void Event_Achievements(GameObject pCaller)
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            GlobalReference.platforms.Achievements_Show();
        }
    }
}
