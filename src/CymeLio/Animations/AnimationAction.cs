/*
 * Runs one play or stop command against a particle system, a legacy Animation or an
 * AnimationActionTrigger on a target object. Init caches those components once, and Execute picks
 * the one named by type and reports whether it existed.
 */
using UnityEngine;

namespace CymeLio.Animations
{
	[System.Serializable]
	public class AnimationAction
	{
		public enum Type : byte
		{
			Particles,
			Animation,
			Trigger
		}

		public enum Action : byte
		{
			Play,
			Stop
		}

		public string uid;
		public Type type;
		public Action action;
		public GameObject gameObject;
		[Tooltip("Special instructions that can be used as additional values for the action.")]
		public string instructions;

		private AnimationActionManager manager;
		private Animation animations;
		private ParticleSystem particles;
		private AnimationActionTrigger trigger;

		/// <summary>
		/// Must run before Execute; any component the object lacks stays null and makes that action
		/// return false.
		/// </summary>
		public void Init (AnimationActionManager pManager)
		{
			manager = pManager;
			animations = gameObject.GetComponent<Animation>();
			particles = gameObject.GetComponent<ParticleSystem>();
			trigger = gameObject.GetComponent<AnimationActionTrigger>();
		}

		public bool Execute()
		{
			bool value = false;

			switch (type)
			{
				case Type.Particles:
					value = Process_Particles();
					break;
				case Type.Animation:
					value = Process_Animations();
					break;
				case Type.Trigger:
					value = Process_Trigger();
					break;
			}

			return value;
		}

		private bool Process_Particles()
		{
			bool value = false;

			if (particles != null)
			{
				switch (action)
				{
					case Action.Play:
						// Stopping first makes Play restart the effect from its beginning even
						// while it is running.
						particles.Stop();
						particles.Play();
						value = true;
						break;
					case Action.Stop:
						particles.Stop();
						value = true;
						break;
				}
			}

			return value;
		}

		private bool Process_Animations()
		{
			bool value = false;

			if (animations != null)
			{
				switch (action)
				{
					case Action.Play:
						// A non-empty instructions string names the clip to play or stop;
						// otherwise the default clip plays, or Stop halts every clip.
						if (instructions != null && instructions != string.Empty)
						{
							animations.Play(instructions);
						}
						else
						{
							animations.Play();
						}
						value = true;
						break;
					case Action.Stop:
						if (instructions != null && instructions != string.Empty)
						{
							animations.Stop(instructions);
						}
						else
						{
							animations.Stop();
						}
						value = true;
						break;
				}
			}

			return value;
		}

		private bool Process_Trigger()
		{
			bool value = false;

			if (trigger != null)
			{
				switch (action)
				{
					case Action.Play:
						trigger.Play();
						value = true;
						break;
					case Action.Stop:
						trigger.Stop();
						value = true;
						break;
				}
			}

			return value;
		}
	}
}
