/*
 * Records which jelly the sibling JellyManager holds: Capture stores its jelly reference in an
 * item tagged with index, and Restore reapplies it through manager.Set rather than assigning the
 * field.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyManager : HistoryTarget
	{
		private JellyManager manager;
		protected override void Awake ()
		{
			base.Awake();
			manager = GetComponent<JellyManager>();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_JellyManager item = new HistoryItem_JellyManager(index);
			item.jelly = manager.jelly;
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_JellyManager item = pItem as HistoryItem_JellyManager;
			manager.Set(item.jelly);
		}
	}
}
