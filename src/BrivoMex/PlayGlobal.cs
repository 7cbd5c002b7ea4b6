/*
 * Static hub for the play scene: event name strings used with EventManager, dialog ids, input
 * tuning constants, key layer choices, and static references to the scene's main components.
 * Components assign these references themselves, as PlayGame does in Awake. Dispose nulls all ten,
 * and Init does nothing.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
    public class PlayGlobal
    {
        public const string EVENT_FLIP_COMPLETE = "FLIP_COMPLETE";
        public const string EVENT_JELLY_MOVE_START = "JELLY_MOVE_START";
        public const string EVENT_JELLY_MOVE_COMPLETE = "JELLY_MOVE_COMPLETE";

        public const string EVENT_JELLY_FALL_START = "JELLY_FALL_START";

        public const string EVENT_JELLY_FALL_COMPLETE = "JELLY_FALL_COMPLETE";


        public const string EVENT_JELLY_SPECIAL = "JELLY_SPECIAL";
        public const string EVENT_JELLY_SELECT = "JELLY_SELECT";
        public const string EVENT_JELLY_SAVED = "JELLY_SAVED";
        public const string EVENT_ROTATE_START = "ROTATE START";
        public const string EVENT_ROTATE_CHANGE = "ROTATE CHANGE";
        public const string EVENT_ROTATE_COMPLETE = "ROTATE COMPLETE";
        public const string EVENT_LEVEL_BEGIN = "LEVEL_BEGIN";
        public const string EVENT_LEVEL_UNDO = "LEVEL_UNDO";
        public const string EVENT_LEVEL_UNDO_STARTED = "LEVEL_UNDO_STARTED";
        public const string EVENT_DIALOGS_OPEN = "DIALOGS_OPEN";
        public const string EVENT_DIALOGS_CLOSE = "DIALOGS_CLOSE";
        public const string EVENT_UI_VIEW = "UI VIEW";
        public const string EVENT_UI_PLAY = "UI PLAY";
        /// <summary>
        /// These two values match the literal strings that PlayGame registers and removes.
        /// </summary>
        public const string EVENT_UI_VIEW_ZOOM = "UI ZOOM";
        public const string EVENT_UI_VIEW_SWIPE = "UI SWIPE";

        /// <summary>
        /// Dialog ids passed as data when "DIALOGS_OPEN" is called; PlayGame.Begin sends "INTRO".
        /// </summary>
        public const string DIALOGS_MENU = "MENU";
        public const string DIALOGS_INTRO = "INTRO";
        public const string DIALOGS_RESULTS = "RESULTS";
        public const string DIALOGS_SAVE = "SAVE"; 

        public const float INPUT_DOUBLETAP_TIME = 0.5f;
        public const float INPUT_TAP_TIME = 0.8f;
        public const float INPUT_SWIPE_MIN_DISTANCE = 0.4f;
        public const float INPUT_PAN_DISTANCE = 0.1f;
        public const float INPUT_SWIPE_DOT = 0.7f;
        public const float INPUT_HOLD_TIME = 1f;
        public const float INPUT_HOLD_THRESHOLD = 0.05f;

        /// <summary>
        /// Game keys live on Layer1 and dialog keys on Layer2, so removing Layer1 drops every game
        /// binding while leaving dialog keys in place.
        /// </summary>
        public const InputKey.InputLayer INPUT_KEY_GAME = InputKey.InputLayer.Layer1;
        public const InputKey.InputLayer INPUT_KEY_DIALOG = InputKey.InputLayer.Layer2;




        #region REFERENCES
        /// <summary>
        /// Each reference stays null until its component assigns it, so teardown code such as
        /// Robot.Events_Clear checks level before using it.
        /// </summary>
        public static PlayGame game;
        public static PlayUI ui;
        public static PlayCamera camera;
        public static PlayLevel level;
        public static PlayExit exit;
        public static PlayAudio audio;
        public static HistoryManager history;
        public static TutorialManager tutorials;
        public static PlayDialogs dialogs;
        public static Environment environment;
        #endregion

        public static void Init()
        {
        }
        
        /// <summary>
        /// Returns every reference to null; any later access throws until the components assign
        /// themselves again.
        /// </summary>
        public static void Dispose()
        {
            game = null;
            ui = null;
            camera = null;
            level = null;
            exit = null;
            audio = null;
            history = null;
            tutorials = null;
            dialogs = null;
            environment = null;
        }
    }
}
