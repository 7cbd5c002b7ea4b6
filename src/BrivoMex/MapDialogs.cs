using System;
using CymeLio.Dialogs;
using CymeLio.Extensions;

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
