/*
 * Tutorial dialog. When opened, it can switch off the exit's rays after a short wait. On close, it
 * clears its event listeners and reports back to the tutorial manager. FocusOn maps a world point
 * seen by the game camera into the dialog camera's world space.
 */
using CymeLio;
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class Tutorial : Dialog
	{
		public TutorialInput inputs;
		public TutorialInputOverride[] inputForceOnClosed;
		
		public bool turnOffExit;

		public TutorialDialogSource tutorialOnClosed;
		
		[HideInInspector]
		public TutorialDialogSource source;

		private Global.WaitItem waitHandle;

		//---------------------------------------------------------------------
		// Unity
		//---------------------------------------------------------------------
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			// Cancels the exit-rays wait so it cannot fire after the dialog is destroyed.
			Global.instance.Wait_Remove(this.waitHandle);
			this.source = null;
		}
		
		//---------------------------------------------------------------------
		// Internal
		//---------------------------------------------------------------------
		public void Set(TutorialDialogSource pSource)
		{
			source = pSource;
		}

		public override void Opened()
		{
			base.Opened();
			
			if(this.turnOffExit)
			{
				// The rays are switched off after 0.2 seconds; the handle is kept so OnDestroy can
				// cancel the wait.
				waitHandle = Global.instance.Wait(0.2f, delegate() 
				{
                    PlayGlobal.exit.SetRays(false);
                }, true);
			}
		}

		public override void Close()
		{
			base.Close();

			this.Events_Clear();
		}

		public override void Closed()
		{
			// The tutorial manager hears about the close before the base Closed runs.
			PlayGlobal.tutorials.Closed();
                        
			base.Closed();
		}
		
		protected Vector3 FocusOn(Vector3 pWorldPos)
		{
			Vector3 v_screen_point = PlayGlobal.camera.localCamera.WorldToScreenPoint(pWorldPos);
			// With screen z zeroed, the result lies at zero depth from the dialog camera.
			v_screen_point.z = 0.0f;
			v_screen_point = manager.camera.ScreenToWorldPoint(v_screen_point);

			return v_screen_point;
		}
	}
}
