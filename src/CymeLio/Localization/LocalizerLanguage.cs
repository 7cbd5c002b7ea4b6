/*
 * ScriptableObject holding one language's key and value strings, loaded by Localizer from
 * Resources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio.Localization
{
	[Serializable]
	public class LocalizerLanguage : ScriptableObject
	{
		[Serializable]
	    public class LanguageKeyPair
	    {
			public string key;	
			public string value;

	        public LanguageKeyPair(string pKey,string pValue)
	        {
                key = pKey;
                value = pValue;
            }
	    }

		public SystemLanguage language;
		public List<LanguageKeyPair> strings = new List<LanguageKeyPair>();

		public string Get(string pKey)
		{
		    string oReturn = null;
		    // Linear search, so with duplicate keys the first pair wins; a missing key gives null.
		    LanguageKeyPair oPair = strings.Find(oFind => oFind.key == pKey);

		    if (oPair != null)
		    {
		        oReturn = oPair.value;
		    }

		    return oReturn;
		}

	}
}
