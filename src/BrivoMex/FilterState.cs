/*
 * Serializable entry naming a jelly type and how long a filter holds it before advancing.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class FilterState
	{
		public float interval;
		public Jelly.Type type;
	}
}
