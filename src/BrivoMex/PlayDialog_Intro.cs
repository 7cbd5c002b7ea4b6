/*
 * The level's opening title card. Open fills in the title and the one-based chapter and level
 * numbers, and once the dialog is fully open it starts the camera's intro. The skip button and
 * both the select and cancel keys from the player's bindings skip the intro through the camera.
 */
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class PlayDialog_Intro : Dialog
	{
		//======================
		// Public
		public GameUIButtonScale    buttonSkip;

		public TextMeshPro textTitle;
		public TextMeshPro textChapterIndex;

		public override void Open()
		{
			base.Open();

			if (PlayGlobal.level.data != null)
			{
				textTitle.text = PlayGlobal.level.data.title.ToUpper();
				// Stored indices are zero-based; for example, chapter 0 with index 2 shows
				// "CHAPTER 1, LEVEL 3".
				textChapterIndex.text = "CHAPTER " + (PlayGlobal.level.data.chapter + 1) + ", LEVEL " + (PlayGlobal.level.data.index + 1);
			}
		}

		public override void Opened()
		{
			// The camera intro starts only from Opened, not from Open.
			base.Opened();

			//-----------------------------
			PlayGlobal.camera.Intro_Start();
		}


		//===================================================
		protected override void Events_Set()
		{
			base.Events_Set();

			buttonSkip.__released += Event_Button_Skip;
			InputManager.Keys_AddListeners(GlobalReference.data.player.input.keySelect.key, PlayGlobal.INPUT_KEY_DIALOG, null, Event_Key_Skip);
			InputManager.Keys_AddListeners(GlobalReference.data.player.input.keyCancel.key, PlayGlobal.INPUT_KEY_DIALOG, null, Event_Key_Skip);
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();

			buttonSkip.__released -= Event_Button_Skip;
			InputManager.Keys_RemoveListeners(GlobalReference.data.player.input.keySelect.key, PlayGlobal.INPUT_KEY_DIALOG, null, Event_Key_Skip);
			InputManager.Keys_RemoveListeners(GlobalReference.data.player.input.keyCancel.key, PlayGlobal.INPUT_KEY_DIALOG, null, Event_Key_Skip);
		}

		private void Event_Button_Skip(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK");
			PlayGlobal.camera.Intro_Skip();
		}

		/// <summary>
		/// Adapts the parameterless key callback to the button handler's signature.
		/// </summary>
		private void Event_Key_Skip() { Event_Button_Skip(null); }
	}
}
