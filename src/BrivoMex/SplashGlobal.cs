/*
 * Static hooks the splash scene calls on waking and on destruction; both are empty.
 */
using UnityEngine;

namespace BrivoMex
{
	public class SplashGlobal
	{
		public static void Init()
		{
		}
		
		public static void Clear()
		{
		}
	}
}
