/*
 * A block that a Jelly_Brain can switch on. While it is active, it plays its lights and animation
 * and listens for a touch on its collider, which calls the brain's Special. Execute works on its
 * own: it can point the shared camera at a target and then runs each configured trigger action in
 * array order.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	public class BlockComputer : Block
	{
		[Serializable]
		public class CameraTarget
		{
			public float time;
			public Transform target;
		}

		public BlockComputer_Data data;

		public ParticleSystem activityLights;

		public Animation activityAnimation;

		private Jelly_Brain brain;

		private InputColliderTouch touch;

		// --------------------------------------------------- 
		// Mono
		// ---------------------------------------------------

		public override void Start()
		{
			base.Start();
		}

		private void OnDestroy()
		{
			Events_Clear();
		}

		// --------------------------------------------------- 
		// API
		// ---------------------------------------------------

		public void Execute()
		{
			// The camera only moves when the duration is positive and a target is set. A time of
			// zero skips the camera step but still runs the actions.
			if(this.data.cameraTarget.time > 0.0f && this.data.cameraTarget.target != null)
				PlayGlobal.camera.Target(this.data.cameraTarget.target, this.data.cameraTarget.time);

			for(int i = 0, _i = this.data.actions.Length; i < _i; i++)
				this.data.actions[i].Execute(this.gameObject);
		}

		public void Activate(Jelly_Brain pBrain)
		{
			activityLights.Play();
			activityAnimation.Play();

			brain = pBrain;

			Events_Set();
		}

		public void Deactivate()
		{
			activityLights.Stop();
			activityAnimation.Stop();

			Events_Clear();
		}

		private void Events_Set()
		{
			// The returned touch handle is kept so that Events_Clear can remove this registration,
			// both on Deactivate and on OnDestroy.
			this.touch = InputManager.Collider_Add(this.GetComponent<Collider>(), null, PlayGlobal.camera.localCamera,
				Events_Action
			);
		}

		private void Events_Clear()
		{
			InputManager.Collider_Remove(this.touch);
		}

		private void Events_Action()
		{
			brain.Special();
		}
	}
}
