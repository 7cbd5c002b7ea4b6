/*
 * The in-level pause menu. On open it shows the current level's number and title, plus the
 * player's saved stars, time and moves, or placeholders when the level has no record. Its buttons
 * close the menu, go to the map, reload the level or open settings. Button handlers are wired in
 * Events_Set, the base class's key handlers only in Events_SetOnOpened, and Events_Clear removes
 * both. Reload is queued on __closed so it runs once the close finishes.
 */
using CymeLio.Dialogs;
using BrivoMex.Data;
using UnityEngine;
using TMPro;

namespace BrivoMex
{
	public class PlayDialog_Menu : PlayDialogKeyInput
	{
		//===============================
		// Text
		[Header("Text")]
		public TextMeshPro   textLevel;
		public TextMeshPro   textLevelTitle;
		public TextMeshPro   textTime;
		public TextMeshPro   textMoves;

		//===============================
		// Stars
		[Header("Stars")]
		public GameObject[]  stars;

		[Header("Buttons")]
		public GameUIButtonScale      buttonMainMenu;
		public GameUIButtonScale      buttonClose;
		public GameUIButtonScale      buttonReload;
		public GameUIButtonScale      buttonSettings;

		//===============================
		// Popup methods
		public override void Open()
		{
			base.Open();

			//------------------
			textLevel.text = (GlobalReference.data.levels.level.index + 1).ToString();
			textLevelTitle.text = GlobalReference.data.levels.level.title;

			//------------------
			// Star count progression
			var oLevelData = GlobalReference.data.levels.FromIndex(GlobalReference.data.levels.level.chapter, GlobalReference.data.levels.level.index);
			var oLevelProgression = GlobalReference.data.player.Progression_FromName(oLevelData.name);
			int iIndex;
			for (iIndex = 0; iIndex < stars.Length; iIndex++)
			{
				// Lights the first entries up to the stars count; for example, 2 stars with 3
				// objects shows stars 0 and 1. With no record, all are hidden.
				stars[iIndex].SetActive((oLevelProgression != null) ? iIndex < oLevelProgression.stars : false);
			}

			if (oLevelProgression != null)
			{
				// Splits into whole minutes and leftover whole seconds; for example, 125.7 s gives
				// 2 and 5, shown as "2:05".
				int oMins = (int)Mathf.Floor(oLevelProgression.time / 60);
				int oSeconds = (int)oLevelProgression.time - oMins * 60;
				textTime.text = oMins + ":" + oSeconds.ToString("00");
				// The format groups thousands with the current culture's separator, for example
				// "12,345", and shows 0 as "0".
				textMoves.text = oLevelProgression.moves.ToString("###,###,###,##0");
			}
			else
			{
				textTime.text = "???";
				textMoves.text = "???";
			}
			//------------------

			GlobalReference.audio.PlayClip("PANEL");
		}

		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE");
		}

		//===================================================
		// Input
		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();
			// The cancel key takes the same close path as the button, click sound included.
			Event_Button_Close(null);
		}

		//==================================
		// Events
		protected override void Events_Set()
		{
			buttonClose.__released += Event_Button_Close;
			buttonMainMenu.__released += Event_Button_MainMenu;
			buttonReload.__released += Event_Button_Reload;
			buttonSettings.__released += Event_Button_Settings;
		}

		// The release of Esc that opens the menu would close it at once: its keys wait until it is open.
		protected override void Events_SetOnOpened()
		{
			base.Events_Set();
		}

		protected override void Events_Clear()
		{
			buttonClose.__released -= Event_Button_Close;
			buttonMainMenu.__released -= Event_Button_MainMenu;
			buttonReload.__released -= Event_Button_Reload;
			buttonSettings.__released -= Event_Button_Settings;
			base.Events_Clear();
		}

		private void Event_Button_MainMenu(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK");
			GlobalReference.game.Load("Map");
		}

		private void Event_Button_NextLevel(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK");
			__closed += () => { PlayGlobal.level.Next(); };
			manager.Close(this);
		}

		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK");
			manager.Close(this);
		}

		private void Event_Button_Reload(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK");
			// The handler added to __closed runs the reload after the manager has finished closing
			// this dialog.
			__closed += () => { PlayGlobal.level.Reload(); };
			manager.Close(this);
		}

		private void Event_Button_Settings(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK");
			// Settings opens as another dialog without closing this menu.
			GlobalReference.dialogs.Open("SETTINGS");
		}
	}
}
