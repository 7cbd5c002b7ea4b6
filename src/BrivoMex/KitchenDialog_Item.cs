/*
 * Kitchen dialog showing one food item. Set finds the item's DataFood by type and fills the title,
 * description, reward text and sprite, and Refresh decides whether the Claim button or the earned
 * text shows. An item is claimable when the player owns the food but foodPrevious does not yet
 * list it. Claiming adds it to foodPrevious, grants the reward through DataReward.Claim and, in
 * the callback, re-evaluates both the food item and this dialog. Close and cancel close the
 * dialog; select claims only when the item is claimable.
 */
using UnityEngine;
using TMPro;
using CymeLio.Dialogs;
using BrivoMex.Data;
using CymeLio.Localization;

namespace BrivoMex
{
    public class KitchenDialog_Item : KitchenDialogKeyInput
    {
        [Header("Buttons")]
        public GameUIButtonScale buttonClose;
        public GameUIButtonScale buttonClaim;

        [Header("Text")]
        public TextMeshPro textTitle;
        public TextMeshPro textDescription;
        public TextMeshPro textClaimed;

        [Header("Renderables")]
        public SpriteRenderer sprite;
        public SpriteMipMapBiasRuntime mips;
        
        /// <summary>
        /// The food button that opened the dialog; its ProcessLock is called after a claim.
        /// </summary>
        private KitchenFoodItem item;
        private DataFood data;
        private bool unlock;

        public override void Open()
        {
            base.Open();

            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_PANEL, GlobalAudio.CHANNEL_SFX );
        }
        
        public override void Close ()
        {
            base.Close ();

            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_PANEL_CLOSE, GlobalAudio.CHANNEL_SFX );
        }

        public void Set( KitchenFoodItem pFood )
        {
            item = pFood;

            data = GlobalReference.data.kitchen.food.Find( ( oFind ) =>
            {
                return oFind.type == pFood.type;
            } );

            textTitle.text = data.name;
            textDescription.text = data.description.ToUpper();
            // For a reward of value 50 this builds the localized earned text followed by
            // '<size=+10>+50 <reward name>!</size>', where the reward name is localized under
            // 'REWARD ' plus the upper-cased reward type.
            textClaimed.text = Localizer.instance.Get("KITCHEN EARNED") + " <size=+10>+" + data.reward.value + " " + Localizer.instance.Get("REWARD " + data.reward.type.ToString().ToUpper()) + "!</size>";
            // The sprite is loaded from Resources by the food type name, so the asset must be
            // named FoodItem_ followed by the type.
            sprite.sprite = Resources.Load<Sprite>("FoodItem_" + data.type.ToString());
            mips.Set();

            Refresh();
        }

        private void Refresh()
        {
            // Food that is owned but not in foodPrevious gives true, so Claim shows. After a claim
            // foodPrevious contains it, so this turns false and the earned text shows instead.
            unlock = !GlobalReference.data.player.foodPrevious.Contains( data.type ) && GlobalReference.data.player.food.Contains( data.type );

            buttonClaim.gameObject.SetActive( unlock );
            textClaimed.gameObject.SetActive( !unlock );
        }

        protected override void Input_Key_Cancel()
        {
            base.Input_Key_Cancel();

            Event_Button_Close( null );
        }

        protected override void Input_Key_Select()
        {
            base.Input_Key_Select();

            if( unlock )
            {
                Event_Button_Claim( null );
            }
        }



        protected override void Events_Set ()
        {
            base.Events_Set ();

            buttonClose.__released += Event_Button_Close;
            buttonClaim.__released += Event_Button_Claim;
        }

        protected override void Events_Clear ()
        {
            base.Events_Clear ();

            buttonClose.__released -= Event_Button_Close;
            buttonClaim.__released -= Event_Button_Claim;
        }

        private void Event_Button_Close( GameObject pButton )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            manager.Close(this);
        }

        private void Event_Button_Claim( GameObject pButton )
        {
            GlobalReference.audio.PlayClip( GlobalAudio.CLIP_CLICK, GlobalAudio.CHANNEL_SFX );

            // Added before the reward claim so the Refresh in the callback sees the item as
            // claimed and hides the Claim button.
            GlobalReference.data.player.foodPrevious.Add( data.type );

            DataReward.Claim( data.reward, () => {

                item.ProcessLock();

                Refresh();
            } );
        }
    }
}
