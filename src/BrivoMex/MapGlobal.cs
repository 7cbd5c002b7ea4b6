/*
 * Static shared state for the map scene: dialog names, the game and dialog input layers, and the
 * map's dialog manager and UI. The dialog manager and UI are set in their Awake methods. Clear
 * resets only the dialogs field.
 */
using CymeLio.Dialogs;

namespace BrivoMex
{
    public class MapGlobal
	{
		public const string DIALOGS_LEVEL = "LEVEL";

		public const string DIALOGS_LOCK = "STAR LOCK";

		public static MapDialogs dialogs;

		public static MapUI ui;

		public const InputKey.InputLayer INPUT_KEY_GAME = InputKey.InputLayer.Layer1;

		public const InputKey.InputLayer INPUT_KEY_DIALOG = InputKey.InputLayer.Layer2;

		public static void Init()
		{
		}

		public static void Clear()
		{
			dialogs = null;
		}
	}
}
