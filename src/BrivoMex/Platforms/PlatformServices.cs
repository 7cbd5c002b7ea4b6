/*
 * Connects the game to Steam. At startup it checks the Steamworks binaries, initialises the API,
 * registers stats callbacks and requests the player's current stats. When the stats arrive,
 * Event_UserStats_Received builds one achievement record per dish type and passes them to
 * Event_Achievements_Loaded. That method merges them into the shared achievements list and unlocks
 * any achievement whose dish the player already has. Unlock calls only set updateNeeded; Update
 * then retries StoreStats each frame until it succeeds and pumps Steam callbacks, while
 * leaderboards go through Unity's Social API and need an authenticated local user.
 */
using UnityEngine;
using System.Collections.Generic;

using Steamworks;

using System;
using BrivoMex.Data;

namespace BrivoMex.Platforms 
{
	/// <summary>
	/// Registers itself as GlobalReference.platforms in Awake, which is how DataPlayer.Food_Set
	/// reaches Achievements_Complete.
	/// </summary>
	public class PlatformServices : MonoBehaviour 
	{	
		//CONST
		public const string LEADERBOARD_MAIN = "PROGRESSION";
		
		//STEAM
		private const int STEAM_APP_ID = 0;
		/// <summary>
		/// Achievement a is read as the DataFood.Type with value a, so 0 to 9 covers ProtonPie
		/// through TitanTentacleTiramisu; both the stats load and the reset loop use this range.
		/// </summary>
		private const int STEAM_ACH_COUNT = 10;

		/// <summary>
		/// Kept in fields so the callback registrations live as long as this component.
		/// </summary>
		private Callback<UserStatsReceived_t> m_UserStatsReceived;
		private Callback<UserStatsStored_t> m_UserStatsStored;
		private Callback<UserAchievementStored_t> m_UserAchievementStored;
		//

		private Platform platform;

		/// <summary>
		/// Each entry maps a game-wide leaderboard uid to per-platform leaderboard IDs.
		/// </summary>
		public List<DataLeaderboard> leaderboards = new List<DataLeaderboard>();
		/// <summary>
		/// Per-platform values, resolved through ParseProperty.
		/// </summary>
		public List<PlatformProperty> marketplaceURLs = new List<PlatformProperty>();

		/// <summary>
		/// Local achievement state, filled by Event_Achievements_Loaded and read by
		/// Achievements_Complete to skip achievements already complete.
		/// </summary>
		private List<UnityEngine.SocialPlatforms.IAchievement> achievements = new List<UnityEngine.SocialPlatforms.IAchievement>();
		private bool steamInitilized = SteamAPI.Init();

		/// <summary>
		/// Set whenever an achievement is set or cleared; Update keeps calling StoreStats while it
		/// is true.
		/// </summary>
		private bool updateNeeded;

		/// <summary>
		/// Leaderboard methods only call Authenticate while this is false.
		/// </summary>
		public bool authenticated { get{ return Social.localUser.authenticated; } }

		void Awake()
		{
			GlobalReference.platforms = this;
			this.Init();
		}
		void Start()
		{
			this.Authenticate();
		}

		public void Update()
		{
			//STEAM
			if ( updateNeeded )
			{
				// StoreStats sends the locally set achievements to Steam; on failure the flag
				// stays set and the call repeats next frame.
				bool bSuccess = SteamUserStats.StoreStats();
				if ( !bSuccess )
				{

				} else
				{
					updateNeeded = false;
				}
			}
			// Dispatches pending Steam callbacks; the registered handlers, including the stats
			// reply, only run from here.
			SteamAPI.RunCallbacks();
		}

		public void OnDestroy()
		{
			// Closes the Steam API together with this component.
			SteamAPI.Shutdown();
		}

		private void Init()
		{
			//STEAM
			this.Steam_Init();
		}

		private void Authenticate()
		{
		}

		/// <summary>
		/// Returns the property of the first entry whose platform equals the current one, which is
		/// Steam after Steam_Init, or null when no entry matches.
		/// </summary>
		public string ParseProperty( List<PlatformProperty> pProperties )
		{
			string rValue = null;

			int oIndex = pProperties.FindIndex( delegate(PlatformProperty oFind) { return oFind.platform == platform; } );
			if( oIndex >= 0 )
			{
				rValue = pProperties[oIndex].property;
			}

			return rValue;
		}

		//ACHIEVEMENTS------------------------------------------------------------------------------------
		public void Achievements_Complete( string pAchievementID )
		{
			// Ids here keep the enum's casing, such as "ProtonPie".
			UnityEngine.SocialPlatforms.IAchievement oAchievement = achievements.Find( delegate(UnityEngine.SocialPlatforms.IAchievement oFind ) {return oFind.id == pAchievementID; } );
			// An id with no local record still goes to Steam; only a record already marked
			// complete is skipped.
			if( oAchievement == null || oAchievement.completed == false )
			{
				//LOG ACHIEVEMENT
				//STEAM
				string sID = pAchievementID.ToUpper();
               // Steam names are the upper-cased ids, so "ProtonPie" is unlocked as "PROTONPIE".
               this.Steam_Unlock_Achievement( sID );
			}
		}

		public void Achievements_Show()
		{
			// Opens the Steam overlay on its achievements page rather than Unity's Social UI.
			SteamFriends.ActivateGameOverlay( "Achievements" );
		}
		//-------------------------------------------------------------------------------------------------

		//LEADERBOARDS------------------------------------------------------------------------------------
		public void Leaderboards_Set( string pLeaderboard, long pScore )
		{
			// Without an authenticated user the score is dropped, not queued; only an
			// authentication attempt is made.
			if( authenticated == true )
			{
				//LOG LEADERBOARD
				DataLeaderboard oData = leaderboards.Find( delegate(DataLeaderboard oFind ) {return oFind.uid == pLeaderboard; } ); 
				// Takes the leaderboard ID for the current platform from the entry whose uid
				// equals pLeaderboard.
				DataLeaderboardPlatform oPlatform = oData.platforms.Find( delegate(DataLeaderboardPlatform oFind ) {return oFind.platform == platform; } ); 
				         
				// The outcome is only logged, by Event_Leaderboard_Complete.
				Social.ReportScore( pScore, oPlatform.leaderboardID, Event_Leaderboard_Complete );
            }else
			{
				//TRY TO AUTHENTICATE
				this.Authenticate();
			}
		}
		
		public void Leaderboards_Show()
		{
			if( authenticated == true )
			{
				//SHOW UI
				Social.ShowLeaderboardUI();
			}else
			{
				//TRY TO AUTHENTICATE
				this.Authenticate();
			}
		}
		//-------------------------------------------------------------------------------------------------

		//STEAM----------------------------------------------------------

		private void Steam_Init()
		{
			// Set before any check below, so ParseProperty and leaderboard lookups use Steam
			// entries even if initialisation fails.
			platform = Platform.Steam;

			// Version checks only log; setup continues after a failure.
			if ( !Packsize.Test() )
			{
				Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this );
			}

			if ( !DllCheck.Test() )
			{
				Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this );
			}

			// If the native Steam library can't be loaded, this call throws DllNotFoundException
			// and the game quits.
			try 
			{
				// If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
				// Steam client and also launches this game again if the User owns it. 

				if ( SteamAPI.RestartAppIfNecessary( (AppId_t)STEAM_APP_ID ) )
				{
					Debug.Log( "SteamAPI.RestartAppIfNecessary!!!!" );
					// Steam relaunches the game, so this instance quits and skips the rest of
					// setup.
					Application.Quit();
					return;
				}
			}
			catch ( System.DllNotFoundException e ) 
			{ 
				Debug.LogError( "[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this );
				Application.Quit();
				return;
			}

			// Initializes the Steamworks API.
			// If this returns false then this indicates one of the following conditions:
			// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
			// [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
			// [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
			// [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
			// [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
			// Valve's documentation for this is located here:
			// https://partner.steamgames.com/documentation/bootstrap_error
			steamInitilized = SteamAPI.Init();
			// On failure no callbacks are registered and no stats are requested, so the
			// achievements list stays empty.
			if ( !steamInitilized )
			{
				Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this );
				return;
			}
			// Handlers are registered before RequestCurrentStats so the stats reply has a
			// receiver.
			m_UserStatsReceived = Callback<UserStatsReceived_t>.Create( Event_UserStats_Received );
			m_UserAchievementStored = Callback<UserAchievementStored_t>.Create( Event_Achievement_Stored );

			this.Steam_Achievements_Init();

		}

		private void Steam_Achievements_Init()
		{

			 // The reply arrives later, through RunCallbacks in Update, as
			 // Event_UserStats_Received.
			 SteamUserStats.RequestCurrentStats();

		}

		private void Event_UserStats_Received( UserStatsReceived_t pCallback )
		{
			if ( !steamInitilized )
			{
				return;
			}

			// Only a successful reply for this game's ID is used; anything else leaves the
			// achievements list unchanged.
			if ( (((ulong)SteamUtils.GetAppID().m_AppId) == pCallback.m_nGameID ) && (( EResult.k_EResultOK == pCallback.m_eResult )) )
			{
				//Set Achievements


                SteamAchievement[] oAchievements = new SteamAchievement[STEAM_ACH_COUNT];
                
                DataFood.Type oType = DataFood.Type.None;
				
				for( int a = 0; a < STEAM_ACH_COUNT; a++ )
				{
                    SteamAchievement oNew = new SteamAchievement();
                    
                    // The achievement index is cast straight to the enum, so reordering
                    // DataFood.Type changes which dish maps to which achievement; a = 0 gives
                    // ProtonPie.
                    oType = (DataFood.Type)a;
                    // The id keeps the enum's casing so it can be compared with
                    // DataFood.Type.ToString() in Event_Achievements_Loaded.
                    oNew.id = oType.ToString();
					// Queried by upper-cased name; Steam gives only an unlocked flag here, so the
					// record holds either 0 or 100 percent.
					SteamUserStats.GetAchievement(  oNew.id.ToUpper(), out bool bAchieved );
					
					if(bAchieved == true)
					{
						oNew.percentCompleted = 100;
					}else
					{
						oNew.percentCompleted = 0;
					}
					
					oAchievements[a]=oNew;

				}
				
				// Goes through the same merge as the Social achievements load.
				Event_Achievements_Loaded( oAchievements );
			}
		}

		private void Event_Achievement_Stored( UserAchievementStored_t pCallback )
		{
			// Only logs: a zero m_nMaxProgress is reported as an unlock, otherwise current and
			// maximum progress are printed.
			if ((ulong)SteamUtils.GetAppID().m_AppId == pCallback.m_nGameID )
			{
				if ( 0 == pCallback.m_nMaxProgress )
				{
					Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
				} else
				{
					Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
				}
			}
		}

		/// <summary>
		/// Returns false and flags nothing when Steam rejects the name; on success Update later
		/// stores the change.
		/// </summary>
		private bool Steam_Unlock_Achievement( string AchievementID )
		{
			bool rSuccess = false;
			
			if( SteamUserStats.SetAchievement( AchievementID ) )
            {
                updateNeeded = true;
				rSuccess = true;

            }

			return rSuccess;

		}
		
		/// <summary>
		/// Same pattern as Steam_Unlock_Achievement, but with ClearAchievement.
		/// </summary>
		private bool Steam_Lock_Achievement( string AchievementID )
		{
			bool rSuccess = false;
			
			if( SteamUserStats.ClearAchievement( AchievementID ) )
            {
                updateNeeded = true;
				rSuccess = true;
            }

			return rSuccess;
		}

        /// <summary>
        /// Clears the achievements for the first STEAM_ACH_COUNT dish types using the upper-cased
        /// names; the local achievements list is left as it was.
        /// </summary>
        public void Steam_Reset_Achievements()
        {
            DataFood.Type oType = DataFood.Type.ProtonPie;

            for (int a = 0; a < STEAM_ACH_COUNT; a++)
            {
                oType = (DataFood.Type)a;
                string sID = oType.ToString().ToUpper();
                this.Steam_Lock_Achievement(sID);
                
            }
        }

    /// <summary>
    /// Built from Steam stats; completed comes from percentCompleted, so 100 or more counts as done
    /// and 0 does not.
    /// </summary>
    [System.Serializable]
        public class SteamAchievement : UnityEngine.SocialPlatforms.IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed
            {
                get { return percentCompleted >= 100; }
            }
            public bool hidden { get; set; }
            public DateTime lastReportedDate { get; set; } = DateTime.MinValue;
            public void ReportProgress(System.Action<bool> callback) { }
        }
		//-------------------------------------------------------------------------------------------------



		//EVENTS---------------------------------------------------------------------
		private void Event_Authentication_Complete( bool pSuccess )
		{
			// On success, Unity's achievements feed the same merge as the Steam stats reply;
			// failure is only logged.
			if (pSuccess == true)
			{
				Debug.Log ("GAME SERVICES: Authenticated, checking achievements");
				// Load Achievements
				UnityEngine.Social.LoadAchievements( Event_Achievements_Loaded );
            }
            else
			{
				Debug.Log ("GAME SERVICES: Failed to authenticate");

			}
		}
		
		/// <summary>
		/// Matches incoming achievements to local ones by id, since the incoming order may differ.
		/// It then unlocks every incomplete achievement whose dish the player already holds.
		/// </summary>
		private void Event_Achievements_Loaded( UnityEngine.SocialPlatforms.IAchievement[] pAchievements)
		{

			if (pAchievements.Length == 0)
			{
				Debug.Log ("Error: no achievements found");
			} else
			{
				Debug.Log ("Got " + pAchievements.Length + " achievements");

				// loop through the achievements, matching them to our achievement data
				// we need to do this in case the remote data is of a different order than ours
				UnityEngine.SocialPlatforms.IAchievement oAchievement;
				for (int i = 0; i < pAchievements.Length; i++)
				{
					oAchievement = achievements.Find(delegate(UnityEngine.SocialPlatforms.IAchievement oFind) { return oFind.id == pAchievements[i].id; });
					// An existing record keeps the higher percentage: a local 100 against an
					// incoming 0 stays 100.
					if (oAchievement != null)
					{
						// this is required to take into account the previous percentage.
						oAchievement.percentCompleted = oAchievement.percentCompleted > pAchievements[i].percentCompleted ? oAchievement.percentCompleted : pAchievements[i].percentCompleted;
					} else
					{
						// New ids are stored as the incoming objects themselves.
						oAchievement = pAchievements[i];
						achievements.Add(oAchievement);
					}

					// Compares the enum name of each collected dish with the id, so dishes already
					// in saved progress are unlocked here as well.
					if (GlobalReference.data.player.food.FindIndex(delegate(DataFood.Type oFind) { return oFind.ToString() == oAchievement.id; }) >= 0 && !oAchievement.completed)
					{
						string sID = oAchievement.id.ToUpper();
                        this.Steam_Unlock_Achievement(sID);
                    }
				}
			}
		}
		
		
		private void Event_Achievement_Progress_Complete( bool pSuccess )
		{
			Debug.Log("Achievement Logged Callback. Success = " + pSuccess);
		}
		
		private void Event_Leaderboard_Complete( bool pSuccess )
		{
			Debug.Log("Post Score. Success = " + pSuccess);           
        }
		//-------------------------------------------------------------------------------------------------

		//DATA---------------------------------------------------------------------
		[System.Serializable]
		public class DataLeaderboard
		{
			/// <summary>
			/// Key that Leaderboards_Set compares with its pLeaderboard argument.
			/// </summary>
			public string uid;
			public List<DataLeaderboardPlatform> platforms = new List<DataLeaderboardPlatform>();
		}
		
		[System.Serializable]
		public class DataLeaderboardPlatform
		{
			/// <summary>
			/// Compared with the current platform in Leaderboards_Set.
			/// </summary>
			public Platform platform;
			public string leaderboardID;
		}

		

		//-------------------------------------------------------------------------------------------------
	}
}
