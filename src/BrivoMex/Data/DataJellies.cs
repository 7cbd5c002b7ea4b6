/*
 * Holds the jelly definitions and finds one by Jelly.Type.
 */
using UnityEngine;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataJellies
	{
		public DataJelly[] jellies;
		/// <summary>
		/// Linear search returning the first jelly of that type, or null.
		/// </summary>
		public DataJelly FromType( Jelly.Type pType )
		{
			DataJelly rJelly = null;

			for( int a = 0; a < jellies.Length; a++ )
			{
				if( jellies[a].type == pType)
				{
					rJelly = jellies[a];
					break;
				}
			}

			return rJelly;
		}
	}

	[System.Serializable]
	public class DataJelly
	{
		public string name;
		public Jelly.Type type;
		public Color color;
		public bool canPush;
		public bool canLift;
	}
}
