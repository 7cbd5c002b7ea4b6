/*
 * Loads the saved player at startup, applies the saved resolution and quality, then counts the
 * launch, which saves again. The player object is stored in PlayerPrefs as AES-encrypted JSON,
 * next to an MD5 check value taken from part of the ciphertext. Load recomputes that value and
 * falls back to defaults on a mismatch or a missing key. Other code reaches this instance through
 * GlobalReference.data.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Security.Cryptography;
using System.Text;


namespace BrivoMex.Data
{
	public class DataManager : MonoBehaviour
	{
		public const string PLAYERPREFS_NAME = "PLAYER_PROGRESSION";
		private const string PLAYERPREFS_HASH = "PLAYER_DATA";

		private const string AES_KEY = "AES_KEY_PLACEHOLDER_000000000000";
		/// <summary>
		/// Save and Load both take HASH_LENGTH characters of the ciphertext starting at HASH_START;
		/// changing either number makes every existing save fail the check.
		/// </summary>
		private const int HASH_START = 2;
		private const int HASH_LENGTH = 32;
        private const string HASH_ADD = "HASH_SALT_PLACEHOLDER";

		public DataJellies jellies;
		public DataKitchen kitchen;
		public DataLevels levels;

		[HideInInspector]
		public DataPlayer player = new DataPlayer();

		public void Awake()
		{
			// Must be set before player.Event_Launch, which saves through GlobalReference.data.
			GlobalReference.data = this;
			this.Load();

			// Video Settings ------------------------------

			Video_Resolution_Init();
			Video_Quality_Init();

			// -----------------------

			player.Event_Launch();
		}

		public void Save()
		{
			// The check value is cut from the encrypted string, so editing those stored characters
			// changes the MD5.
			string sData = SecurityHelper.AES_Encrypt (JsonUtility.ToJson (player), AES_KEY, 128);
			string sDataHash = sData.Substring (HASH_START, HASH_LENGTH);
			sDataHash = sDataHash.Length < HASH_LENGTH ? sDataHash.PadRight (HASH_LENGTH - sDataHash.Length, '*') : sDataHash;
			// The MD5 of the slice with HASH_ADD appended is stored under its own key.
			sDataHash = SecurityHelper.Md5Sum (sDataHash + HASH_ADD); //Secondary hash with a small modification
			
			PlayerPrefs.SetString (PLAYERPREFS_NAME, sData);
			PlayerPrefs.SetString (PLAYERPREFS_HASH, sDataHash);
			// Writes PlayerPrefs to disk immediately instead of waiting for exit.
			PlayerPrefs.Save ();
		}

		public void Load()
		{
			string sData = null;
			string sDataHash = null;

			//Check keys
			if (PlayerPrefs.HasKey (PLAYERPREFS_NAME) && PlayerPrefs.HasKey (PLAYERPREFS_HASH))
			{
				// Both keys must exist; if either is missing, defaults are used.
				sDataHash = PlayerPrefs.GetString (PLAYERPREFS_HASH);
				sData = PlayerPrefs.GetString (PLAYERPREFS_NAME);
			} else
			{
				Debug.Log ("DATA: Keys not valid");
			}

			//If the values bundled to the keys are valid, continue validation and decryption processes
			DataPlayer oPlayer = null;
			if (sData != null && sDataHash != null)
			{
				// Validate whether the data was touched
				string sDataHashCheck = sData.Substring (HASH_START, HASH_LENGTH);
				sDataHashCheck = sDataHashCheck.Length < HASH_LENGTH ? sDataHashCheck.PadRight (HASH_LENGTH - sDataHashCheck.Length, '*') : sDataHashCheck;
				sDataHashCheck = SecurityHelper.Md5Sum (sDataHashCheck + HASH_ADD); //Secondary hash with a small modification

				// Decrypts only when the stored check value equals the recomputed one; otherwise
				// oPlayer stays null.
				if (sDataHashCheck == sDataHash)
				{
					sData = SecurityHelper.AES_Decrypt (sData, AES_KEY, 128, PaddingMode.PKCS7);
					oPlayer = JsonUtility.FromJson<DataPlayer> (sData);

				} else
				{
					Debug.Log ("DATA: Hash not matched");
				}
			} else
			{
				Debug.Log ("DATA: Values fron keys not valid");
			}

			//Default for invalid data
			if (oPlayer == null)
			{
				// A missing key, a mismatch or a null result from JSON all end with fresh defaults
				// replacing the in-memory player.
				oPlayer = new DataPlayer ();
				oPlayer.SetDefaults ();

				Debug.Log ("DATA: Player Data invalid");
			}

			player = oPlayer;
		}

		/// <summary>
		/// Resets the player in place and writes it straight to PlayerPrefs.
		/// </summary>
		public void Reset()
		{
			player.SetDefaults ();
			Save ();
		}

        public void Video_Resolution_Init()
		{
            Video_Resolution_Set( player.videoResolution );
        }

		public void Video_Resolution_Set( Resolution pResolution )
        {
            // Applies the given resolution only when both sides exceed 100 pixels and it differs
            // from the screen size, so a zeroed Resolution is skipped.
            if( pResolution.width > 100  && pResolution.height > 100 )
            {
                if ( Screen.width != pResolution.width || Screen.height != pResolution.height )
                {
                    Screen.SetResolution( pResolution.width, pResolution.height, player.videoFullScreen );
                }
            }
        }

		/// <summary>
		/// Quality level 0 maps to the 2D Toolkit platform "2x" and levels 1 and 2 to "4x"; higher
		/// levels have no entry.
		/// </summary>
		private static readonly string[] QUALITY_TK2D = { "2x", "4x", "4x" };
		public void Video_Quality_Init()
        {
            // The level changes only when it differs from the saved one, and then the matching 2D
            // Toolkit platform is selected.
            if( QualitySettings.GetQualityLevel() != player.videoQuality )
                QualitySettings.SetQualityLevel( player.videoQuality );

			   tk2dSystem.CurrentPlatform = QUALITY_TK2D[QualitySettings.GetQualityLevel()];
        }
    }
}
