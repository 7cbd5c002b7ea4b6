/*
 * Undo record holding whether the jelly is bloated.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_JellyBloat : HistoryItem
	{
		public bool bloated;
		
		public HistoryItem_JellyBloat(int pIndex) : base(pIndex)
		{
		}
	}
}
