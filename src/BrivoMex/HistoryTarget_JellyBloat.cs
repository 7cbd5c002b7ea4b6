/*
 * Records history state for the sibling Jelly_Bloat found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back to it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBloat : HistoryTarget
	{
		private Jelly_Bloat bloat;
		protected override void Awake ()
		{
			base.Awake();
			bloat = GetComponent<Jelly_Bloat>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_JellyBloat item = new HistoryItem_JellyBloat(index);
			bloat.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_JellyBloat item = pItem as HistoryItem_JellyBloat;
			bloat.History_Set(item);
		}
	}
}
