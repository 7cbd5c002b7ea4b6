/*
 * Trigger action that toggles the BlockHideable on its own GameObject each time Execute runs;
 * Awake caches the component.
 */
using UnityEngine;

namespace BrivoMex
{
	[RequireComponent(typeof(BlockHideable))]
	public class TriggerAction_ToggleHideable : TriggerAction
	{
		private BlockHideable block;

		private void Awake()
		{
			block = GetComponent<BlockHideable>();
		}

		public override void Execute(GameObject pCaller)
		{
			base.Execute (pCaller);
			block.Toggle();
		}
	}
}
