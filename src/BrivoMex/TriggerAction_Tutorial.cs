/*
 * Trigger action that opens a tutorial dialog showDelay seconds after it runs, at most showCount
 * times; each run cancels any pending open before it schedules a new one.
 */
using UnityEngine;
using CymeLio;

namespace BrivoMex
{
	public class TriggerAction_Tutorial : TriggerAction
	{		
		public TutorialDialogSource tutorial;
		public int showCount;
		public float showDelay;

		private int count = 0;
		private Global.WaitItem waitHandle;

		private void Awake()
		{
			
		}

		private void OnDestroy()
		{
			// Cancels a pending open so the delegate cannot fire after this component is gone;
			// skipped when Global has already been torn down.
			if(Global.instance != null)
			{
				Global.instance.Wait_Remove(waitHandle);
			}
		}

		public override void Execute(GameObject pCaller)
		{
			base.Execute(pCaller);

			if(count < showCount)
			{
				Global.instance.Wait_Remove(waitHandle);
				count++;

				waitHandle = Global.instance.Wait(showDelay, delegate() { 
					PlayGlobal.tutorials.Open(tutorial); 
				}, true);
			}
		}
	}
}
