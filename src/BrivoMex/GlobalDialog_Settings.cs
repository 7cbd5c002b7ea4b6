/*
 * Main settings panel. When it opens, it loads the saved music and effect volumes into the two
 * sliders. Dragging a slider rescales its bar sprite, stores the ratio in player data and
 * broadcasts a volume event. Every button plays a click. Full screen and credits act at once.
 * Reset, tutorial reset and the input and video panels are queued on the inherited __closed
 * callback before Close is called, so they run only after this panel has closed. The close button
 * and the cancel key save data before closing.
 */
using CymeLio;
using CymeLio.Dialogs;
using CymeLio.Localization;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings : GlobalDialogKeyInput
	{
		public TMPro.TextMeshPro version;

		public GameUIButtonScale buttonClose;
		public GameUIButtonScale buttonCredits;
		public GameUIButtonScale buttonReset;
		public GameUIButtonScale buttonResetTutorials;
		public GameUIButtonScale buttonFullscreen;
		public GameUIButtonScale buttonSettingsInput;
		public GameUIButtonScale buttonSettingsVideo;

		public InputColliderTouchSlider sliderMusic;
		public InputColliderTouchSlider sliderFX;
		public tk2dSlicedSprite sliderMusicBar;
		public tk2dSlicedSprite sliderFXBar;

		/// <summary>
		/// Full bar size taken at Open; each volume ratio is applied to its x.
		/// </summary>
		private Vector2 sliderMusicBarOrigin;
		private Vector2 sliderFXBarOrigin;
		/// <summary>
		/// Working sizes whose x is overwritten on every drag while y keeps the original height.
		/// </summary>
		private Vector2 sliderMusicBarLength;
		private Vector2 sliderFXBarLength;

		public override void Open()
		{
			base.Open();

			GlobalReference.audio.PlayClip("PANEL", "SFX");

			version.text = Global.instance.settings.Variables_Get("BUILD NUMBER");

			// Taken before the sliders are set, so later ratios scale from this size.
			sliderMusicBarLength = sliderMusicBarOrigin = sliderMusicBar.dimensions;
			sliderFXBarLength = sliderFXBarOrigin = sliderFXBar.dimensions;

			// Shows the saved volume on each slider.
			sliderMusic.Set(GlobalReference.data.player.volumeMusic, false);
			sliderFX.Set(GlobalReference.data.player.volumeFX, false);
		}
		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}

		/// <summary>
		/// Worked example: an origin width of 400 and a ratio of 0.25 give a 100-wide bar. The same
		/// ratio is stored as the player's music volume and sent with VOLUME MUSIC for listeners to
		/// apply.
		/// </summary>
		private void Volume_Music_Set(float pRatio)
		{
			sliderMusicBarLength.x = sliderMusicBarOrigin.x * pRatio;
			sliderMusicBar.dimensions = sliderMusicBarLength;
			GlobalReference.data.player.volumeMusic = pRatio;
			EventManager.Call("VOLUME MUSIC", pRatio);
		}
		/// <summary>
		/// Same as the music path, using the FX bar, the stored FX volume and the VOLUME FX event.
		/// </summary>
		private void Volume_FX_Set(float pRatio)
		{
			sliderFXBarLength.x = sliderFXBarOrigin.x * pRatio;
			sliderFXBar.dimensions = sliderFXBarLength;
			GlobalReference.data.player.volumeFX = pRatio;
			EventManager.Call("VOLUME FX", pRatio);
		}

		/// <summary>
		/// The cancel key behaves like the close button, so it also plays the click and saves.
		/// </summary>
		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();

			Event_Button_Close(null);
		}

		/// <summary>
		/// Every += here has a matching -= in Events_Clear; adding a button means editing both.
		/// </summary>
		protected override void Events_Set()
		{
			base.Events_Set();

			buttonClose.__released += Event_Button_Close;
			buttonCredits.__released += Event_Button_Credits;
			buttonReset.__released += Event_Button_Reset;
			buttonResetTutorials.__released += Event_Button_ResetTutorials;
			buttonFullscreen.__released += Event_Button_Fullscreen;
			buttonSettingsVideo.__released += Event_Button_Video;
			buttonSettingsInput.__released += Event_Button_Input;


			sliderMusic.__dragging += Event_Slider_Music_Dragging;
			sliderFX.__dragging += Event_Slider_FX_Dragging;

			sliderMusic.__pressed += Event_Slider_Music_Pressed;
			sliderFX.__pressed += Event_Slider_FX_Pressed;
		}
		protected override void Events_Clear()
		{
			base.Events_Clear();

			buttonClose.__released -= Event_Button_Close;
			buttonCredits.__released -= Event_Button_Credits;
			buttonReset.__released -= Event_Button_Reset;
			buttonResetTutorials.__released -= Event_Button_ResetTutorials;
			buttonFullscreen.__released -= Event_Button_Fullscreen;
			buttonSettingsVideo.__released -= Event_Button_Video;
			buttonSettingsInput.__released -= Event_Button_Input;

			sliderMusic.__dragging -= Event_Slider_Music_Dragging;
			sliderFX.__dragging -= Event_Slider_FX_Dragging;

			sliderMusic.__pressed -= Event_Slider_Music_Pressed;
			sliderFX.__pressed -= Event_Slider_FX_Pressed;
		}
		/// <summary>
		/// pButton is not read, which is why the cancel path can pass null.
		/// </summary>
		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			GlobalReference.data.Save();

			Close();
		}
		private void Event_Button_Credits(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			GlobalReference.dialogs.Open("CREDITS");
		}
		private void Event_Button_Reset(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			(GlobalReference.dialogs.Open("CONFIRM") as GlobalDialog_Confirm).Set("Are you Sure?", "This will delete all of your progress thus far. Are you sure you want continue?", () =>
			{
				// Runs only when the confirm dialog is accepted. The reset is hooked to this
				// panel's __closed, so player data is reset after the settings panel has closed.
				// The null second action means declining does nothing here.
				__closed += () =>
				{
					GlobalReference.data.player.Reset();
				};
				Close();
			}, null);
		}
		private void Event_Button_ResetTutorials(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// The tutorial reset asks for no confirmation and runs from __closed after this panel
			// has closed.
			__closed += () =>
			{
				GlobalReference.data.player.ResetTutorials();
			};
			Close();
		}
		private void Event_Button_Input(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Opening is deferred until close, so the two panels are never shown together.
			__closed += () =>
			{
				GlobalReference.dialogs.Open("SETTINGS INPUT");
			};
			Close();
		}
		private void Event_Button_Video(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			__closed += () =>
			{
				GlobalReference.dialogs.Open("SETTINGS VIDEO");
			};
			Close();
		}
		private void Event_Button_Fullscreen(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Flips the current full-screen state directly; this method does not store it in
			// player data.
			Screen.fullScreen = !Screen.fullScreen;
		}

		private void Event_Slider_Music_Dragging(float pValue)
		{
			Volume_Music_Set(pValue);
		}
		private void Event_Slider_FX_Dragging(float pValue)
		{
			Volume_FX_Set(pValue);
		}
		private void Event_Slider_Music_Pressed(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
		}
		private void Event_Slider_FX_Pressed(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
		}
	}
}
