/*
 * Serializable tutorial entry: an id that TutorialManager checks against saved progress, the
 * dialog prefab, and named asset references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CymeLio;
using CymeLio.Dialogs;

namespace BrivoMex
{	
	[Serializable]
	public class TutorialDialogSource
	{
		[UID] public string uid;
		public Dialog source;
		public List<TutorialDialogRefernce> references;
	}
}
