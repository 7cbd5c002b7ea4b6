/*
 * Splash scene that initialises SplashGlobal on waking, waits waitTime seconds after loading
 * completes, then loads MainMenu. On destruction it passes its wait handle to Wait_Remove and
 * clears SplashGlobal.
 */
using UnityEngine;
using CymeLio;
using CymeLio.Scenes;

namespace BrivoMex
{
	public class Splash : Scene 
	{
		public float waitTime = 2f;
		
		private Global.WaitItem waitHandle;
		
		public override void Awake()
		{
			base.Awake();
			SplashGlobal.Init();
		}
		
		public override void OnDestroy()
		{
			base.OnDestroy();
			CymeLio.Global.instance.Wait_Remove(waitHandle);
			SplashGlobal.Clear();
		}
		
		protected override void Load_Complete()
		{
			base.Load_Complete();
			waitHandle = CymeLio.Global.instance.Wait(waitTime, ()=>
			{
				GlobalReference.game.Load("MainMenu");
			});
		}
	}
}
