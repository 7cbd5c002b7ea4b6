/*
 * Sets the material's _Highlighted value to 1 while the mouse is over the object's collider and
 * back to 0 when it leaves.
 */
using UnityEngine;

namespace TFHC_Shader_Samples
{
public class highlightAnimated : MonoBehaviour {
		
		Material mat;
		// Use this for initialization
		void Start ()
		{
				mat = GetComponent<Renderer>().material;
		}
		
		void OnMouseEnter()
		{
				switchhighlighted(true);
		}

		void OnMouseExit()
		{
				switchhighlighted(false);
		}

		void switchhighlighted(bool highlighted)
		{
				mat.SetFloat("_Highlighted", highlighted?1.0f:0.0f);
		}
}
}
