/*
 * Dialog manager, registered globally in Awake, that moves key input to Layer2 while its blocker
 * is shown and restores the previous mask when the blocker hides.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class PlayDialogs : CymeLio.Dialogs.DialogManager
	{
		private InputKey.InputLayer inputKeyLayerPrevious;
		private bool isBlockerActive;

		protected override void Awake()
		{
			base.Awake();

			PlayGlobal.dialogs = this;
		}


		public void ResetInputKeyLayer()
		{
			if (isBlockerActive)
			{
				isBlockerActive = false;
				InputManager.keyLayerMask = inputKeyLayerPrevious;
			}
		}

		protected override void Blocker_Show()
		{
			base.Blocker_Show();

			// Saves the mask only on the first show, so a repeated show cannot overwrite it with
			// Layer2. ResetInputKeyLayer then restores it once.
			if (!isBlockerActive)
			{
				isBlockerActive = true;
				inputKeyLayerPrevious = InputManager.keyLayerMask;
				InputManager.keyLayerMask = InputKey.InputLayer.Layer2;
			}
		}

		protected override void Blocker_Hide()
		{
			base.Blocker_Hide();

			ResetInputKeyLayer();
		}
	}
}
