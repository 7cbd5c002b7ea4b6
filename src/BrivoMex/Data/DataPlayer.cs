/*
 * Holds everything saved for the player and the operations that change it: best results per level,
 * collected dishes, seen tutorials, volumes, video settings and key bindings. DataManager writes
 * the whole object as JSON, so its public serializable fields are what gets saved. Level lookups
 * go through GlobalReference.data.levels. The list overload of Food_Set also reports new dishes to
 * GlobalReference.platforms. Only Event_Launch and the two resets write to storage; everything else
 * changes memory.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio.Localization;
using BrivoMex.Platforms;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataPlayer
	{
		public const float DEFAULT_VOLUME_FX = 0.8f;
		public const float DEFAULT_VOLUME_MUSIC = 0.5f;

		/// <summary>
		/// Incremented by Event_Launch at each DataManager start and set back to 0 by SetDefaults.
		/// </summary>
		public int launchCount;

		public string name;
		public string fbid;
		public string uid;

		public float volumeFX;
		public float volumeMusic;

		/// <summary>
		/// Best result per level name; Progression_Set keeps at most one entry per name.
		/// </summary>
		public List<DataPlayerProgression> progression = new List<DataPlayerProgression>();
		/// <summary>
		/// Snapshot made by Progression_SetPrevious.
		/// </summary>
		public List<DataPlayerProgression> progressionPrevious = new List<DataPlayerProgression>();
		public List<DataPlayerTutorials> tutorials = new List<DataPlayerTutorials>();

		public int undos;
		public int lives;

        public int levelsLoaded;
        
		/// <summary>
		/// Collected dishes without duplicates; PlatformServices compares achievement ids with
		/// these enum names.
		/// </summary>
		public List<DataFood.Type> food = new List<DataFood.Type>();
		public List<DataFood.Type> foodPrevious = new List<DataFood.Type>();

		public bool seenNotifications;
		public bool seenRate;
		public bool seenThankYou;

		// Video
		public int videoQuality;
		/// <summary>
		/// Checked against the screen by DataManager.Video_Resolution_Set at startup.
		/// </summary>
		public Resolution videoResolution;
		public bool videoFullScreen = true;

		// Input
		public DataPlayerInput input = new DataPlayerInput();

		/// <summary>
		/// Overwrites every field, including a new uid, new empty lists and new default key
		/// bindings; video settings are taken from the current quality level and screen resolution.
		/// </summary>
		public void SetDefaults()
		{
			name = "Player 1";
			fbid = null;
			uid = MathHelper.UniqueID ();

			launchCount = 0;

			undos = 0;
			lives = 0;

			volumeFX = DEFAULT_VOLUME_FX;
			volumeMusic = DEFAULT_VOLUME_MUSIC;

			videoQuality = QualitySettings.GetQualityLevel ();
			videoResolution = Screen.currentResolution;
			videoFullScreen = true;

			input = new DataPlayerInput();
			input.SetDefaults();

            levelsLoaded = 0;
            
            progression = new List<DataPlayerProgression>();
			progressionPrevious = new List<DataPlayerProgression>();
			tutorials = new List<DataPlayerTutorials>();

			food = new List<DataFood.Type>();
			foodPrevious = new List<DataFood.Type>();

			seenNotifications = false;
			seenRate = false;
			seenThankYou = false;

		}

		/// <summary>
		/// Resets and saves, then loads the Splash scene through GlobalReference.game.
		/// </summary>
		public void Reset()
		{
			this.SetDefaults();
			GlobalReference.data.Save();
			GlobalReference.game.Load("Splash");
		}

		/// <summary>
		/// Clears all tutorial records and saves, then loads the Splash scene.
		/// </summary>
		public void ResetTutorials()
		{
			this.Tutorials_Reset();
			GlobalReference.data.Save();
			GlobalReference.game.Load("Splash");
		}

		//PROGRESSION
		public DataPlayerProgression Progression_FromName( string pLevelName, List<DataPlayerProgression> pProgression = null )
		{
			// A null list means the current progression; passing progressionPrevious queries the
			// snapshot.
			pProgression = pProgression == null ? progression : pProgression;
			return pProgression.Find(delegate(DataPlayerProgression oFind) { return oFind.levelName == pLevelName; });
		}

		/// <summary>
		/// Returns whether anything changed. A first result for a level is always stored; an
		/// existing one is replaced, all fields together, only when the star count is strictly
		/// higher. A stored 2-star entry and a faster 2-star run leave the entry unchanged and
		/// return false, while a 3-star run replaces it.
		/// </summary>
		public bool Progression_Set( string pLevelName, float pTime, int pStars, int pGems, int pMoves, int pUndos )
		{
			bool rSuccess = false;
          
            DataPlayerProgression oData = this.Progression_FromName(pLevelName);
			if( oData == null )
			{
				rSuccess = true;

				oData = new DataPlayerProgression();
				oData.levelName = pLevelName;
				oData.time = pTime;
				oData.stars = pStars;
				oData.gems = pGems;
				oData.moves = pMoves;
				oData.undos = pUndos;

				progression.Add( oData );

			} else if( oData.stars < pStars )
			{
				oData.stars = pStars;
				oData.time = pTime;
				oData.gems = pGems;
				oData.moves = pMoves;
				oData.undos = pUndos;

				rSuccess = true;
			}

			return rSuccess;
		}

		/// <summary>
		/// With nothing completed, returns levels[0]; when the highest completed is the last level,
		/// returns null; otherwise returns levels[index + 1], so a highest index of 3 gives
		/// levels[4]. Each DataLevel.index must equal its position in the levels list.
		/// </summary>
		public DataLevel Progression_Next( List<DataPlayerProgression> pProgression = null )
		{
			DataLevel oLevel;
			pProgression = pProgression == null ? progression : pProgression;

			oLevel = this.Progression_GetHighestCompleted( pProgression );
			if( oLevel == null )
			{
				oLevel = GlobalReference.data.levels.levels[0];

			}else if( oLevel.index == GlobalReference.data.levels.levels.Count - 1 )
			{
                oLevel = null;
			}
			else
			{
				oLevel = GlobalReference.data.levels.levels[oLevel.index + 1];
			}

			return oLevel;
		}

		/// <summary>
		/// Skips entries whose level name is not in the level list and keeps the level with the
		/// largest index, ignoring chapter; returns null when no entry matches.
		/// </summary>
		public DataLevel Progression_GetHighestCompleted( List<DataPlayerProgression> pProgression = null )
		{
			int a;
			int iHighestIndex = -1;
			DataLevel oResult = null;
			DataLevel oLevel;

			pProgression = pProgression == null ? progression : pProgression;

			for( a = 0; a < pProgression.Count; a++ )
			{
				oLevel = GlobalReference.data.levels.FromName( pProgression[a].levelName );
				if( oLevel != null )
				{
					if( oLevel.index > iHighestIndex )
					{
						iHighestIndex = oLevel.index;
						oResult = oLevel;
					}
				}
			}

			return oResult;
		}

		public void Progression_SetPrevious()
		{
            // The new list holds copies, so later in-place updates by Progression_Set leave it as it was.
            progressionPrevious = progression.ConvertAll( oData => oData.Clone() );
		}

		/// <summary>
		/// Sums stars over all entries; an empty list gives 0.
		/// </summary>
		public int Progression_GetTotalStars()
		{
			int a;
			int iStars = 0;
			for( a = 0; a < progression.Count; a++ )
			{
				iStars += progression[a].stars;
			}

			return iStars;
		}

		//FOOD
		public void Food_Set( DataFood.Type pFood )
		{
			// Adds the dish once; unlike the list overload, it reports no achievement.
			if( !food.Contains( pFood ) )
			{
				food.Add( pFood );
			}
		}
		public void Food_Set( List<DataFood.Type> pFoods )
		{
			int a;
			for( a = 0; a < pFoods.Count; a++ )
			{
				// Only newly added dishes are reported: with ProtonPie already held, [ProtonPie,
				// CometCupcake] reports just CometCupcake.
				if( !food.Contains( pFoods[a] ) )
				{
					food.Add( pFoods[a] );

					//LOG IN ACHIEVEMENTS
					GlobalReference.platforms.Achievements_Complete(pFoods[a].ToString());

				}
			}
		}

		//TUTORIALS
		public DataPlayerTutorials Tutorials_Get( string pLevelName )
		{
			// Returns the level's tutorial record, or null when there isn't one.
			return tutorials.Find( delegate(DataPlayerTutorials oFind ) { return oFind.level == pLevelName; } );
		}

		public bool Tutorials_Contains( string pLevelName, string pUID )
		{
			// True only when the level has a record that lists this UID.
			return tutorials.FindIndex( delegate(DataPlayerTutorials oFind ) { return oFind.level == pLevelName && oFind.tutorials.Contains( pUID ); } ) >= 0;
		}

		/// <summary>
		/// Creates the level's record on first use. A UID is stored once, and pInput is kept only
		/// when the UID is new, so re-adding a UID leaves the stored input unchanged.
		/// </summary>
		public void Tutorials_Add( string pLevelName, string pUID, TutorialInput pInput )
		{
			DataPlayerTutorials oTuts = tutorials.Find( delegate(DataPlayerTutorials oFind ) { return oFind.level == pLevelName; } );
			if( oTuts == null )
			{
				oTuts = new DataPlayerTutorials();
				oTuts.level = pLevelName;
				oTuts.tutorials = new List<string>();
				
				tutorials.Add( oTuts );
			}

			if( !oTuts.tutorials.Contains( pUID ) )
			{
				oTuts.tutorials.Add( pUID );
				oTuts.input = pInput;
			}
		}

		public void Tutorials_Reset()
		{
			tutorials.Clear();
		}

		/// <summary>
		/// Called from DataManager.Awake after Load, so the new count is written to storage at
		/// once.
		/// </summary>
		public void Event_Launch()
		{
			launchCount++;

			GlobalReference.data.Save();
		}
	}

	// Input Data ---------------------------------------

	[System.Serializable]
	public class DataPlayerInput
	{
		public DataPlayerInputKey keyLeft;
		public DataPlayerInputKey keyRight;
		public DataPlayerInputKey keyUp;
		public DataPlayerInputKey keyDown;
		public DataPlayerInputKey keyLeftAlt;
		public DataPlayerInputKey keyRightAlt;
		public DataPlayerInputKey keyUpAlt;
		public DataPlayerInputKey keyDownAlt;
		public DataPlayerInputKey keyRotate;
		public DataPlayerInputKey keySwitch;
		public DataPlayerInputKey keySpecial;
		public DataPlayerInputKey keyRewind;
		public DataPlayerInputKey keyZoomIn;
		public DataPlayerInputKey keyZoomOut;
		public DataPlayerInputKey keySelect;
		public DataPlayerInputKey keyCancel;

		/// <summary>
		/// Builds new key objects each time; Space is bound twice, once with InputType.Game and
		/// once with InputType.General.
		/// </summary>
		public void SetDefaults()
		{
			keyLeft = new DataPlayerInputKey() { name = "Move/Select Left", key = KeyCode.LeftArrow, inputType = InputType.Game };
			keyRight = new DataPlayerInputKey() { name = "Move/Select Right", key = KeyCode.RightArrow, inputType = InputType.Game };
			keyUp = new DataPlayerInputKey() { name = "Move/Select Up", key = KeyCode.UpArrow, inputType = InputType.Game };
			keyDown = new DataPlayerInputKey() { name = "Move/Select Down", key = KeyCode.DownArrow, inputType = InputType.Game };
			keyLeftAlt = new DataPlayerInputKey() { name = "Left Alternative", key = KeyCode.A, inputType = InputType.Game };
			keyRightAlt = new DataPlayerInputKey() { name = "Right Alternative", key = KeyCode.D, inputType = InputType.Game };
			keyUpAlt = new DataPlayerInputKey() { name = "Up Alternative", key = KeyCode.W, inputType = InputType.Game };
			keyDownAlt = new DataPlayerInputKey() { name = "Down Alternative", key = KeyCode.S, inputType = InputType.Game };
			keyRotate = new DataPlayerInputKey() { name = "Start/Stop World Rotation", key = KeyCode.Space, inputType = InputType.Game };
			keySwitch = new DataPlayerInputKey() { name = "Switch Jellies", key = KeyCode.Tab, inputType = InputType.Game };
			keySpecial = new DataPlayerInputKey() { name = "Jelly's Special Power", key = KeyCode.Return, inputType = InputType.Game };
			keyRewind = new DataPlayerInputKey() { name = "Use Time Cookie", key = KeyCode.Backspace, inputType = InputType.Game };
			keyZoomIn = new DataPlayerInputKey() { name = "Zoom In", key = KeyCode.Equals, inputType = InputType.Game };
			keyZoomOut = new DataPlayerInputKey() { name = "Zoom Out", key = KeyCode.Minus, inputType = InputType.Game };
			keySelect = new DataPlayerInputKey() { name = "Select (General)", key = KeyCode.Space, inputType = InputType.General };
			keyCancel = new DataPlayerInputKey() { name = "Cancel (General)", key = KeyCode.Escape, inputType = InputType.General };
		}
	}

	[System.Serializable]
	public class DataPlayerInputKey
	{
		public string name;
		public string description;
		public KeyCode key;
		public InputType inputType;

		/// <summary>
		/// Each arrow key returns a single special character; any other key returns its KeyCode
		/// name, so KeyCode.Space gives "Space".
		/// </summary>
		public override string ToString()
		{
			string rValue;

			if (key == KeyCode.LeftArrow)
			{
				rValue = "˒";
			} else if (key == KeyCode.RightArrow)
			{
				rValue = "˓";
			} else if (key == KeyCode.UpArrow)
			{
				rValue = "˔";
			} else if (key == KeyCode.DownArrow)
			{
				rValue = "˕";
			} else
			{
				rValue = key.ToString ();
			}
			return rValue;
		}
	}

	//--------------------------------------------------

	[System.Serializable]
	public class DataPlayerProgression
	{
		public string levelName;
		public float time;
		public int gems;
		public int stars;
		public int moves;
		public int undos;

		/// <summary>
		/// Clone and Copy list the same six fields, so a field added to this class must be added to
		/// both.
		/// </summary>
		public DataPlayerProgression Clone()
		{
			return new DataPlayerProgression() { levelName = levelName, time = time, stars = stars, gems = gems, moves = moves, undos = undos };
		}

		public void Copy( DataPlayerProgression oData )
		{
			this.levelName = oData.levelName;
			this.time = oData.time;
			this.stars = oData.stars;
			this.gems = oData.gems;
			this.moves = oData.moves;
			this.undos = oData.undos;
		}
	}

	[System.Serializable]
	public class DataPlayerTutorials
	{
		public string level;
		public List<string> tutorials;
		public TutorialInput input;

		/// <summary>
		/// Sets up the list and input so a newly built record never has null members.
		/// </summary>
		public DataPlayerTutorials()
		{
			level = null;
			tutorials = new List<string>();
			input = new TutorialInput();
		}
	}
}
