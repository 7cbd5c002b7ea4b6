/*
 * Records history state for the sibling Treasure found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back to it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Treasure : HistoryTarget
	{
		private Treasure treasure;
		protected override void Awake ()
		{
			base.Awake();
			treasure = GetComponent<Treasure>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Treasure item = new HistoryItem_Treasure(index);
			treasure.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Treasure item = pItem as HistoryItem_Treasure;
			treasure.History_Set(item);
		}
	}
}
