/*
 * Undo record of a floating flag and the speed of floating.
 */
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_JellyBubbles : HistoryItem
	{
		public bool floating;
		public float floatSpeed;
		
		public HistoryItem_JellyBubbles(int pIndex) : base(pIndex)
		{
		}
	}
}
