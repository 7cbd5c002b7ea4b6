// Stand-in for UnityEngine's Camera and CameraClearFlags (engine not available here).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Views along its transform's +z over the whole screen, screen origin bottom-left; the transform's scale is ignored.
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public float aspect => (float)Screen.width / Screen.height;

		// Nothing renders here, so there is never a camera rendering.
		public static Camera current => null;

		public static Camera main
		{
			get
			{
				foreach (var o in FindObjectsOfType<Camera>())
					if (o.enabled && o.gameObject.activeInHierarchy && o.gameObject.tag == "MainCamera") return o;
				return null;
			}
		}

		// Half the view height at a view depth.
		float HalfHeight(float z) => orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);

		// z of the screen point is the depth in front of the camera, in world units.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var v = new Vector3((2f * position.x / Screen.width - 1f) * h * aspect, (2f * position.y / Screen.height - 1f) * h, position.z);
			return transform.position + transform.TransformDirection(v);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = transform.InverseTransformDirection(position - transform.position);
			float h = HalfHeight(v.z);
			return new Vector3((v.x / (h * aspect) + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
		}

		// From the near plane: away from the camera's position in perspective, along its forward in orthographic.
		public Ray ScreenPointToRay(Vector3 position)
		{
			var o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
	}
}
