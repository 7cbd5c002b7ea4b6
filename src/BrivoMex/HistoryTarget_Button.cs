/*
 * Undo support for a trigger button. The item records whether the button is on, Capture stamps the
 * item with the registered index, and Restore reapplies the saved value through the button's Set.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Button : HistoryItem
	{
		public bool on;

		public HistoryItem_Button(int pIndex) : base(pIndex)
		{
		}
	}

	public class HistoryTarget_Button : HistoryTarget
	{
		private TriggerButton button;

		protected override void Awake()
		{
			base.Awake();

			button = GetComponent<TriggerButton>();
		}

		public override HistoryItem Capture()
		{
			return new HistoryItem_Button(index) {
				on = button.on
			};
		}

		public override void Restore(HistoryItem pItem)
		{
			base.Restore(pItem);

			// The cast matches only because the manager routes each item back to the target whose
			// index produced it.
			HistoryItem_Button item = (HistoryItem_Button)pItem;

			button.Set(item.on);
		}
	}
}
