/*
 * Trigger for collectible pickups: only a Jelly that enters collects it, and the trigger then
 * switches itself off.
 */
using UnityEngine;
using BrivoMex;

namespace BrivoMex
{
	public class TriggerCollect : Trigger
	{
		private Collect collect;

		public override void Awake()
		{
			base.Awake();

			// Collect triggers keep no history, so the history component from the base class is
			// removed.
			DestroyObject(this.history);
			this.history = null;

			this.collect = this.GetComponent<Collect>();
		}

		public override void Init()
		{
			base.Init();
		}
		
		protected override void Enter(TriggerAffector pObject)
		{
			Jelly v_player = pObject.GetComponent<Jelly>();

			if(v_player != null)
			{
				base.Enter(pObject);
				
				this.active = false;
				this.collect.Event_Collected(v_player);
			}
			else
			{
				// Non-jelly affectors skip base Enter and leave the trigger unoccupied.
				this.occupied = false;
			}
		}
	}
}
