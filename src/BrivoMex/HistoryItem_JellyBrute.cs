/*
 * Undo record holding one special flag for this jelly kind.
 */
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_JellyBrute : HistoryItem
	{
		public bool special;

		public HistoryItem_JellyBrute(int pIndex) : base(pIndex)
		{
		}
	}
}
