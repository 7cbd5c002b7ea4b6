/*
 * Records the sibling Trigger's active, occupied, occupier and affector fields: Capture copies the
 * four into an item tagged with index, and Restore assigns them straight back without going
 * through any trigger method.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Trigger : HistoryTarget
	{
		private Trigger trigger;
		protected override void Awake ()
		{
			base.Awake();
			trigger = GetComponent<Trigger>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Trigger item = new HistoryItem_Trigger(index);
			item.active = trigger.active;
			item.occupied = trigger.occupied;
			item.occupier = trigger.occupier;
			item.affector = trigger.affector;
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Trigger item = pItem as HistoryItem_Trigger;
			trigger.active = item.active;
			trigger.occupied = item.occupied;
			trigger.occupier = item.occupier;
			trigger.affector = item.affector;
		}
	}
}
