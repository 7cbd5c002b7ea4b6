/*
 * Rotating saw trigger that kills a jelly or interactable entering it and then releases the
 * affector.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerSaw : Trigger
	{
		private const float SPEED = -4.0f;
		public Transform blade;

		private void Update()
		{
			// The blade spins only while the level is in Play, so any other state freezes it; the
			// negative SPEED sets the spin direction.
			if(PlayGlobal.level.state == PlayLevel.State.Play)
			{
				blade.RotateAround(_transform.right, SPEED * Time.deltaTime);
			}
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
				// Release starts right after Die, in the same call.
				Affector_Release();
			}
			else if(v_interactable != null)
			{
				v_interactable.Die();
				Affector_Release();
			}
		}
		
		protected override void Exit(TriggerAffector pAffector)
		{
			base.Exit(pAffector);
			PlayGlobal.game.Input_Flush();
		}
	}
}
