/*
 * Undo record of a moving block's position, state and timer. It also holds the current marker
 * index and the in-progress move's time, endpoints, easing and wait time.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Movable : HistoryItem
	{
		public Vector3 position;
		public BlockMovable.State state;
		public float time;
		
		public int markerIndex;
		public float moveTime;
		public Vector3 moveFrom;
		public Vector3 moveTo;
		public TweenHelper.EaseType moveEaseType;
		public float waitTime;
		
		public HistoryItem_Movable(int pIndex) : base(pIndex)
		{
		}
	}
}
