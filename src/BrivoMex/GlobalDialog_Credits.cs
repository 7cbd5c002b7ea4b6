/*
 * Credits panel that plays open and close sounds and closes from its close button or the cancel
 * key.
 */
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Credits : GlobalDialogKeyInput
	{
		public GameUIButtonScale buttonClose;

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

		/// <summary>
		/// The cancel key does the same as pressing the close button.
		/// </summary>
		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();
			Event_Button_Close(null);
		}

		protected override void Events_Set()
		{
			base.Events_Set();
			buttonClose.__released += new System.Action<GameObject>(Event_Button_Close);
		}

		protected override void Events_Clear()
		{
			// Unsubscribes before the base clear, the reverse of the order in Events_Set.
			buttonClose.__released -= Event_Button_Close;
			base.Events_Clear();
		}

		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			Close();
		}
	} 
}
