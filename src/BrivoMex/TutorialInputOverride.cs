/*
 * A single input permission change: Process writes value into whichever of the game's tap, double
 * tap, rotate or swipe permissions type selects.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class TutorialInputOverride
	{
		public enum Type
		{
			Tap,
			DoubleTap,
			Swipe,
			Rotate
		}
		
		public Type type;
		public bool value;
		
		public void Process()
		{
			switch(type)
			{
				case Type.Tap: PlayGlobal.game.inputAllowTap = value; break;
				case Type.DoubleTap : PlayGlobal.game.inputAllowDoubleTap = value; break;
				case Type.Rotate: PlayGlobal.game.inputAllowRotate = value; break;
				case Type.Swipe: PlayGlobal.game.inputAllowSwipe = value; break;
			}
		}
	}
}
