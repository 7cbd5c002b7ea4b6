/*
 * One undo step: the level time at capture and one item from each target registered at that
 * moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class HistorySnapshot
	{
		public float time;
		public List<HistoryItem> items = new List<HistoryItem>();
	}
}
