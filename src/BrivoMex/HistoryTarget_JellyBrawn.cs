/*
 * Records history state for the sibling Jelly_Brawn found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back to it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBrawn : HistoryTarget
	{
		private Jelly_Brawn brawn;
		protected override void Awake ()
		{
			base.Awake();
			brawn = GetComponent<Jelly_Brawn>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_JellyBrawn item = new HistoryItem_JellyBrawn(index);
			brawn.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_JellyBrawn item = pItem as HistoryItem_JellyBrawn;
			brawn.History_Set(item);
		}
	}
}
