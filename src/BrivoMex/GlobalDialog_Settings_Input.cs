/*
 * Key rebinding panel. When it opens, it gathers sixteen bindings from player input data into an
 * array, builds one row per binding under the scrolling dragger and listens for releases on each
 * row. A row press opens the key-capture dialog for that row's binding. The returned key is
 * written only if no binding of the same input type already uses it, and then every row is redrawn
 * from the array. Closing saves data and raises INPUT CHANGED.
 */
using BrivoMex.Data;
using CymeLio.Dialogs;
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings_Input : GlobalDialogKeyInput
	{
		/// <summary>
		/// Vertical step between rows; rows run downward from -50.
		/// </summary>
		private const float SPACING = -100f;
		public InputColliderTouchDragger keyboardItemsDragger;
		public GameObject keyboardItemsSource;
		public GameUIButtonScale buttonClose;

		/// <summary>
		/// Kept in the same order as keyboardItems; Refresh pairs the two by index, so they must
		/// match in length and order.
		/// </summary>
		private DataPlayerInputKey[] keyboardData;
		private List<GlobalDialog_Settings_Input_KeyboardItem> keyboardItems = new List<GlobalDialog_Settings_Input_KeyboardItem>();

		public override void Open()
		{
			base.Open();

			GlobalReference.audio.PlayClip("PANEL", "SFX");

			SetData();
			Render();
		}
		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}

		private void SetData()
		{
			keyboardData = new DataPlayerInputKey[]
			{
				GlobalReference.data.player.input.keyLeft,
				GlobalReference.data.player.input.keyRight,
				GlobalReference.data.player.input.keyUp,
				GlobalReference.data.player.input.keyDown,
				GlobalReference.data.player.input.keyLeftAlt,
				GlobalReference.data.player.input.keyRightAlt,
				GlobalReference.data.player.input.keyUpAlt,
				GlobalReference.data.player.input.keyDownAlt,
				GlobalReference.data.player.input.keyRotate,
				GlobalReference.data.player.input.keySwitch,
				GlobalReference.data.player.input.keySpecial,
				GlobalReference.data.player.input.keyRewind,
				GlobalReference.data.player.input.keyZoomIn,
				GlobalReference.data.player.input.keyZoomOut,
				GlobalReference.data.player.input.keySelect,
				GlobalReference.data.player.input.keyCancel
			};
		}
		private void Render()
		{
			int i = 0;
			for (; i < keyboardData.Length; i++)
			{
				GlobalDialog_Settings_Input_KeyboardItem thisItem = Instantiate(keyboardItemsSource, keyboardItemsDragger.target.transform).GetComponent<GlobalDialog_Settings_Input_KeyboardItem>();
				// Row i sits at i*-100-50; for example, row 0 is at -50 and row 3 at -350.
				thisItem.transform.localPosition = new Vector3(0, (i * SPACING) + -50, 0);
				thisItem.Set(keyboardData[i]);
				thisItem.button.__released += Event_Button_Keyboard;
				keyboardItems.Add(thisItem);
			}

			// Scroll limit from the row count: with 16 rows, 1600-1037 gives 563. Max keeps it at
			// 0 when the rows fit.
			keyboardItemsDragger.rangeY.to = Mathf.Max(((i * 100) - 1037), 0);
		}
		/// <summary>
		/// Detaches the row handlers; called from Events_Clear.
		/// </summary>
		private void Events_Clear_Keyboard()
		{
			for (int i = 0; i < keyboardItems.Count; i++)
			{
				keyboardItems[i].button.__released -= Event_Button_Keyboard;
			}
		}

		/// <summary>
		/// Rewrites each row's text from keyboardData at the same index.
		/// </summary>
		private void Refresh()
		{
			for (int i = 0; i < keyboardItems.Count; i++)
			{
				keyboardItems[i].Set(keyboardData[i]);
			}
		}

		/// <summary>
		/// Linear scan that returns false as soon as any binding has the same input type and key.
		/// This includes the binding being edited, so choosing its current key is refused and
		/// nothing changes.
		/// </summary>
		public bool IsNotDuplicateKey(InputType pType, KeyCode pKey)
		{
			var rValid = true;

			for (int i = 0; i < keyboardData.Length; i++)
			{
				if (pType == keyboardData[i].inputType && pKey == keyboardData[i].key)
				{
					rValid = false;
					break;
				}
			}

			return rValid;
		}

		/// <summary>
		/// The cancel key acts as the close button.
		/// </summary>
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
		protected override void Events_Clear()
		{
			base.Events_Clear();

			buttonClose.__released -= Event_Button_Close;

			Events_Clear_Keyboard();
		}
		/// <summary>
		/// Saves, announces INPUT CHANGED, then closes; unlike the video panel, it does not reopen
		/// the main settings panel.
		/// </summary>
		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			GlobalReference.data.Save();

			EventManager.Call("INPUT CHANGED");

			Close();
		}
		/// <summary>
		/// Expects pButton to be the row object that holds the KeyboardItem. The callback captures
		/// that row, so the accepted key lands in its binding.
		/// </summary>
		private void Event_Button_Keyboard(GameObject pButton)
		{
			GlobalDialog_Settings_Input_KeyboardItem item = pButton.GetComponent<GlobalDialog_Settings_Input_KeyboardItem>();
			(GlobalReference.dialogs.Open("SETTINGS INPUT GET KEY") as GlobalDialog_Settings_Input_GetKey).Set(item.data, (pKey) =>
			{
				if (IsNotDuplicateKey(item.data.inputType, pKey))
				{
					item.data.key = pKey;
					Refresh();
				}
			});
		}
	}
}
