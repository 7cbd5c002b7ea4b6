/*
 * Static registry shared by every scene. It holds string keys for dialogs, events and scenes, the
 * input layer used while global dialogs block input, and static references to the game-wide
 * managers. Managers fill their own field in Awake (GlobalAudio and GlobalDialogs do so here).
 * Init stores the Game and marks the registry ready, and Dispose nulls every manager reference.
 */
namespace BrivoMex
{
    using Data;
    using Platforms;

    public class GlobalReference
    {
        public const string DIALOGS_OPEN = "GLOBAL DIALOGS OPEN";
        public const string DIALOGS_CLOSE = "GLOBAL DIALOGS CLOSE";

        public const string DIALOGS_LOADING = "LOADING";
        public const string DIALOGS_CREDITS = "CREDITS";
        public const string DIALOGS_MESSAGE = "MESSAGE";
        public const string DIALOGS_CONFIRM = "CONFIRM";
        public const string DIALOGS_SHARE = "SHARE";
        public const string DIALOGS_NOTIFY = "NOTIFY";
        public const string DIALOGS_SETTINGS = "SETTINGS";
        public const string DIALOGS_SETTINGS_VIDEO = "SETTINGS VIDEO";
        public const string DIALOGS_SETTINGS_INPUT = "SETTINGS INPUT";
        public const string DIALOGS_SETTINGS_INPUT_GET_KEY = "SETTINGS INPUT GET KEY";
        
        /// <summary>
        /// Event names raised with a float payload; GlobalAudio registers them with global scope
        /// and applies them to channel volumes.
        /// </summary>
        public const string EVENT_VOLUME_FX = "VOLUME FX";
        public const string EVENT_VOLUME_MUSIC = "VOLUME MUSIC";
        public const string EVENT_INPUT_CHANGED = "INPUT CHANGED";

        public const string SCENE_MAIN_MENU = "MainMenu"; // Level names
        public const string SCENE_MAP = "Map";
        public const string SCENE_SPLASH = "Splash"; // Level names
        public const string SCENE_KITCHEN = "Kitchen";

        public const string SETTINGS_SUPPORT_EMAIL = "support@game-studio.example";
		/// <summary>
		/// Layer that GlobalDialogs puts on InputManager.keyLayerMask while its blocker is shown;
		/// the scenes' own keys use Layer1 and Layer2.
		/// </summary>
		public const InputKey.InputLayer INPUT_KEY_DIALOGS = InputKey.InputLayer.Layer3;

        public static Game game;
        public static DataManager data;
        public static GlobalDialogs dialogs;
        public static GlobalAudio audio;
        public static PlatformServices platforms;
        public static AnalyticsManager analytics;
        public static NotificationManager notifications;
        /// <summary>
        /// Set only by Init; Dispose clears the references but leaves this flag as it is.
        /// </summary>
        public static bool initialized;

        public static void Init( Game pGame )
        {
            game = pGame;

            initialized = true;
        }

        public static void Dispose()
        {
            game = null;
            data = null;
            dialogs = null;
            audio = null;
            platforms = null;
            analytics = null;
            notifications = null;
        }
    }
}
