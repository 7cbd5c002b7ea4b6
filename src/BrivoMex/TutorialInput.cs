/*
 * Four flags mirroring the input permissions in PlayGlobal.game. FromGlobal copies the game's tap,
 * double tap, swipe and rotate permissions in, and SetGlobal writes them back, so the object can
 * snapshot and restore them.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class TutorialInput
	{
		public bool tap = false;
		public bool doubleTap = false;
		public bool swipe = false;
		public bool rotate = false;
		
		public void FromGlobal()
		{
			rotate = PlayGlobal.game.inputAllowRotate;
			tap = PlayGlobal.game.inputAllowTap;
			doubleTap = PlayGlobal.game.inputAllowDoubleTap;
			swipe = PlayGlobal.game.inputAllowSwipe;
		}

		public void SetGlobal()
		{
			PlayGlobal.game.inputAllowRotate = rotate;
			PlayGlobal.game.inputAllowTap = tap;
			PlayGlobal.game.inputAllowDoubleTap = doubleTap;
			PlayGlobal.game.inputAllowSwipe = swipe;
		}
	}
}
