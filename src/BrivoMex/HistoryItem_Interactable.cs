/*
 * Undo record of an interactable's position, its falling, movable and fallable flags and its
 * state. It also holds the ferry and offset used when it rides as a passenger.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	[Serializable]
	public class HistoryItem_Interactable : HistoryItem
	{
		public Vector3 position;
		public bool falling;
		public bool movable;
		public bool fallable;

		public Interactable.State state;

		public bool passenger;
		public Transform passengerFerry;
		public Vector3 passengerOffset;

		public HistoryItem_Interactable(int pIndex) : base(pIndex)
		{
		}
	}
}
