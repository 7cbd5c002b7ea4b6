/*
 * Records history state for the sibling BlockMovable found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Movable : HistoryTarget
	{
		private BlockMovable block;
		protected override void Awake ()
		{
			base.Awake();
			block = GetComponent<BlockMovable>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Movable item = new HistoryItem_Movable(index);
			block.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Movable item = pItem as HistoryItem_Movable;
			block.History_Set(item);
		}
	}
}
