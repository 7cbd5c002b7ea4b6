
/*
 * Static holder for the main menu: its game input layer and the MainMenuUI reference, which is set
 * in Awake and nulled by Clear.
 */
namespace BrivoMex
{
	public class MainMenuGlobal
	{
        public const InputKey.InputLayer INPUT_KEY_GAME = InputKey.InputLayer.Layer1;

		public static MainMenuUI ui;

        public static void Init()
        {
        }

        public static void Clear()
        {
            ui = null;
        }
    }


}
