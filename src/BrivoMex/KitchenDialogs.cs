/*
 * Kitchen dialog manager that registers itself as KitchenGlobal.dialogs in Awake; KitchenMain
 * opens the item dialog through it.
 */
using CymeLio.Dialogs;

namespace BrivoMex
{
    public class KitchenDialogs : DialogManager
    {
        protected override void Awake()
        {
            base.Awake();

            KitchenGlobal.dialogs = this;
        }
    }
}
