/*
 * Inspector settings for BlockMovable: its route markers plus start, loop, automatic, hazard and
 * passenger-focus flags.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace BrivoMex
{
	public class BlockMovable_Data : MonoBehaviour
	{
		public MarkerMove[] markers;
		public bool playOnAwake = true;
		public bool loop = true;
		public bool automatic = true;
		public bool hazard = false;
		public bool focusToPassenger = false;
	}
}
