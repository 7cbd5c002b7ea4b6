/*
 * Serializable pairing of a Platform with a property string, set through the two-argument
 * constructor or field by field.
 */
using UnityEngine;

namespace BrivoMex.Platforms
{
	[System.Serializable]
	public class PlatformProperty
	{
		public Platform platform;
		public string property;
		
		public PlatformProperty()
		{
			
		}
		
		public PlatformProperty(Platform pPlatform, string pProperty)
		{
			platform = pPlatform;
			property = pProperty;
		}
	}
}
