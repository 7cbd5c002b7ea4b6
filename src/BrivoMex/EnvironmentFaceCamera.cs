/*
 * Points the inherited camera transform at the global play camera in Start.
 */
using UnityEngine;

namespace BrivoMex
{
	public class EnvironmentFaceCamera : FaceCamera
	{
		private void Start()
		{
			transformCamera = PlayGlobal.camera.transform;
		}
	}
}
