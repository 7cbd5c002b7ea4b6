/*
 * Registers its 2D collider, or else its 3D one, with InputManager at Start. It uses the nearest
 * camera up the hierarchy, or the main camera when none is found. Subclasses override the three
 * input handlers, and the release handler raises __released with this object.
 */
using System;
using UnityEngine;

public class InputColliderTouchButton : MonoBehaviour
{
	public event Action<GameObject> __released;

	protected InputColliderTouch touch;

	protected virtual void Start()
	{
		Camera oCamera = UnityHelper.FindCameraUpTree(gameObject);
		oCamera = oCamera == null ? Camera.main : oCamera;

		// a second call finds the same touch in the camera's stack
		touch = InputManager.Collider_Add(
			GetComponent<Collider2D>() == null ? GetComponent<Collider>() : null,
			GetComponent<Collider2D>(),
			oCamera, Input_Pressed, Input_Released, Input_Canceled
		);
	}

	protected virtual void OnDestroy()
	{
		InputManager.Collider_Remove(touch);
	}

	/// <summary>
	/// The touch is assigned in Start, so Enable and Disable need Start to have run first.
	/// </summary>
	public void Enable()
	{
		touch.active = true;
	}

	public void Disable()
	{
		touch.active = false;
	}

	public virtual void Input_Pressed()
	{
	}

	public virtual void Input_Released()
	{
		if (__released != null) __released(gameObject);
	}

	public virtual void Input_Canceled()
	{
	}
}
