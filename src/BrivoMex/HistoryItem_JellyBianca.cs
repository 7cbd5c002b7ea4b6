/*
 * Undo record holding a single sticking flag.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_JellyBianca : HistoryItem
	{
		public bool sticking;
		
		public HistoryItem_JellyBianca(int pIndex) : base(pIndex)
		{
		}
	}
}
