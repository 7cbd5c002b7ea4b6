/*
 * Static registry for the Kitchen scene: the dialog key, the input layers for game and dialog
 * keys, and references that KitchenDialogs and KitchenMain set in Awake and that Dispose clears
 * when the scene is destroyed.
 */
using BrivoMex.Data;

namespace BrivoMex
{
	public class KitchenGlobal
	{
        public const string DIALOGS_CARD = "CARD";
        
        public const InputKey.InputLayer INPUT_KEY_GAME = InputKey.InputLayer.Layer1;
        public const InputKey.InputLayer INPUT_KEY_DIALOG = InputKey.InputLayer.Layer2;

		public static KitchenDialogs dialogs;
        public static KitchenMain main;

        public static void Init()
        {
        }

        public static void Dispose()
        {
            dialogs = null;
            main = null;
        }
    }
}
