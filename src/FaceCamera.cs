/*
 * Each frame, turns the object's forward axis toward transformCamera.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	public Transform transformCamera;

	private void Update()
	{
		transform.LookAt(transformCamera);
	}
}
