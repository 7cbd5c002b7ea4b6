/*
 * Links one 3D or 2D collider to a touch state. Pressed sets down and records the finger, Released
 * and Canceled clear down, and each of them raises its event. Reset clears down without raising
 * anything, and Dispose drops every listener.
 */
using UnityEngine;

public class InputColliderTouch
{
	public delegate void InputColliderTouchCallback();

	public Collider collider;
	public Collider2D collider2D;
	public bool active = true;
	public bool down;
	public int id;

	public event InputColliderTouchCallback __pressed;
	public event InputColliderTouchCallback __released;
	public event InputColliderTouchCallback __canceled;

	public InputColliderTouch(Collider pCollider)
	{
		collider = pCollider;
	}

	public InputColliderTouch(Collider2D pCollider2D)
	{
		collider2D = pCollider2D;
	}

	public void Pressed(int pID)
	{
		down = true;
		// Keeps the tap index, so its position can be read while the touch is held.
		id = pID;
		if (__pressed != null) __pressed();
	}

	public void Released()
	{
		down = false;
		if (__released != null) __released();
	}

	public void Canceled()
	{
		down = false;
		if (__canceled != null) __canceled();
	}

	public void Reset()
	{
		down = false;
	}

	public void Dispose()
	{
		__pressed = null;
		__released = null;
		__canceled = null;
	}
}
