/*
 * Key-capture popup. Set stores the binding being edited and a callback, and shows the action
 * name. The first key event OnGUI sees then hands its KeyCode to the callback and closes the
 * popup. The close button dismisses it without calling back.
 */
using BrivoMex.Data;
using CymeLio.Dialogs;
using System;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings_Input_GetKey : Dialog
	{
		public GameUIButtonScale buttonClose;
		public TextMeshPro textMessage;

		private DataPlayerInputKey data;
		private Action<KeyCode> __key;
		private bool isClosing;

		private void OnGUI()
		{
			Event ev = Event.current;

			Debug.Log(ev.isKey);
			Debug.Log(ev.keyCode);

			// KeyCode.None is skipped so events without a key code do not count. isClosing stops a
			// second report, since OnGUI can run several times per frame.
			if (ev.isKey && ev.keyCode != KeyCode.None && !isClosing)
			{
				isClosing = true;
				__key?.Invoke(ev.keyCode);
				Close();
			}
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
		/// Must be called after opening and before a key is pressed; otherwise __key is null and
		/// the ?. drops the key.
		/// </summary>
		public void Set(DataPlayerInputKey pData, Action<KeyCode> pOnNewKey)
		{
			data = pData;
			__key = pOnNewKey;
			textMessage.text = "Press any key to select a new key for the action \"" + data.name + "\"";
		}


		protected override void Events_Set()
		{
			base.Events_Set();

			buttonClose.__released += Event_Button_Close;
		}
		protected override void Events_Clear()
		{
			base.Events_Clear();

			buttonClose.__released -= Event_Button_Close;
		}
		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			Close();
		}
	}
}
