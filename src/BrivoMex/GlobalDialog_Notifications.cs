/*
 * Notifications prompt: opening it records and saves that the player has seen it, the close button
 * or the cancel key closes it, and the notify button asks GlobalReference.notifications to register.
 */
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Notifications : GlobalDialogKeyInput
	{
		public InputColliderTouchButton buttonClose;
		public InputColliderTouchButton buttonNotify;
		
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

			// Saves only the first time, so later openings cause no extra writes.
			if (GlobalReference.data.player.seenNotifications == false)
			{
				GlobalReference.data.player.seenNotifications = true;
				GlobalReference.data.Save();
			}
		}

		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();
			Event_Button_Close(null);
		}

		protected override void Events_Set()
		{
			base.Events_Set();
			buttonClose.__released += new System.Action<GameObject>(Event_Button_Close);
			buttonNotify.__released += new System.Action<GameObject>(Event_Button_Notify);
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();
			buttonClose.__released -= new System.Action<GameObject>(Event_Button_Close);
			buttonNotify.__released -= new System.Action<GameObject>(Event_Button_Notify);
		}
		
		private void Event_Button_Close(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			Close();
		}

		private void Event_Button_Notify(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			// The dialog closes only when registration reports success; on failure it stays open
			// so the player can try again.
			GlobalReference.notifications.Register(pSuccess =>
			{
				if (pSuccess)
				{
					Close();
				}
			});
		} 
	}
}
