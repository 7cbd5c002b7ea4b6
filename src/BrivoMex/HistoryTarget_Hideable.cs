/*
 * Records the hideable block's state: Capture copies block.state into an item tagged with index,
 * and Restore reapplies it through SetState rather than writing the field directly.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Hideable : HistoryTarget
	{
		private BlockHideable block;
		protected override void Awake ()
		{
			base.Awake();
			block = GetComponent<BlockHideable>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Hideable item = new HistoryItem_Hideable(index);
			item.state = block.state;
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Hideable item = pItem as HistoryItem_Hideable;
			block.SetState(item.state);
		}
	}
}
