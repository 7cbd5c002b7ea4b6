/*
 * On each Fire1 press, spawns a bullet at this object and pushes it toward the point under the
 * mouse.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample
{
    public class ForceShieldShootBall : MonoBehaviour
    {
        public float speed = 1000f;
		public Rigidbody bullet;
		public Transform origshoot;
		float distance = 10f;
		
		void Update ()
		{
				if ( Input.GetButtonDown ( "Fire1" ) )
				{
						// The mouse is projected 10 units in front of the main camera to give the
						// target point.
						Vector3 mouse = new Vector3 ( Input.mousePosition.x, Input.mousePosition.y, distance );
						mouse = Camera.main.ScreenToWorldPoint ( mouse );
						var projectile = Instantiate ( bullet, transform.position, Quaternion.identity );
						projectile.transform.LookAt ( mouse );
						projectile.AddForce ( projectile.transform.forward * speed );
				}
		}
	}
}
