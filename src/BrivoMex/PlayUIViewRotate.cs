/*
 * Rotate panel whose message is filled on each Open. The localized PLAY UI ROTATE text has <0>,
 * <1> and <2> replaced by the player's left, right and rotate key names.
 */
using UnityEngine;
using TMPro;
using CymeLio.Localization;

namespace BrivoMex
{
	public class PlayUIViewRotate : PlayUIView 
	{
		public TextMeshPro textRotateMessage;
		
		public override void Open(System.Action pCompleted = null)
		{
			base.Open(pCompleted);
			string lText = Localizer.instance.Get("PLAY UI ROTATE");
			lText = lText.Replace("<0>", GlobalReference.data.player.input.keyLeft.ToString());
			lText = lText.Replace("<1>", GlobalReference.data.player.input.keyRight.ToString());
			lText = lText.Replace("<2>", GlobalReference.data.player.input.keyRotate.ToString());
			textRotateMessage.text = lText;
		}
	}
}
