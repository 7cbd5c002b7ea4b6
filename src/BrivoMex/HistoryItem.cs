/*
 * Base record for undo snapshots; targetIndex selects the registered target that restores it.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public abstract class HistoryItem
	{
		public int targetIndex;
		
		public HistoryItem(int pTargetIndex)
		{
			targetIndex = pTargetIndex;
		}
	}
}
