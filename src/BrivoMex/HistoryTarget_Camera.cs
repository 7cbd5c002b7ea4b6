/*
 * Snapshots and restores the global camera for the history system: Capture has PlayGlobal.camera
 * fill a camera item tagged with this target's index, and Restore hands a matching item back.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Camera : HistoryTarget
	{
		protected override void Awake ()
		{
			base.Awake();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Camera item = new HistoryItem_Camera(index);
			PlayGlobal.camera.History_Get(ref item);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Camera item = pItem as HistoryItem_Camera;
			PlayGlobal.camera.History_Set(item);
		}
	}
}
