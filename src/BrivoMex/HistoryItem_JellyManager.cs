/*
 * Undo record holding a single jelly reference.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_JellyManager : HistoryItem
	{
		public Jelly jelly;
		
		public HistoryItem_JellyManager(int pIndex) : base(pIndex)
		{
		}
	}
}
