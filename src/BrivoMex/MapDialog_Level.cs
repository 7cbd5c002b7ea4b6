/*
 * Map dialog describing one level. Set loads the level's data and the player's saved progression,
 * then fills the title, chapter number, best time, moves and earned stars. It shows '-' and no
 * stars when there is no progression. Play or select loads the level by index, close or cancel
 * closes the dialog, and panel sounds play on open and close.
 */
using UnityEngine;
using TMPro;
using CymeLio.Dialogs;

namespace BrivoMex
{
    public class MapDialog_Level : MapDialogKeyInput
    {
        public GameUIButtonScale buttonClose;
        public GameUIButtonScale buttonPlay;

        public TextMeshPro textChapter;
        public TextMeshPro textTitle;
        public TextMeshPro textTime;
        public TextMeshPro textMoves;

        public tk2dSprite[] stars;

        private int levelIndex;

        private Data.DataLevel data;
        private Data.DataPlayerProgression progress;

        public void Set( int pLevelIndex )
        {
            levelIndex = pLevelIndex;
            // Looks up the level at levelIndex with 0 as the first argument; the progression is
            // then found by the level's name.
            data = GlobalReference.data.levels.FromIndex( 0, levelIndex );
            progress = GlobalReference.data.player.Progression_FromName( data.name );

            // All stars are hidden first, so a dialog reused for another level shows none left
            // over.
            for( int i = 0; i < stars.Length; i++ )
            {
                stars[i].gameObject.SetActive( false );
            }

            textTitle.text = data.title;
            // index is zero-based, so index 0 shows as chapter 1.
            textChapter.text = ( data.index + 1 ).ToString();

            textTime.text = "-";
            textMoves.text = "-";

            // Refresh progress
            if( progress != null )
            {
                int fMinutes = (int)Mathf.Floor(progress.time / 60);
                // Example: time 125.7 gives minutes Floor(2.095)=2 and seconds 125-120=5, shown as
                // '2:05'.
                int fSeconds = (int)progress.time - (fMinutes * 60);

                textTime.text = fMinutes + ":" + fSeconds.ToString( "00" );
                textMoves.text = progress.moves.ToString();

                for( int j = 0; j < stars.Length; j++ )
                {
                    // Star j shows when the earned count exceeds j, so 2 earned stars light the
                    // first two sprites.
                    stars[j].gameObject.SetActive( progress.stars > j );
                }
            }
        }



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



        protected override void Input_Key_Cancel()
        {
            base.Input_Key_Cancel();

            Events_Close( null );
        }

        protected override void Input_Key_Select()
        {
            base.Input_Key_Select();

            Events_Play(null);
        }



        protected override void Events_Set ()
        {
            base.Events_Set ();

            buttonClose.__released += Events_Close;
            buttonPlay.__released += Events_Play;
        }

        protected override void Events_Clear ()
        {
            // Removes the buttons before base cleanup, the reverse of Events_Set.
            buttonClose.__released -= Events_Close;
            buttonPlay.__released -= Events_Play;

            base.Events_Clear ();
        }

        private void Events_Close( GameObject pButton )
        {
            Close();
        }

        private void Events_Play( GameObject pButton )
        {
            GlobalReference.game.LoadLevel( levelIndex );
        }
    }
}
