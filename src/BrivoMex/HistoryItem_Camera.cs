/*
 * Undo record of a camera's bank value and its target transform.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Camera : HistoryItem
	{
		public float bank;
		public Transform target;

		public HistoryItem_Camera(int pIndex) : base(pIndex)
		{
		}
	}
}
