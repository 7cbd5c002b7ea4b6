/*
 * Destroys its object lifetime seconds after it starts.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample
{
    public class ForceShieldDestroyBall : MonoBehaviour {
		
		public float lifetime = 5f;

		void Start () {
				Destroy(gameObject, lifetime);
		}
	}
}
