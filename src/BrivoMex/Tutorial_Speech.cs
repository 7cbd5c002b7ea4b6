/*
 * Runs a scripted dialogue of speech bubbles set up in the editor. Opened starts at index 0 after
 * a 0.1 second wait. Conversation_Set closes any open bubble and shows the next one, either at
 * once or after its delayStart. Conversation_Show chooses the speaker and camera focus, shows the
 * bubble and plays voice audio. A tap release or the select key then advances, but only once
 * conversationWaitForTap has been set 0.3 seconds after a bubble appears. waitHandle holds the
 * single pending wait, which is cancelled before a new one is made and when the object is
 * destroyed. Close restores the camera target that Open recorded.
 */
namespace BrivoMex
{
    using System.Collections.Generic;
    using UnityEngine;
    public class Tutorial_Speech: Tutorial
    {
        /// <summary>
        /// Indexed by the integer value of SpeechType, with one entry per enum member in
        /// declaration order, so a new speaker type needs a new entry at the matching position.
        /// </summary>
        public static readonly Range[] PITCH                    = 
        {
            new Range(0.77f, 0.77f),
            new Range(0.42f, 0.42f),
            new Range(0.7f, 0.7f),
            new Range(0.84f, 0.84f),
            new Range(0.77f, 0.56f),
            new Range(0.42f, 0.42f),
            new Range(0.56f, 0.56f)
        };
        public const float  PITCH_OFFSET                        = 0.7f;
        public static readonly Vector3 OFFSET                     = new Vector3(0f, 0.35f, 0f);
        public static readonly Range SPEECH_VOLUME              = new Range(1f, 1f);
        /// <summary>
        /// Used in Conversation_Show to turn text length into a spoken word count.
        /// </summary>
        public static readonly float SPEECH_CHARS_PER_WORD      = 5f;
        
        public List<Tutorial_Speech_Bubble> conversation;
        private PlayUISpeech                speech;

        private Transform   cameraFocusOrigin;
        private Jelly       focusJelly;
        private int         conversationIndex;
        private bool        conversationWaitForTap;
        private Range       conversationPitch = new Range();
        private CymeLio.Global.WaitItem waitHandle;

        private void Update()
        {
            // Every tap release checks whether the dialogue can advance; taps before the 0.3
            // second wait are ignored.
            if (InputHelper.Tap_Released())
            {
                Conversation_Waiting();
            }
        }

        protected override void  OnDestroy()
        {
 	        // Cancels a pending wait so no scheduled conversation callback runs after the object
 	        // is destroyed.
 	        CymeLio.Global.instance.Wait_Remove(waitHandle);
            base.OnDestroy();
        }
        public override void Open()
        {
            base.Open();

            // Saved before any bubble moves the camera, so Close can point it back here.
            cameraFocusOrigin = PlayGlobal.camera.target;
        }
        public override void Opened()
        {
            base.Opened();

            conversationIndex = 0;
            // conversation must hold at least one bubble, because index 0 is read without a count
            // check.
            waitHandle = CymeLio.Global.instance.Wait(0.1f, () => Conversation_Set(conversationIndex), true);
        }
        public override void Close()
        {
            base.Close();

            speech.Close();
            PlayGlobal.camera.Set(cameraFocusOrigin, PlayCamera.ZOOM);
        }

        private void Conversation_Set(int pIndex)
        {
	        // Cancels the previous wait so at most one scheduled step is pending at a time.
	        CymeLio.Global.instance.Wait_Remove(waitHandle);
            conversationIndex = pIndex;
            if (speech != null)
            {
                speech.Close();
            }
            // A delayStart of zero or less shows the bubble immediately; otherwise the show waits
            // that many seconds.
            if (conversation[conversationIndex].delayStart <= 0f)
            {
                Conversation_Show();
            }
            else
            {
                waitHandle = CymeLio.Global.instance.Wait(conversation[conversationIndex].delayStart, () => Conversation_Show(), true);
            }
        }
        private void Conversation_Show()
        {
            GameObject focus = PlayGlobal.level.jellies.jelly.gameObject;
            // With no focusReference, the speaker stays the current jelly and the camera does not
            // move. A name that matches no reference, or a reference with no asset, gives the same
            // result.
            if ((conversation[conversationIndex].focusReference != null) && (conversation[conversationIndex].focusReference.Length > 0))
            {
                TutorialDialogRefernce reference = source.references.Find((TutorialDialogRefernce oFind) => oFind.name == conversation[conversationIndex].focusReference);
                if ((reference != null) && (reference.asset != null))
                {
                    // zoom is subtracted from PlayCamera.ZOOM, so a bubble's zoom of 0 keeps the
                    // default value.
                    PlayGlobal.camera.Set(reference.asset.transform, PlayCamera.ZOOM - conversation[conversationIndex].zoom);
                    focus = reference.asset;
                }
            }
            // Only a focus that carries a Jelly component is turned toward the player, and
            // Conversation_Continue resets it later.
            focusJelly = focus.GetComponent<Jelly>();
            if (focusJelly != null)
            {
                focusJelly.LookAt_Player();
            }

            // A localizationKey that is not blank after trimming takes precedence over the inline
            // text. An unset or whitespace-only key falls back to text.
            string text = conversation[conversationIndex].localizationKey != null && conversation[conversationIndex].localizationKey.Trim().Length > 0 ? CymeLio.Localization.Localizer.instance.Get(conversation[conversationIndex].localizationKey) : conversation[conversationIndex].text;
            speech = PlayGlobal.ui.Speech(focus, OFFSET, conversation[conversationIndex].format ? text.ToUpper() : text);
            // Empty text still shows a bubble but plays no voice.
            if (text.Length > 0)
            {
                conversationPitch = PITCH[(int) conversation[conversationIndex].type];
                // Word count is the text length divided by 5, scaled by the pitch range's
                // Lerp(0.5f) and rounded up. If that gives 0.77 for the Bianca entry, a
                // 20-character line gives ceil(4 × 0.77) = ceil(3.08) = 4 words.
                int words = Mathf.CeilToInt((text.Length / SPEECH_CHARS_PER_WORD) * conversationPitch.Lerp(0.5f));
                PlayGlobal.audio.Speech(words, SPEECH_VOLUME, conversationPitch, 0f);
            }
            // Advancing is blocked for 0.3 seconds after each bubble appears, so a tap that
            // arrives too early does not skip it.
            waitHandle = CymeLio.Global.instance.Wait(0.3f, () => conversationWaitForTap = true, true);
        }
        private void Conversation_Continue()
        {
            // The flag is cleared first so a second input in the same frame cannot advance twice.
            conversationWaitForTap = false;
            conversationIndex++;

            // The previous speaker is released from looking at the player before the next bubble
            // chooses a new focus.
            if (focusJelly != null)
            {
                focusJelly.LookAt_Reset();
                focusJelly = null;
            }

            // Moving past the last bubble closes the tutorial instead of indexing beyond the list.
            if (conversationIndex >= conversation.Count)
            {
                Close();
            }
            else
            {
                Conversation_Set(conversationIndex);
            }
        }
        private void Conversation_Waiting()
        {
            if (conversationWaitForTap)
            {
                Conversation_Continue();
            }
        }

        protected override void Events_Set()
        {
            base.Events_Set();

            // The player's select key, on the dialog input channel, advances the dialogue the same
            // way a tap does.
            InputManager.Keys_AddListeners(GlobalReference.data.player.input.keySelect.key, PlayGlobal.INPUT_KEY_DIALOG, null, Event_Key_Continue);
        }
        protected override void Events_Clear()
        {
            base.Events_Clear();

            InputManager.Keys_RemoveListeners(GlobalReference.data.player.input.keySelect.key, PlayGlobal.INPUT_KEY_DIALOG, null, Event_Key_Continue);
        }

        private void Event_Key_Continue()
        {
            Conversation_Waiting();
        }

        /// <summary>
        /// One editor-configured line of dialogue. format defaults to true, which uppercases the
        /// shown text. type selects the speaker's PITCH entry, zoom is subtracted from the default
        /// camera zoom, delayStart is a wait in seconds, and focusReference names an entry in the
        /// tutorial source's references.
        /// </summary>
        [System.Serializable]
        public class Tutorial_Speech_Bubble
        {
            [Multiline]
            public string           text;
            public string           localizationKey;
            public bool             format = true;
            public Tutorial_Speech.SpeechType   type;
            public float            zoom;
            public float            delayStart;
            public string           focusReference;
        }
        /// <summary>
        /// The member order must match the PITCH table, since the cast value is used as the index.
        /// </summary>
        public enum SpeechType
        {
            Bianca,
            Bloat,
            Brain,
            Brawn,
            Bubbles,
            Brute,
            Ship
        }
    }
}
