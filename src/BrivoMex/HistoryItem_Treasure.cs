/*
 * Undo record holding whether the treasure is home.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Treasure : HistoryItem
	{
		public bool home;
		
		public HistoryItem_Treasure(int pIndex) : base(pIndex)
		{
		}
	}
}
