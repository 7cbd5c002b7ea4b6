/*
 * Main menu scene root that initializes MainMenuGlobal on Awake and clears its static ui reference
 * when destroyed.
 */
using UnityEngine;
using CymeLio.Scenes;

namespace BrivoMex
{
	public class MainMenu : Scene
	{
        public override void Awake ()
        {
            base.Awake ();

            MainMenuGlobal.Init();
        }

        public override void OnDestroy ()
        {
            base.OnDestroy();

            MainMenuGlobal.Clear();
        }
	}
}
