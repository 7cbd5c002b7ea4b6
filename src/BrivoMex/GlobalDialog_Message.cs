/*
 * Message box that shows a title and text from Set and closes from its close button or the cancel
 * key, with panel and click sounds.
 */
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Message : GlobalDialogKeyInput
	{
		public InputColliderTouchButton buttonClose;

		public TextMeshPro textTitle;
		public TextMeshPro textMessage;

		public void Set(string pTitle, string pMessage)
		{
			textTitle.text = pTitle;
			textMessage.text = pMessage;
		}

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
		/// The cancel key does the same as the close button.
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
			// The newly created delegate removes the earlier one because delegates compare by
			// target and method.
			base.Events_Clear();
			buttonClose.__released -= new System.Action<GameObject>(Event_Button_Close);
		}

		private void Event_Button_Close(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			Close();
		}
	} 
}
