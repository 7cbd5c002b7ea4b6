/*
 * Records history state for the Filter on the same GameObject, fetched once in Awake; Capture has
 * it fill an item tagged with index, and Restore passes a matching item back.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Filter : HistoryTarget
	{
		private Filter filter;
		protected override void Awake ()
		{
			base.Awake();
			filter = GetComponent<Filter>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Filter item = new HistoryItem_Filter(index);
			filter.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Filter item = pItem as HistoryItem_Filter;
			filter.History_Set(item);
		}
	}
}
