/*
 * Drives the shield shader's hit effect: a collision stores the contact point in local space and a
 * 500 millisecond timer, and Update counts it down to zero.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample
{
    public class ForceShieldImpactDetection : MonoBehaviour
    {
        float hitTime = 0;
		Material mat;

		// Use this for initialization
		void Start () {
				mat = GetComponent<Renderer>().material;
		}
		
		// Update is called once per frame
		void Update () {
				if ( hitTime > 0)
				{
						// The timer falls in milliseconds; at 60 frames per second it drops about
						// 16.7 per frame and reaches 0 after about 30 frames.
						hitTime -= Time.deltaTime * 1000;
						if (hitTime < 0) hitTime = 0;
						mat.SetFloat ( "_HitTime", hitTime );
				}
		}

		void OnCollisionEnter ( Collision collision )
		{
				foreach ( ContactPoint contact in collision.contacts )
				{
						mat.SetVector ( "_HitPosition", transform.InverseTransformPoint ( contact.point ) );
						hitTime = 500;
						// at 0 second, hit detection happens, and animation stops after 500ms
						mat.SetFloat ( "_HitTime", hitTime );
				}
		}
	}
}
