/*
 * Records the level's orientation: Capture stores a new Orientation built from the current matrix
 * instead of the level's own instance, and Restore writes that matrix back through SetMatrix.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_Level : HistoryTarget
	{
		protected override void Awake ()
		{
			base.Awake();
		}
		public override HistoryItem Capture ()
		{
			HistoryItem_Level item = new HistoryItem_Level(index);
			item.orientation = new Orientation(PlayGlobal.level.orientation.matrix);
			return item;
		}
		public override void Restore (HistoryItem pItem)
		{
			base.Restore(pItem);
			HistoryItem_Level item = pItem as HistoryItem_Level;
			PlayGlobal.level.orientation.SetMatrix(item.orientation.matrix);
		}
	}
}
