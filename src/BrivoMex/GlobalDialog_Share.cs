/*
 * Share panel whose buttons open the platform browser on the Facebook or Twitter share page for
 * the game's page. The Twitter text comes from the localized SHARE TWITTER string, escaped for the
 * query. Once the panel has fully opened, it records that the player has seen it and saves. The
 * cancel key or close button just closes it.
 */
using CymeLio.Dialogs;
using CymeLio.Localization;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Share : GlobalDialogKeyInput
	{
		public InputColliderTouchButton buttonClose;
		public InputColliderTouchButton buttonFacebook;
		public InputColliderTouchButton buttonTwitter;

		public override void Open()
		{
			base.Open();

			GlobalReference.audio.PlayClip("PANEL", "SFX");
		}
		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}
		public override void Opened()
		{
			base.Opened();

			// Saves only the first time, so reopening does not write data again.
			if (!GlobalReference.data.player.seenRate)
			{
				GlobalReference.data.player.seenRate = true;
				GlobalReference.data.Save();
			}
		}

		/// <summary>
		/// The select key has no action here beyond the base.
		/// </summary>
		protected override void Input_Key_Select()
		{
			base.Input_Key_Select();
		}

		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();

			Event_Button_Close(null);
		}

		protected override void Events_Set()
		{
			base.Events_Set();

			buttonClose.__released += Event_Button_Close;
			buttonFacebook.__released += Event_Button_Facebook;
			buttonTwitter.__released += Event_Button_Twitter;
		}
		protected override void Events_Clear()
		{
			base.Events_Clear();

			buttonClose.__released -= Event_Button_Close;
			buttonFacebook.__released -= Event_Button_Facebook;
			buttonTwitter.__released -= Event_Button_Twitter;
		}
		private void Event_Button_Close(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			Close();
		}
		private void Event_Button_Facebook(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Escaping the page address stops its own characters from being read as part of the
			// outer query.
			Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + WWW.EscapeURL("http://www.sharepage.example"));
		}
		private void Event_Button_Twitter(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Each value is escaped separately before being joined with &, so spaces or & in the
			// localized text cannot split the parameters.
			Application.OpenURL("https://twitter.com/intent/tweet?url=" + WWW.EscapeURL("http://www.sharepage.example") + "&text=" + WWW.EscapeURL(Localizer.instance.Get("SHARE TWITTER")) + "&hashtags=BrivoMex,IndieDev");
		}
	}
}
