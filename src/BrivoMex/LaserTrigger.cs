/*
 * Runs every action, passing its own GameObject, both when an emitter's beam starts hitting it
 * (On) and when it stops (Off). The on flag records which of these happened last.
 */
using UnityEngine;

namespace BrivoMex
{
	public class LaserTrigger : MonoBehaviour
	{
		public TriggerAction[] actions;
		
		protected bool on;
		protected LaserEmitter emitter;
		
		public virtual void On(LaserEmitter pEmmitter)
		{
			on = true;
			
			for(var i = 0; i < actions.Length; i++)
			{
				actions[i].Execute(gameObject);
			}
		}

		public virtual void Off()
		{
			on = false;
			
			for(var i = 0; i < actions.Length; i++)
			{
				actions[i].Execute(gameObject);
			}
			
			emitter = null;
		}
	}
}
