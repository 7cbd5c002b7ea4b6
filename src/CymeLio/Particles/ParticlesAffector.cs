/*
 * Each frame, while active and playing, copies the particle system's live particles into a
 * reusable buffer, lets subclasses change them, can end particles that are close to death, and
 * then writes the buffer back. Awake picks the system and sizes the buffer. Update then calls
 * ProcessParticles, CullParticles, the decrease check and SetParticles in that order. Listeners
 * hear how many particles vanished since the last frame and how many were cut short.
 */
using UnityEngine;
using System;

namespace CymeLio.Particles
{
    public class ParticlesAffector : MonoBehaviour 
    {
        /// <summary>
        /// Raised with the drop in alive count since the previous frame: 12 last frame and 9 now
        /// gives 3.
        /// </summary>
        public event Action<Int32> __stackDecrease;
        public event Action<Int32> __culled;

		public Boolean active = true;
        public ParticleSystem affectedSystem;
        
        [Header("Culling"),Tooltip("we use this to more accuratelly calculate particle death. If a more precise death count is needed, use this.")]
        public Boolean cull = false;
        public Single cullLifetime = 0.3f;
        protected ParticleSystem _system;
        protected ParticleSystem.Particle[] particles;
        protected Int32 aliveCount;
        protected Int32 aliveCountPrevious;
        protected Vector3 particlePosition;

        #region Runtime
        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void Update()
        {
			if (active && _system.isPlaying)
			{
				ProcessParticles();

                if (cull) { CullParticles(); }

				if (__stackDecrease != null && aliveCount < aliveCountPrevious)
				{
					__stackDecrease(aliveCountPrevious - aliveCount);
				}

				// Writing back the first aliveCount entries applies both subclass changes and
				// culling.
				_system.SetParticles(particles, aliveCount);
			}
        }

        protected virtual void Init()
        {
            // An assigned system wins over the one on this GameObject. Since this runs in Awake,
            // the assignment must exist by then.
            _system = (affectedSystem != null) ? affectedSystem : GetComponent<ParticleSystem>();
            RefreshStack();
        }

        protected virtual void RefreshStack()
        {
            // Grows the buffer when maxParticles rises and never shrinks it, so GetParticles can
            // fill every live particle.
            if(particles == null || particles.Length < _system.maxParticles)
            {
                particles = new ParticleSystem.Particle[_system.maxParticles];
            }
        }

        protected virtual void ProcessParticles()
        {
            RefreshStack();
            // The count saved here is what the decrease check in Update compares against.
            aliveCountPrevious = aliveCount;
            aliveCount = _system.GetParticles(particles);
        }

        protected virtual void CullParticles()
        {
            Int32 culledCount = 0;
            for (Int32 i = 0; i < aliveCount; i++)
            {
                // Particles with less than cullLifetime seconds left get zero remaining lifetime,
                // so the write-back in Update ends them early.
                if(particles[i].remainingLifetime < cullLifetime)
                {
                    particles[i].remainingLifetime = 0;
                    culledCount++;
                }
            }

            if (__culled != null && culledCount > 0)
            {
                __culled(culledCount);
            }
        }
        #endregion
    }
}
