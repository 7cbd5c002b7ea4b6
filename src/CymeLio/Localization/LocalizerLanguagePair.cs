/*
 * Serializable language and text entry used in LocalizerDynamicGroup lists.
 */
using System;
using UnityEngine;

namespace CymeLio.Localization
{
	[Serializable]
    public class LocalizerLanguagePair
	{
		public SystemLanguage language;
		public string text;
	}
}
