/*
 * Spike trigger: a jelly that enters dies and is released, while a movable interactable is impaled
 * and stays held.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerSpikes : Trigger
	{
		/// <summary>
		/// Empty override, so the base Init never runs for spikes.
		/// </summary>
		public override void Init()
		{
		}
		protected override void Enter(TriggerAffector pObject)
		{
			base.Enter(pObject);
			
			Jelly v_player = pObject.GetComponent<Jelly>();
			Interactable v_interactable = pObject.GetComponent<Interactable>();
			PlayGlobal.game.Input_Flush();
			
			if(v_player != null)
			{
				v_player.Die();
				Affector_Release();
			}
			else if(v_interactable != null && v_interactable.moveable)
			{
				// Interactables that are not movable are left alone.
				v_interactable.Impale(this);
			}
		}
		
		protected override void Exit(TriggerAffector pAffector)
		{
			base.Exit(pAffector);
			PlayGlobal.game.Input_Flush();
		}
	}
}
