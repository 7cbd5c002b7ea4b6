/*
 * Video settings panel with two lists: quality levels from QualitySettings and resolutions from
 * the game, each row highlighted when it matches the current setting. Choosing a quality applies
 * it and stores it at once. Choosing a resolution applies it, opens a confirm dialog and starts a
 * ten-second timer that restores the previous size and full-screen state unless the player
 * accepts. Rows are rebuilt on every Open and destroyed with their handlers in Events_Clear.
 * Closing saves data and reopens the main settings panel.
 */
using BrivoMex.Data;
using CymeLio;
using CymeLio.Dialogs;
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings_Video : GlobalDialogKeyInput
	{
		private const float SPACING = -100f;

		public GameUIButtonScale buttonClose;

		public GameObject sourceQuality;
		public GameObject sourceResolution;
		public Transform containerQuality;
		public InputColliderTouchDragger draggerResolution;

		/// <summary>
		/// Index of the highlighted resolution row, used by Resolutions_Focus to scroll it into
		/// view. It keeps its last value if no row matches.
		/// </summary>
		private int resolutionIndex = 0;
		private int qualityIndex = 0;

		private List<GlobalDialog_Settings_Video_ResolutionItem> resolutions = new List<GlobalDialog_Settings_Video_ResolutionItem>();
		private List<GlobalDialog_Settings_Video_QualityItem> qualities = new List<GlobalDialog_Settings_Video_QualityItem>();

		public override void Open()
		{
			base.Open();

			GlobalReference.audio.PlayClip("PANEL", "SFX");

			Render();
		}
		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}

		private void Render()
		{
			Quality_Render();
			Resolutions_Render();
		}

		private void Resolutions_Render()
		{
			// Removes rows left from an earlier build before creating new ones.
			Resolutions_Clear();

			int i;

			Resolution[] resolutions = GlobalReference.game.Resolutions_Get();

			for (i = 0; i < resolutions.Length; i++)
			{
				GlobalDialog_Settings_Video_ResolutionItem newRes = Instantiate(sourceResolution, draggerResolution.target.transform).GetComponent<GlobalDialog_Settings_Video_ResolutionItem>();
				// Same layout as the key list: row i sits at i*-100-50.
				newRes.transform.localPosition = new Vector3(0, (i * SPACING) + -50, 0);
				newRes.Set(resolutions[i]);
				newRes.button.__released += Event_Button_Resolution;
				this.resolutions.Add(newRes);

				bool isThisCurrentResolution = Game.Resolution_IsCurrent(resolutions[i]);
				newRes.Select(isThisCurrentResolution);
				if (isThisCurrentResolution)
				{
					resolutionIndex = i;
				}
			}

			// Scroll limit: with 8 resolutions, 800-512 gives 288; five or fewer rows give 0.
			draggerResolution.rangeY.to = Mathf.Max(i * 100 - 512, 0);
			Resolutions_Focus();
		}

		private void Resolutions_Clear()
		{
			for (int i = 0; i < resolutions.Count; i++)
			{
				resolutions[i].button.__released -= Event_Button_Resolution;
				Destroy(resolutions[i].gameObject);
			}
			resolutions.Clear();
		}
		private void Resolutions_Focus()
		{
			// Turns the selected row into a scroll offset. For example, index 4 gives (-400-50)*-1
			// = 450, which is clamped by rangeY and then negated for Focus.
			float y = (SPACING * resolutionIndex + -50) * -1;

			y = draggerResolution.rangeY.Clamp(y) * -1;

			draggerResolution.Focus(new Vector3(0, y, 0), new Vector3(0, 0, 5));
		}
		/// <summary>
		/// Re-highlights the existing rows against the screen after a resolution change, without
		/// rebuilding them.
		/// </summary>
		private void Resolutions_Refresh()
		{
			int i;

			bool select = false;
			for (i = 0; i < resolutions.Count; i++)
			{
				select = Game.Resolution_IsCurrent(resolutions[i].data);
				resolutions[i].Select(select);
				if (select)
				{
					resolutionIndex = i;
				}
			}
		}
		private void Resolution_Set(Resolution pResolution, bool pFullscreen)
		{
			// Keeps the current window size and full-screen flag so both the timer and the decline
			// action can restore them.
			Resolution oPreviousResolution = new Resolution()
			{
				width = Screen.width,
				height = Screen.height
			};
			bool oPreviousFullscreen = Screen.fullScreen;

			// When size and full-screen state already match, nothing happens, not even the confirm
			// dialog.
			if (pResolution.width != oPreviousResolution.width || pResolution.height != oPreviousResolution.height || pFullscreen != oPreviousFullscreen)
			{
				Screen.SetResolution(pResolution.width, pResolution.height, pFullscreen);

				// The highlight and SYSTEM RESIZE are delayed 0.1 s because Screen.SetResolution
				// does not apply immediately, so Resolution_IsCurrent and listeners would
				// otherwise read the old size.
				Global.instance.Wait(0.1f, () =>
				{
					Resolutions_Refresh();
					EventManager.Call("SYSTEM RESIZE");
				}, true);

				GlobalDialog_Confirm oConfirm = GlobalReference.dialogs.Open("CONFIRM") as GlobalDialog_Confirm;
				// Auto-revert: after 10 s with no answer, it restores the saved size, refreshes
				// after the same short delay and closes the confirm dialog itself.
				var oResolutionConfirm = Global.instance.Wait(10f, () =>
				{
					Screen.SetResolution(oPreviousResolution.width, oPreviousResolution.height, oPreviousFullscreen);
					Global.instance.Wait(0.1f, () =>
					{
						Resolutions_Refresh();
						EventManager.Call("SYSTEM RESIZE");
					}, true);
					oConfirm.Close();
				}, true);

				// Accepting stores the chosen resolution and the full-screen flag in player
				// data and removes the timer. Declining removes the timer first, so the timed
				// revert does not also run, then restores the old size.
				oConfirm.Set("Is everything cool?", "Do you want to keep this resolution? This dialog will automatically revert if no action is taken in 10 seconds.", () =>
				{
					GlobalReference.data.player.videoResolution = pResolution;
					GlobalReference.data.player.videoFullScreen = Screen.fullScreen;
					Global.instance.Wait_Remove(oResolutionConfirm);
				}, () =>
				{
					Global.instance.Wait_Remove(oResolutionConfirm);
					Screen.SetResolution(oPreviousResolution.width, oPreviousResolution.height, oPreviousFullscreen);
					Global.instance.Wait(0.1f, () =>
					{
						Resolutions_Refresh();
						EventManager.Call("SYSTEM RESIZE");
					}, true);
				});
			}
		}

		private void Quality_Render()
		{
			Quality_Clear();

			int i;
			int currentLevel = QualitySettings.GetQualityLevel();
			string[] names = QualitySettings.names;
			for (i = 0; i < names.Length; i++)
			{
				GlobalDialog_Settings_Video_QualityItem newQuality = Instantiate(sourceQuality, containerQuality).GetComponent<GlobalDialog_Settings_Video_QualityItem>();
				// Quality rows sit 10 lower than resolution rows: row i is at i*-100-60.
				newQuality.transform.localPosition = new Vector3(0, (i * SPACING) + -50 + -10, 0);
				newQuality.Set(names[i], i);
				newQuality.button.__released += Event_Button_Quality;
				this.qualities.Add(newQuality);

				// Compares the row index with the active level, since rows are created in
				// QualitySettings.names order.
				bool isThisCurrentQuality = currentLevel == i;
				newQuality.Select(isThisCurrentQuality);
			}
		}

		private void Quality_Clear()
		{
			for (int i = 0; i < qualities.Count; i++)
			{
				qualities[i].button.__released -= Event_Button_Quality;
				Destroy(qualities[i].gameObject);
			}
			qualities.Clear();
		}
		private void Quality_Refresh()
		{
			int i;

			int currentLevel = QualitySettings.GetQualityLevel();

			for (i = 0; i < qualities.Count; i++)
			{
				qualities[i].Select(i == currentLevel);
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

			buttonClose.__released += Event_Button_Close;
		}
		/// <summary>
		/// Rows are destroyed here, so each Open starts from empty lists.
		/// </summary>
		protected override void Events_Clear()
		{
			base.Events_Clear();

			Resolutions_Clear();
			Quality_Clear();

			buttonClose.__released -= Event_Button_Close;
		}
		/// <summary>
		/// Saves data, then reopens the main settings panel from __closed once this one has closed.
		/// </summary>
		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			GlobalReference.data.Save();

			__closed += () =>
			{
				GlobalReference.dialogs.Open("SETTINGS");
			};

			Close();
		}
		private void Event_Button_Resolution(GameObject pButton)
		{
			GlobalDialog_Settings_Video_ResolutionItem item = pButton.GetComponent<GlobalDialog_Settings_Video_ResolutionItem>();

			// Keeps the current full-screen state; only the size changes.
			Resolution_Set(item.data, Screen.fullScreen);

			Debug.Log("Res " + item.data);
		}

		private void Event_Button_Quality(GameObject pButton)
		{
			GlobalDialog_Settings_Video_QualityItem item = pButton.GetComponent<GlobalDialog_Settings_Video_QualityItem>();

			// Reads the level back after setting it and stores that value, then calls
			// Video_Quality_Init on the data object.
			QualitySettings.SetQualityLevel(item.index);
			GlobalReference.data.player.videoQuality = QualitySettings.GetQualityLevel();
			GlobalReference.data.Video_Quality_Init();

			Quality_Refresh();
		}
	}
}
