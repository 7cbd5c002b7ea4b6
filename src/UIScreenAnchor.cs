using UnityEngine;

// Places the object at a point of the screen (anchor: 0,0 bottom left to 1,1 top right), plus a world offset.
public class UIScreenAnchor : MonoBehaviour
{
	public Camera cameraUI;
	public Vector2 anchor = new Vector2(0.5f, 0.5f);
	public Vector3 offset;

	public void Align()
	{
		float oDepth = cameraUI.WorldToScreenPoint(transform.position).z;
		transform.position = cameraUI.ScreenToWorldPoint(new Vector3(anchor.x * Screen.width, anchor.y * Screen.height, oDepth)) + offset;
	}
}
