/*
 * The map's dialog manager. It publishes itself through MapGlobal.dialogs in Awake, so map code
 * can open dialogs by name.
 */
using System;
using CymeLio.Dialogs;

namespace BrivoMex
{
	[Serializable]
	public class MapDialogs : DialogManager
	{
		// --------------------------------------------------- 
		// Mono
		// ---------------------------------------------------
			
		protected override void Awake ()
		{
			base.Awake();

			MapGlobal.dialogs = this;
		}
	}
}
