/*
 * Undo record that a filter fills in History_Get and reads back in History_Set.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Filter : HistoryItem
	{
		public float time;
		public int stateIndex;
		public Filter.State state;
		
		public HistoryItem_Filter(int pIndex) : base(pIndex)
		{
		}
	}
}
