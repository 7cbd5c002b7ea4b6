/*
 * Undo button showing the remaining undos and the snapshot count minus one, grouped with
 * separators, so 1234 shows as 1,234.
 */
using UnityEngine;
using TMPro;

namespace BrivoMex
{
	public class PlayUIUndo : GameUIButtonScale 
	{
		public TextMeshPro count;
		public TextMeshPro history;
		
		public void Refresh()
		{
			count.text = PlayGlobal.level.undos.ToString("###,###,##0");
			history.text = (PlayGlobal.history.snapshots.Count - 1).ToString("###,###,##0");
			
		}
	}
}
