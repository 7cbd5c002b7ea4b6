/*
 * Records history state for the sibling Jelly found in Awake: Capture has it fill a Jelly item
 * tagged with index, and Restore passes a matching item back.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Jelly : HistoryTarget
	{
		private Jelly jelly;
		protected override void Awake ()
		{
			base.Awake();
			jelly = GetComponent<Jelly>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Jelly item = new HistoryItem_Jelly(index);
			jelly.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Jelly item = pItem as HistoryItem_Jelly;
			jelly.History_Set(item);
		}
	}
}
