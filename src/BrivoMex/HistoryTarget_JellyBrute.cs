/*
 * Records history state for the sibling Jelly_Brute found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back to it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBrute : HistoryTarget
	{
		private Jelly_Brute brute;
		protected override void Awake ()
		{
			base.Awake();
			brute = GetComponent<Jelly_Brute>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_JellyBrute item = new HistoryItem_JellyBrute(index);
			brute.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_JellyBrute item = pItem as HistoryItem_JellyBrute;
			brute.History_Set(item);
		}
	}
}
