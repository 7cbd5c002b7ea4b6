/*
 * Records history state for the sibling Jelly_Bubbles found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back to it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBubbles : HistoryTarget
	{
		private Jelly_Bubbles bubbles;
		protected override void Awake ()
		{
			base.Awake();
			bubbles = GetComponent<Jelly_Bubbles>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_JellyBubbles item = new HistoryItem_JellyBubbles(index);
			bubbles.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_JellyBubbles item = pItem as HistoryItem_JellyBubbles;
			bubbles.History_Set(item);
		}
	}
}
