/*
 * Runs the play scene's music and sound effects. On wake it registers as PlayGlobal.audio and
 * caches the MUSIC and SFX channels. On start it applies the saved player volumes and loads the
 * music clip without playing it. Scene_Loaded starts this music while GlobalReference.audio fades
 * its own music out, and GAME LOAD START reverses that. Volume events write channel volumes
 * directly, and regaining window focus resumes the music.
 */
using UnityEngine;

namespace BrivoMex {
    public class PlayAudio : AudioManager {
        /// <summary>
        /// Starts true, so a focus-gained event that is not preceded by a focus-lost event does not
        /// touch playback.
        /// </summary>
        private bool playerHasFocus = true;

        [HideInInspector]public AudioChannel music;
        [HideInInspector]public AudioChannel sfx;

        private AudioPlayer playerMusic;

        private const string SPEECH_DROPBAG = "SPEECH";
        private const string SPEECH_LAST_WORD = "SPEECH LAST WORD";
        
        protected override void Awake() {
            // Base look
            base.Awake();

            // Connect
            PlayGlobal.audio = this;

            // Channels
            music = GetChannel("MUSIC");
            sfx = GetChannel("SFX");
        }

        /// <summary>
        /// Volumes come from the saved player data, and channels are cached in Awake, so they exist
        /// before this runs.
        /// </summary>
        protected override void Start() {
            // Base
            base.Start();

            // Set volumes
            sfx.volume = GlobalReference.data.player.volumeFX;
            music.volume = GlobalReference.data.player.volumeMusic;

            // Music
            Music_Init();
        }

        protected override void OnDestroy() {
            // Unbind player music
            if (playerMusic != null)
                playerMusic.Unbind();

            // Inherited
            base.OnDestroy();
        }

        /// <summary>
        /// The music is resumed only on a gain that follows a loss. Repeated gains just keep the
        /// flag true.
        /// </summary>
        protected void OnApplicationFocus(bool pFocus) {
            if (pFocus) {
                // Resume if we were playing before
                if (!playerHasFocus)
                    playerMusic.SetPlaying(true);

                // Set
                playerHasFocus = true;
            }
            else
                playerHasFocus = false;
        }

        /// <summary>
        /// Plays a sentence of pCount words drawn from the SPEECH dropbag and ends it with the
        /// SPEECH LAST WORD clip, all on the SFX channel.
        /// </summary>
        public void Speech(int pCount, Range pVolume, Range pPitch, float pPan) {
            AudioDropbag dropbag = _dropbags[SPEECH_DROPBAG];
            AudioPlayerClip lastClip = GetClip(SPEECH_LAST_WORD);

            Sentence(dropbag, lastClip, pCount, pVolume, pPitch, pPan, sfx);
        }

        /// <summary>
        /// Binds a player to this GameObject and loads the clip; playback starts later in
        /// Music_Play or Music_FadeIn.
        /// </summary>
        private void Music_Init() {
            AudioPlayerClip clip = GetClip("MUSIC");

            playerMusic = music.Bind(gameObject);
            playerMusic.Load(clip.clip, true, 1, 1, 0, 128);
        }

        /// <summary>
        /// Starts local music at a 0 to 1 fade while the global music fades out, so the two tracks
        /// cross over.
        /// </summary>
        private void Music_Play() {
            playerMusic.Play();
            playerMusic.Fade(1, new Range(0, 1));

            GlobalReference.audio.Music_FadeOut();
        }

        // Loaded the game screen
        public void Music_Switch() {
            // Fades the local music from 1 to 0 and stops it when the fade ends, while the global
            // music fades back in.
            playerMusic.Fade(0.3f, new Range(1, 0), (AudioPlayer pPlayer) => pPlayer.Stop());
            GlobalReference.audio.Music_FadeIn(1);
        }

        public void Music_FadeOut() {
            playerMusic.Fade(0.3f, new Range(1, 0), (AudioPlayer pPlayer) => pPlayer.Stop());
        }

        /// <summary>
        /// Play is skipped when the player is already playing, so the fade picks up the running
        /// track.
        /// </summary>
        public void Music_FadeIn() {
            if (!playerMusic.playing) playerMusic.Play();

            playerMusic.Fade(2f, new Range(0, 1));
        }

        /// <summary>
        /// Each listener added here is removed in Events_Clear; both lists must be kept in step.
        /// </summary>
        protected override void Events_Set() {
            // Base
            base.Events_Set();

            // Listeners
            EventManager.AddListener("VOLUME MUSIC", Event_Volume_Music);
            EventManager.AddListener("VOLUME FX", Event_Volume_SFX);
            EventManager.AddListener("Scene_Loaded", Event_Scene_Loaded);

            // Level events
            EventManager.AddListener("GAME LOAD START", Event_Game_Load_Started);
        }

        protected override void Events_Clear() {
            // Base
            base.Events_Clear();

            // Listeners
            EventManager.RemoveListener("VOLUME MUSIC", Event_Volume_Music);
            EventManager.RemoveListener("VOLUME FX", Event_Volume_SFX);
            EventManager.RemoveListener("Scene_Loaded", Event_Scene_Loaded);

            // Level events
            EventManager.RemoveListener("GAME LOAD START", Event_Game_Load_Started);
        }

        // Volume events
        public void Event_Volume_Music(object pParam) {
            // The payload must be a boxed float. A boxed int or double throws InvalidCastException
            // on this unbox.
            music.volume = (float)pParam;
        }

        public void Event_Volume_SFX(object pParam) {
            sfx.volume = (float)pParam;
        }

        public void Event_Scene_Loaded(object pParam) {
            Music_Play();
        }

        // Switch between menu music and game music
        public void Event_Game_Load_Started(object pParam) {
            Music_Switch();
        }

    }

}
