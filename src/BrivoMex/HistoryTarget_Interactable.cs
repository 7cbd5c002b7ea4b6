/*
 * Records history state for the sibling Interactable, which adds this component in its own Awake;
 * Capture has it fill an item tagged with index, and Restore passes a matching item back.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Interactable : HistoryTarget
	{
		private Interactable interactable;
		protected override void Awake ()
		{
			base.Awake();
			interactable = GetComponent<Interactable>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Interactable item = new HistoryItem_Interactable(index);
			interactable.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Interactable item = pItem as HistoryItem_Interactable;
			interactable.History_Set(item);
		}
	}
}
