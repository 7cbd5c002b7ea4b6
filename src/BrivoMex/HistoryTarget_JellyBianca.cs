/*
 * Records history state for the sibling Jelly_Bianca found in Awake: Capture has it fill an item
 * tagged with index, and Restore passes a matching item back to it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBianca : HistoryTarget
	{
		private Jelly_Bianca bianca;
		protected override void Awake ()
		{
			base.Awake();
			bianca = GetComponent<Jelly_Bianca>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_JellyBianca item = new HistoryItem_JellyBianca(index);
			bianca.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_JellyBianca item = pItem as HistoryItem_JellyBianca;
			bianca.History_Set(item);
		}
	}
}
