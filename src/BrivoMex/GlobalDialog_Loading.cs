/*
 * Loading screen for a scene switch. Set stores the scene; Opened waits 0.1 seconds, blanks the
 * dialog camera to solid black and loads the scene. Scene_Loading events move the progress bar,
 * and Scene_Loaded restores the camera and closes the dialog.
 */
using CymeLio;
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrivoMex
{
	public class GlobalDialog_Loading : Dialog
	{
		private const float BAR = 1200f;

		public TextMeshPro percent;
		public tk2dTiledSprite bar;
		public ParticleSystem stars;
		private string scene;
		private Vector2 _size;
		private Global.WaitItem waitHandle;

		public void Set(string pScene)
		{
			scene = pScene;
			percent.text = "LOADING...";
		}

		public override void Open()
		{
			base.Open();
			// Starts the bar at width 1 so it grows from empty.
			_size = bar.dimensions;
			_size.x = 1f;
			bar.dimensions = _size;
		}

		public override void Opened()
		{
			base.Opened();
			Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
			// The handle is kept so Closed can cancel the wait if the dialog closes before it
			// fires.
			waitHandle = Global.instance.Wait(0.1f, () =>
			{
				GlobalReference.dialogs.camera.backgroundColor = new Color(0, 0, 0, 1);
				GlobalReference.dialogs.camera.clearFlags = CameraClearFlags.SolidColor;
				SceneManager.LoadScene(scene);
			}, true);
			waitHandle.scope = Global.Scope.Global;
		}

		public override void Closed()
		{
			Global.instance.Wait_Remove(waitHandle);
			base.Closed();
		}

		protected override void Events_Set()
		{
			base.Events_Set();
			EventManager.AddListener("Scene_Loading", new EventManager.EventDelegate(Event_Load_Progress));
			EventManager.AddListener("Scene_Loaded", new EventManager.EventDelegate(Event_Load_Complete));
		}

		protected override void Events_Clear()
		{
			EventManager.RemoveListener("Scene_Loading", new EventManager.EventDelegate(Event_Load_Progress));
			EventManager.RemoveListener("Scene_Loaded", new EventManager.EventDelegate(Event_Load_Complete));
		}

		private void Event_Load_Progress(object pData)
		{
			// pData must be a boxed float from 0 to 1: 0.456 shows "LOADING 45%" and sets the bar
			// width to 1200 × 0.456 = 547.2.
			float p = (float)pData;

			if (percent)
			{
				percent.text = "LOADING " + Mathf.Floor(p * 100f).ToString() + "%";
				_size = bar.dimensions;
				_size.x = BAR * p;
				bar.dimensions = _size;
			}
		}

		private void Event_Load_Complete(object pData)
		{
			// Clearing only depth stops the dialog camera filling the view with black.
			GlobalReference.dialogs.camera.clearFlags = CameraClearFlags.Depth;
			Close();
		}
	} 
}
