/*
 * Map scene root that calls MapGlobal.Init on Awake and MapGlobal.Clear when destroyed.
 */
using UnityEngine;
using CymeLio.Scenes;

namespace BrivoMex
{
    public class Map : Scene
	{
        public override void Awake ()
        {
            base.Awake ();

            MapGlobal.Init();
        }

        public override void OnDestroy ()
        {
            base.OnDestroy();

            MapGlobal.Clear();
        }
	}
}
