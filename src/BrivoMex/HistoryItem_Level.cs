/*
 * Undo record holding the level's orientation.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Level : HistoryItem
	{
		public Orientation orientation;

		public HistoryItem_Level(int pIndex) : base(pIndex)
		{
		}
	}
}
