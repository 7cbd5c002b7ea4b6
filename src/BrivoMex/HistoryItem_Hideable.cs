/*
 * Undo record holding a hideable block's state.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Hideable : HistoryItem
	{
		public BlockHideable.State state;
		
		public HistoryItem_Hideable(int pIndex) : base(pIndex)
		{
		}
	}
}
