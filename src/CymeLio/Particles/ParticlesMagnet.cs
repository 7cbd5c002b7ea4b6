/*
 * Particle affector that pulls each alive particle toward magnetTransform, scaled by a curve over
 * normalized distance, and optionally damps velocity each frame.
 */
using UnityEngine;

namespace CymeLio.Particles
{
	public class ParticlesMagnet : ParticlesAffector 
	{
		public Transform magnetTransform;
		public float attractionDistance;
		public float attractionVelocity;
		public AnimationCurve attractionCurve;
		
		public bool frictionActive;
		public float friction;

		private Vector3 delta;
		private Vector3 unit;
		private float distance;

		protected override void ProcessParticles()
		{
			base.ProcessParticles();

			float normalizedDistance;
			int i;

		    float danping = 0;
			if(frictionActive)
			{
		        // Example: friction 5 with a 0.02 s frame gives 1 / 1.1, about 0.909 of the
		        // velocity kept per frame.
		        danping = 1.0f / (1.0f + Time.deltaTime * friction);
		    }
		    
			for(i=0; i<aliveCount; i++)
			{
			    unit = magnetTransform.position - particles[i].position;
		        distance = unit.magnitude;

				// A particle exactly at the magnet normalizes to a zero vector and gets no pull.
				unit.Normalize();

				// Distances at or beyond attractionDistance all evaluate the curve at 1.
				normalizedDistance = Mathf.Min(distance / attractionDistance, 1.0f);
				particles[i].velocity += attractionCurve.Evaluate(normalizedDistance) * unit * attractionVelocity * Time.deltaTime;

				if(frictionActive)
				{
				    particles[i].velocity *= danping;
				}

			}

		}

	}
}
