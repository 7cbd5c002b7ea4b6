/*
 * Drags a target's local position in x and y by the pointer, within rangeX and rangeY. It can also
 * tween the target to a point. A press records the pointer and the target's position. While the
 * touch is down, Update moves the target by the pointer's travel since then. Otherwise Update
 * advances any running tween and calls its done callback when it ends. Only a press handler is
 * registered, so the drag follows touch.down alone.
 */
using System;
using UnityEngine;

public class InputColliderTouchDragger : MonoBehaviour
{
	public GameObject target;
	public Range rangeX;
	public Range rangeY;

	private Camera _camera;
	private InputColliderTouch touch;
	private Vector3 _position;
	private Vector3 dragFrom;
	private Vector3 targetFrom;
	private bool animating;
	private float animateTime;
	private float animateTimer;
	private TweenHelper.EaseType animateEase;
	private Vector3 animateFrom;
	private Vector3 animateTo;
	private Action<InputColliderTouchDragger> __animated;

	protected void Start()
	{
		_camera = UnityHelper.FindCameraUpTree(gameObject);
		_camera = _camera == null ? Camera.main : _camera;

		touch = InputManager.Collider_Add(
			GetComponent<Collider2D>() == null ? GetComponent<Collider>() : null,
			GetComponent<Collider2D>(),
			_camera, Input_Pressed, null, null
		);
	}

	protected void OnDestroy()
	{
		InputManager.Collider_Remove(touch);
	}

	protected void Update()
	{
		if (touch.down)
		{
			// a drag stops an interruptible animation
			animating = false;
			Pointer(ref _position);
			// The target moves by the pointer's travel since the press. Example: pressed at (2,1)
			// with the target at (0,0), the pointer now at (3,1) gives (1,0), which is then
			// clamped to the ranges.
			_position = targetFrom + _position - dragFrom;
			_position.x = rangeX.Clamp(_position.x);
			_position.y = rangeY.Clamp(_position.y);
			// z stays at its value from the press, so the drag only moves the target in its plane.
			_position.z = targetFrom.z;
			target.transform.localPosition = _position;
		}
		else if (animating)
		{
			animateTimer += Time.deltaTime;
			// When animateTime is 0 the first frame gives ratio 1, which avoids a division by zero
			// and ends the tween at once.
			float oRatio = animateTimer >= animateTime ? 1 : animateTimer / animateTime;
			target.transform.localPosition = animateFrom + (animateTo - animateFrom) * TweenHelper.Ease(0, 1, oRatio, animateEase);

			if (oRatio >= 1)
			{
				animating = false;
				// Turns presses back on after a tween that could not be interrupted.
				touch.active = true;
				// Called with no null check, so Animate needs a pDone.
				__animated(this);
			}
		}
	}

	// moves the target so that pLocalPosition, a point in the target, sits at pOffset
	public void Focus(Vector3 pLocalPosition, Vector3 pOffset)
	{
		target.transform.localPosition = pOffset - pLocalPosition;
	}

	// tweens the target in x and y so that pLocalPosition sits at the origin; a drag stops it
	// only when pInterruptible, otherwise the dragger ignores presses until pDone is called
	public void Animate(Vector3 pLocalPosition, float pTime, TweenHelper.EaseType pEase, bool pInterruptible, Action<InputColliderTouchDragger> pDone)
	{
		animateFrom = target.transform.localPosition;
		// Negating the point puts it at the parent's origin, while z keeps its current value.
		animateTo = new Vector3(-pLocalPosition.x, -pLocalPosition.y, animateFrom.z);
		animateTime = pTime;
		animateTimer = 0;
		animateEase = pEase;
		__animated = pDone;
		animating = true;

		touch.active = pInterruptible;
		// Clearing down matters here, since a drag still held would otherwise keep Update in the
		// drag branch and stop the tween.
		if (!pInterruptible) touch.Reset();
	}

	private void Pointer(ref Vector3 pPosition)
	{
		InputHelper.Tap_Position(ref pPosition, touch.id);
		// The pointer goes from screen to world through the camera, then into the target parent's
		// space, which is the space localPosition uses.
		pPosition = target.transform.parent.InverseTransformPoint(_camera.ScreenToWorldPoint(pPosition));
	}

	private void Input_Pressed()
	{
		Pointer(ref dragFrom);
		targetFrom = target.transform.localPosition;
	}
}
