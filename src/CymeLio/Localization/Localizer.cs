/*
 * Component that loads one LocalizerLanguage asset from Resources at resourcesPath plus the
 * language name, and serves its strings by key. On startup it uses the language saved in
 * PlayerPrefs, or the device language if none is saved. Any language missing from
 * supportedLanguages falls back to defaultLanguage. Set reloads, saves the choice and raises
 * EVENT_REFRESH so text components re-read. In debug mode, returned text is masked so untranslated
 * layout can be checked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CymeLio.Localization
{
	public class Localizer : MonoBehaviour
	{
		private const string DEBUG_SYMBOL = "*";

		public static Localizer instance;

		public const string EVENT_REFRESH = "LOCALIZER REFRESH";
		public const string PLAYERPREFS_NAME = "LANGUAGE";

		public string resourcesPath = "Localization";
		public string languageNameKey = "LANGUAGE_NAME";
		public SystemLanguage defaultLanguage = SystemLanguage.English;
		public string googleDocsURL;

		public bool debug;

	    [HideInInspector]
		public List<LanguageHeader> supportedLanguages = new List<LanguageHeader>();

	    [Serializable]
	    public class LanguageHeader
	    {
            public SystemLanguage language;
            public string title;

	        public LanguageHeader(SystemLanguage pLanguage,string pTitle)
	        {
                language = pLanguage;
                title = pTitle;
	        }
	    }

		private LocalizerLanguage language;
		private SystemLanguage languageType = SystemLanguage.English;
		/// <summary>
		/// Tells GetLanguage whether to report the stored or loaded language instead of the device
		/// language.
		/// </summary>
		private bool languageSet;
		
		void Awake() 
		{
			Init();
		}

		/// <summary>
		/// Clears the language list and unloads the loaded asset.
		/// </summary>
		void OnDestroy()
		{
			supportedLanguages.Clear();
			supportedLanguages = null;
			Flush();
		}

	    void Init()
		{
			if(PlayerPrefs.HasKey(PLAYERPREFS_NAME) == true)
			{
				languageType = (SystemLanguage)PlayerPrefs.GetInt(PLAYERPREFS_NAME);
				languageSet = true;
			}

		    SystemLanguage oLanguage = GetLanguage();

			instance = this;
			Load(oLanguage);

		}

		public SystemLanguage GetLanguage()
		{
			if(languageSet == false)
			{
				return Application.systemLanguage;
			}

			return languageType;
		}

		public void Set(SystemLanguage pLanguage)
		{
		    Load(pLanguage);
			// The requested language is saved even when Load fell back to the default, and
			// listeners are told only after the new asset is in place.
			PlayerPrefs.SetInt(PLAYERPREFS_NAME,(int)pLanguage);
			EventManager.Call(EVENT_REFRESH,pLanguage);
		}

		public string GetLanguagePath(SystemLanguage pLanguage)
		{
			return resourcesPath+"/"+pLanguage.ToString();
		}

	    private void Load(SystemLanguage pLanguage)
	    {
	        SystemLanguage oLanguage = pLanguage;

            // Example: with English and French supported, asking for German loads the
            // defaultLanguage asset, e.g. "Localization/English".
            if (supportedLanguages.Find(oFind => oFind.language == pLanguage) == null)
	        {
	            oLanguage = defaultLanguage;
            }

            // A failed load sets language to null, so later Get calls return "<NO DATA>", and
            // languageType stays unchanged.
            language = Resources.Load<LocalizerLanguage>(GetLanguagePath(oLanguage));

		    if (language != null)
		    {
		        languageSet = true;
		        languageType = oLanguage;
		    }
		    else
		    {
		        Debug.LogError("LOCALIZER: No language found. Critical Error!");
		    }

	    }

	    public string Get(string pKey)
	    {
	        // Returned both when no language is loaded and when the key is missing.
	        string oReturn = "<NO DATA>";

	        if (language != null)
	        {
	            string value = language.Get(pKey);

	            if (value != null)
	            {
	                oReturn = debug ? SwapChars(value, DEBUG_SYMBOL) : value;
	            }
	        }

	        return oReturn;
	    }

	    /// <summary>
	    /// Replaces every character except spaces and newlines, e.g. "Hi there" becomes "** *****",
	    /// keeping word and line layout.
	    /// </summary>
	    private string SwapChars(string pValue, string pReplaceWith)
	    {
	        int i;
	        string oReturn = "";
	        string oString;

	        for (i = 0; i < pValue.Length; i++)
	        {
	            oString = pValue.Substring(i, 1);
	            oReturn += (oString != " " && oString != "\n") ? pReplaceWith : oString;
	        }

	        return oReturn;
	    }

	    private void Flush()
	    {
	        if (language != null)
	        {
	            Resources.UnloadAsset(language);
	            language = null;
	        }
	    }

		/// <summary>
		/// Uses the group's text when the group has entries and yields a non-empty string,
		/// otherwise the fallback key; returns null if neither gives text.
		/// </summary>
		public string ParseDynamic(LocalizerDynamicGroup pDynamic,string pFallbackKey = null)
		{
			string oReturn = null;

		    if (pDynamic != null && pDynamic.languages.Count > 0)
		    {
		        oReturn = pDynamic.Parse();
		    }

		    if (string.IsNullOrEmpty(oReturn) && !string.IsNullOrEmpty(pFallbackKey))
		    {
		        oReturn = Get(pFallbackKey);
		    }

            return oReturn;
		}

        /// <summary>
        /// Trimmed, case-insensitive match on SystemLanguage names, e.g. " french " gives French.
        /// With no match it returns false and sets the out value to Afrikaans; a null string
        /// throws.
        /// </summary>
        public static bool FindLanguage(string pString,out SystemLanguage pLaunguage)
        {
            int i;
            bool oReturn = false;
            pLaunguage = SystemLanguage.Afrikaans;
            pString = pString.Trim().ToLower();
            string[] names = Enum.GetNames(typeof(SystemLanguage));
            SystemLanguage[] values = (SystemLanguage[])Enum.GetValues(typeof(SystemLanguage));

            for (i = 0; i < names.Length; i++)
            {
                if (names[i].Trim().ToLower() == pString)
                {
                    pLaunguage = values[i];
                    oReturn = true;
                    break;
                }
            }

            return oReturn;

        }

    }
}
