/*
 * Closes itself through the manager delay seconds after opening completes. The timer starts in
 * Opened rather than Open, so an entrance animation does not use up the delay, and Stop cancels
 * the countdown.
 */
using UnityEngine;

namespace CymeLio.Dialogs
{
	public class DialogTimed : Dialog
	{
		public float delay;
		
		protected bool waiting;
		protected float time;
		
		public override void Open()
		{
			waiting = false;
			base.Open();
		}

		public override void Opened()
		{
			base.Opened();

			time = 0;
			waiting = true;
		}
		
		public virtual void Update()
		{
			if(waiting)
			{
				// Uses scaled time regardless of ignoreTimeScale, so at timeScale 0 the dialog
				// never closes.
				time += Time.deltaTime;
				
				if(time >= delay)
				{
					time = 0;
					waiting = false;
					manager.Close(this);
				}
			}
		}
		
		public virtual void Stop()
		{
			time = 0;
			waiting = false;
		}
	}
}
