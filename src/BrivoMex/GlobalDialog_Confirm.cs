/*
 * Yes/no dialog: Set fills the title and message and stores one callback for each answer. Either
 * button, or the select and cancel keys, plays a click, attaches the chosen callback to __closed
 * and closes the dialog, so the callback is tied to the dialog closing rather than called
 * directly.
 */
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Confirm : GlobalDialogKeyInput
	{
		private System.Action __yes;
		private System.Action __no;

		public InputColliderTouchButton buttonYes;
		public InputColliderTouchButton buttonNo;

		public TextMeshPro textTitle;
		public TextMeshPro textMessage;

		public void Set(string pTitle, string pMessage, System.Action pYes, System.Action pNo = null)
		{
			textTitle.text = pTitle;
			textMessage.text = pMessage;
			__yes = pYes;
			__no = pNo;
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

		protected override void Input_Key_Select()
		{
			base.Input_Key_Select();
			Event_Button_Yes(null);
		}

		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();
			Event_Button_No(null);
		}

		protected override void Events_Set()
		{
			base.Events_Set();
			// Removing a newly created delegate in Events_Clear works because delegates compare by
			// target and method.
			buttonYes.__released += new System.Action<GameObject>(Event_Button_Yes);
			buttonNo.__released += new System.Action<GameObject>(Event_Button_No);
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();
			buttonYes.__released -= new System.Action<GameObject>(Event_Button_Yes);
			buttonNo.__released -= new System.Action<GameObject>(Event_Button_No);
		}

		private void Event_Button_No(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			__closed += __no;
			Close();
		}

		private void Event_Button_Yes(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			__closed += __yes;
			Close();
		}
	} 
}
