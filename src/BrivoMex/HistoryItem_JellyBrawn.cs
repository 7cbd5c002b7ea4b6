/*
 * Undo record holding a single special flag.
 */
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_JellyBrawn : HistoryItem
	{
		public bool special;

		public HistoryItem_JellyBrawn(int pIndex) : base(pIndex)
		{
		}
	}
}
