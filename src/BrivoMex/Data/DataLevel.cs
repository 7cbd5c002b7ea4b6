/*
 * Holds the ordered level list with a current-level cursor and lookups by scene, name, or chapter
 * and index, plus each level's settings and localized title.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio.Localization;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataLevels
	{
		public List<DataLevel> levels;

		[HideInInspector]
		public int index;

		/// <summary>
		/// Has no bounds check of its own; Set keeps index in range and Next wraps it.
		/// </summary>
		public DataLevel level { get{ return levels[index]; } }

		/// <summary>
		/// An out-of-range value is logged and ignored, so the current index stays.
		/// </summary>
		public void Set( int pIndex )
		{
			if( pIndex >= 0 && pIndex < levels.Count )
			{
				index = pIndex;
			}else
			{
				Debug.Log (">> INVALID LEVEL INDEX");
			}
		}

		public DataLevel Next()
		{
			// Wraps past the last level: with 5 levels, index 4 becomes 0. The list must not be
			// empty.
			index++;
			index %= levels.Count;
			return level;
		}

		public DataLevel Last()
		{
			return levels[levels.Count - 1];
		}

		/// <summary>
		/// Returns the first level with a matching scene, or null.
		/// </summary>
		public DataLevel FromScene( string pSceneName )
		{
			int a;
			DataLevel rLevel = null;
			for( a = 0; a < levels.Count; a++ )
			{
				if( levels[a].scene == pSceneName )
				{
					rLevel = levels[a];
					break;
				}
			}

			return rLevel;
		}

		private int IndexFromScene( string pSceneName )
		{
			int a;
			int rIndex = -1;

			for( a = 0; a < levels.Count; a++ )
			{
				if( levels[a].scene == pSceneName )
				{
					rIndex = a;
					break;
				}
			}

			return rIndex;
		}

		public DataLevel FromName( string pName  )
		{
			return levels.Find(delegate(DataLevel oFind ) {return oFind.name == pName;});
		}

		/// <summary>
		/// Chapter and in-chapter index must both match; otherwise null is returned.
		/// </summary>
		public DataLevel FromIndex( int pChapter, int pLevelIndex )
		{
			return levels.Find(delegate(DataLevel oFind ) {return oFind.index == pLevelIndex && oFind.chapter == pChapter; });
		}
	}

	[System.Serializable]
	public class DataLevel
	{
		public string name;
		public string scene;
		
		public int starLock;

		[Header("Indexs")]
		public int index;
		public int chapter;

		[Header("Properties")]
		public int undos;
		public bool jellySpace;

		public string title
		{
			get
			{
				// Falls back to "???" when there's no localizer or Get returns null for name + "
				// TITLE".
				string sValue = Localizer.instance != null ? Localizer.instance.Get( name + " TITLE" ) : null;
				return sValue != null ? sValue : "???";
			}
		}

		public bool thingsCanFall = true;

		public DataLevel( string pScene )        
        {
            scene = pScene;			
		}
    }
}
