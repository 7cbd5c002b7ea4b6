/*
 * Inspector list of texts per language. Parse returns the entry for Localizer's current language,
 * else the first entry, and null for an empty list; Localizer.instance must exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio.Localization
{
	[Serializable]
    public class LocalizerDynamicGroup
	{
		public List<LocalizerLanguagePair> languages;

		public string Parse()
		{
			string oReturn = null;

		    if (languages.Count > 0)
		    {
		        SystemLanguage oLanguage = Localizer.instance.GetLanguage();
		        LocalizerLanguagePair oPair = languages.Find(oFind => oFind.language == oLanguage);

		        oReturn = (oPair != null) ? oPair.text : languages[0].text;
		    }

            return oReturn;
		}
	}
}
