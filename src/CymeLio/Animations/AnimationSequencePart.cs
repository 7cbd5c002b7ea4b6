using UnityEngine;

namespace CymeLio.Animations
{
	// A named part of a sequence: restarts the particles and plays the clip (the default one when empty) on its target.
	[System.Serializable]
	public class AnimationSequencePart
	{
		public string name;
		public GameObject target;
		public string clip;

		private ParticleSystem particles;
		private Animation animation;

		public void Init()
		{
			particles = target.GetComponent<ParticleSystem>();
			animation = target.GetComponent<Animation>();
		}

		public void Play()
		{
			if (particles != null)
			{
				particles.Stop();
				particles.Play();
			}
			if (animation != null)
			{
				if (string.IsNullOrEmpty(clip)) animation.Play();
				else animation.Play(clip);
			}
		}
	}
}
