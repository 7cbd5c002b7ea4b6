/*
 * Trigger action that calls Automatic_Toggle on the sibling BlockMovable whenever it runs, where
 * TriggerAction_ToggleMovable calls Move instead.
 */
using UnityEngine;
namespace BrivoMex
{
	[RequireComponent(typeof(BlockMovable))]
	public class TriggerAction_ToggleMovable_Automatic : TriggerAction
	{
		private BlockMovable block;

		private void Awake()
		{
			block = GetComponent<BlockMovable>();
		}

		public override void Execute(GameObject pCaller)
		{
			base.Execute (pCaller);
			block.Automatic_Toggle();
		}
	}
}
