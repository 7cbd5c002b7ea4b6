/*
 * Pulls each live particle toward a destination by a fraction that an animation curve gives for
 * the particle's age. The destination is set by SetDestination, read once from
 * destinationTransform at Awake, or read from that transform every frame when
 * destinationTransformRealtime is set. The per-frame case needs destinationTransform assigned.
 */
using UnityEngine;
using System;

namespace CymeLio.Particles
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticlesInterpolateTo : ParticlesAffector
    {
        public Transform destinationTransform;
        public Boolean destinationTransformRealtime;
        public AnimationCurve interpolation;
        private Vector3 destination;

        protected override void Init()
        {
            base.Init();

            if (destinationTransform != null)
            {
                SetDestination(destinationTransform.position);
            }
        }

        public void SetDestination(Vector3 pDestination)
        {
            destination = pDestination;
        }

        protected override void ProcessParticles()
        {
            base.ProcessParticles();

            if (destinationTransformRealtime) { destination = destinationTransform.position; }

            Single lifeWeight;
            Single interpolateLife;

            for (Int32 i = 0; i < aliveCount; i++)
            {
                // Runs from 0 at birth to 1 at death: 0.5 seconds left of a startLifetime of 2
                // gives 0.75. If the curve returns 0.1 there, the particle covers 10% of its
                // remaining gap this frame. The step repeats each frame on the moved position, so
                // the pull compounds.
                lifeWeight = 1 - (particles[i].remainingLifetime / particles[i].startLifetime);
                interpolateLife = interpolation.Evaluate(lifeWeight);
                particlePosition.x = particles[i].position.x + (destination.x - particles[i].position.x) * interpolateLife;
                particlePosition.y = particles[i].position.y + (destination.y - particles[i].position.y) * interpolateLife;
                particlePosition.z = particles[i].position.z + (destination.z - particles[i].position.z) * interpolateLife;
                particles[i].position = particlePosition;
            }
        }
        #region Editor

        #endregion
    }
}
