/*
 * A touch button that shrinks to 90 percent of its first local scale while pressed. It goes back
 * to that scale on release or cancel, and it passes each input on to the base button.
 */
using UnityEngine;

public class GameUIButtonScale : InputColliderTouchButton
{
	private const float SCALE_PRESSED = 0.9f;

	protected Transform _transform;
	private Vector3 scale;

	protected override void Start()
	{
		// MapButton calls Start by hand before the engine does
		if (_transform == null)
		{
			_transform = transform;
			// The scale is captured only once, so a press always goes back to the same size.
			scale = _transform.localScale;
		}

		base.Start();
	}

	public override void Input_Pressed()
	{
		_transform.localScale = scale * SCALE_PRESSED;
		base.Input_Pressed();
	}

	public override void Input_Released()
	{
		_transform.localScale = scale;
		base.Input_Released();
	}

	public override void Input_Canceled()
	{
		_transform.localScale = scale;
		base.Input_Canceled();
	}
}
