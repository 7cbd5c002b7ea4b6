/*
 * Trigger that opens a tutorial dialog showDelay seconds after a jelly enters, at most showCount
 * times, and cancels any pending open before it schedules a new one.
 */
using UnityEngine;
using CymeLio;

namespace BrivoMex
{
	public class TriggerTutorial : Trigger
	{
		public TutorialDialogSource tutorial;
		public int showCount;
		public float showDelay;

		private int count = 0;
		private Global.WaitItem waitHandle;

		protected override void OnDestroy()
		{
			if(Global.instance != null)
			{
				// Cancels a pending open before teardown; skipped when Global is already gone.
				Global.instance.Wait_Remove(waitHandle);
			}

			base.OnDestroy();
		}
		
		protected override void Enter(TriggerAffector pObject)
		{
			base.Enter(pObject);
			
			PlayGlobal.game.Input_Flush();
			
			// Only jellies count; other affectors still occupy the trigger through base Enter but
			// show nothing.
			if(pObject.GetComponent<Jelly>() != null)
			{
				if(count < showCount)
				{
					Global.instance.Wait_Remove(waitHandle);
					count++;

					waitHandle = Global.instance.Wait(showDelay, delegate() { PlayGlobal.tutorials.Open(tutorial); }, true);
				}
			}
		}
	}
}
