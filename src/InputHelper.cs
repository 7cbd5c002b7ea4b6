/*
 * Every method checks the touches first and uses the mouse only when no finger is on the screen.
 * While fingers are down, an index past the touch count reads as not pressed, not released and not
 * down. pIndex is a position in the current touch list, not a finger id.
 */
using UnityEngine;

// A tap is a touch when the screen is touched, else the left mouse button as finger 0.
public static class InputHelper
{
	public static bool Tap_Pressed(int pIndex = 0)
	{
		// While any finger touches the screen the mouse is ignored, and the mouse only ever
		// answers index 0.
		if (Input.touchCount > 0) return pIndex < Input.touchCount && Input.GetTouch(pIndex).phase == TouchPhase.Began;
		return pIndex == 0 && Input.GetMouseButtonDown(0);
	}

	public static bool Tap_Released(int pIndex = 0)
	{
		// A canceled touch counts as released, so a held tap always ends in one of these two
		// phases.
		if (Input.touchCount > 0) return pIndex < Input.touchCount && Tap_Ended(Input.GetTouch(pIndex).phase);
		return pIndex == 0 && Input.GetMouseButtonUp(0);
	}

	public static bool Tap_Down(int pIndex)
	{
		if (Input.touchCount > 0) return pIndex < Input.touchCount && !Tap_Ended(Input.GetTouch(pIndex).phase);
		return pIndex == 0 && Input.GetMouseButton(0);
	}

	public static void Tap_Position(ref Vector3 pPosition, int pIndex = 0)
	{
		pPosition = Tap_Position(pIndex);
	}

	public static Vector3 Tap_Position(int pIndex = 0)
	{
		// An index with no touch falls back to the mouse position, even while other fingers are
		// down.
		if (pIndex < Input.touchCount) return Input.GetTouch(pIndex).position;
		return Input.mousePosition;
	}

	private static bool Tap_Ended(TouchPhase pPhase)
	{
		return pPhase == TouchPhase.Ended || pPhase == TouchPhase.Canceled;
	}
}
