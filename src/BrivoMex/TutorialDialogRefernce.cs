/*
 * Serializable pairing of a name with a GameObject asset.
 */
using System;
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{	
	[Serializable]
	public class TutorialDialogRefernce
	{
		public string name;
		public GameObject asset;
	}
}
