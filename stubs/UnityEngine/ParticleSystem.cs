// Stand-in for UnityEngine's ParticleSystem and ParticleSystem.Particle (engine not available here).
using System;

namespace UnityEngine
{
	// Nothing is emitted or simulated: it keeps its play state and the particles set on it.
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float remainingLifetime, startLifetime;
		}

		public int maxParticles { get; set; } = 1000;
		public Color startColor { get; set; } = Color.white;
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get; private set; }
		Particle[] _particles = new Particle[0];

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Clear() => _particles = new Particle[0];

		// Leaves the system paused, as the engine does.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) Clear();
			isPlaying = false;
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(_particles.Length, particles.Length);
			Array.Copy(_particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			_particles = new Particle[Math.Min(size, maxParticles)];
			Array.Copy(particles, _particles, _particles.Length);
		}
	}
}
