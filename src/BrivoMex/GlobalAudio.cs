/*
 * Owns game audio on top of AudioManager. It registers itself as GlobalReference.audio, caches the
 * MUSIC and SFX channels and the music clip, applies the player's saved volumes and fades the
 * music in at start. Other scripts play one-shot clips through PlayClip with the names below.
 * Volume changes arrive as global events whose float payload is written straight onto a channel.
 * One music player is kept and reused across fade-in, fade-out and focus regain.
 */
using UnityEngine;

namespace BrivoMex
{
    public class GlobalAudio : AudioManager
    {
        public const string CHANNEL_SFX = "SFX";
        public const string CHANNEL_MUSIC = "MUSIC";

        public const string CLIP_CLICK = "CLICK";
        public const string CLIP_PANEL = "PANEL";
        public const string CLIP_PANEL_CLOSE = "PANEL CLOSE";
        public const string CLIP_LEVEL = "LEVEL";

        /// <summary>
        /// The single music voice; it is replaced only when it is null or no longer playing.
        /// </summary>
        private AudioPlayer musicPlayer;
        private AudioPlayerClip musicPlayerClip;

        [HideInInspector]
        public AudioChannel channelMusic;

        [HideInInspector]
        public AudioChannel channelSFX;

        /// <summary>
        /// Starts true, so the first focus event after launch does not restart music; only a true
        /// that follows a false resumes playback.
        /// </summary>
        private bool playerHasFocus = true;



        protected override void Awake()
        {
            base.Awake();
            
            GlobalReference.audio = this;
            channelMusic = GetChannel( CHANNEL_MUSIC );
            channelSFX = GetChannel( CHANNEL_SFX );
            // The music clip is looked up under the same name as the music channel.
            musicPlayerClip = GetClip( CHANNEL_MUSIC );
        }

        protected override void Start()
        {
            base.Start();

            // Start runs after every Awake, so GlobalReference.data must already hold the player's
            // saved volumes here.
            channelMusic.volume = GlobalReference.data.player.volumeMusic;
            channelSFX.volume = GlobalReference.data.player.volumeFX;

            Music_FadeIn( 8 );
        }

        protected void OnApplicationFocus(bool pFocus)
        {
            if (pFocus)
            {
                if (!playerHasFocus)
                {
                    musicPlayer.SetPlaying(true);
                }
                playerHasFocus = true;
            }
            else
            {
                playerHasFocus = false;
            }
        }

        public void Music_FadeIn( float pTime = 2 )
        {
            // Reuses a player that is still playing, so calling this twice fades the same voice
            // instead of stacking a second music track.
            if( musicPlayer == null || !musicPlayer.playing )
            {
                musicPlayer = PlayClip( musicPlayerClip, channelMusic );
            }

            // Fades from silence to a target volume drawn from the clip's volume Range, over pTime
            // (8 when called from Start, 2 by default).
            musicPlayer.Fade( pTime, new Range( 0, musicPlayerClip.volume.Random() ) );
        }

        public void Music_FadeOut( System.Action pCallback = null )
        {
            if( musicPlayer != null && musicPlayer.playing )
            {
                // Fades from 1 to 0 over 2, then stops the player and runs the callback. When
                // nothing is playing the callback runs at once, so callers get it in both
                // branches.
                musicPlayer.Fade(2, new Range(1, 0), (a) =>
                {
                    musicPlayer.Stop(); 
                    if (pCallback != null)
                    {
                        pCallback();
                    }
                });
            }
            else
            {
                if (pCallback != null)
                {
                    pCallback();
                }
            }
        }



        protected override void Events_Set()
        {
            base.Events_Set();

            EventObject eVolumeFX = EventManager.RegisterEvent( GlobalReference.EVENT_VOLUME_FX );
            EventObject eVolumeMusic = EventManager.RegisterEvent( GlobalReference.EVENT_VOLUME_MUSIC );

            eVolumeFX.scope = EventManager.EventScope.Global;
            eVolumeMusic.scope = EventManager.EventScope.Global;

            EventManager.AddListener( GlobalReference.EVENT_VOLUME_FX, Event_Volume_FX );
            EventManager.AddListener( GlobalReference.EVENT_VOLUME_MUSIC, Event_Volume_Music );
        }

        protected override void Events_Clear()
        {
            base.Events_Clear();

            EventManager.RemoveListener( GlobalReference.EVENT_VOLUME_FX, Event_Volume_FX);
            EventManager.RemoveListener( GlobalReference.EVENT_VOLUME_MUSIC, Event_Volume_Music);
        }

        private void Event_Volume_FX( object oData )
        {
            // The payload must be a boxed float; an int or double would throw InvalidCastException
            // on unboxing.
            float fVol = (float)oData;

            channelSFX.volume = fVol;
        }

        private void Event_Volume_Music( object oData )
        {
            float fVol = (float)oData;

            channelMusic.volume = fVol;
        }
    }
}
