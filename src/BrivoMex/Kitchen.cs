/*
 * Kitchen scene root: it calls KitchenGlobal.Init on Awake and KitchenGlobal.Dispose on destroy,
 * so the static dialogs and main references live only as long as the scene.
 */
using CymeLio.Scenes;

namespace BrivoMex
{
	public class Kitchen : Scene
	{
        public override void Awake ()
        {
            base.Awake ();

            KitchenGlobal.Init();
        }

        public override void OnDestroy ()
        {
            base.OnDestroy();

            KitchenGlobal.Dispose();
        }



        protected override void Load_Complete ()
        {
            base.Load_Complete ();
        }
    }
}
