/*
 * Lets the stick drive the slider on the same object when it is pushed along the slider's offset
 * direction. In that case Move returns false so the form does not also navigate.
 */
using UnityEngine;

///
/// Input Binder for a slider
///

public class InputColliderTouchFormBinderSlider : InputColliderTouchFormBinder {
	
	[Header("Settings")]
	public float speed = 0.2f;
	public float axisThreshold = 0.85f;

	InputColliderTouchSlider slider;

	
	Vector2 direction;
	Vector2 sliderUnit;

	protected virtual void Awake () {
		slider = GetComponent<InputColliderTouchSlider>();
		sliderUnit = slider.offset;
		sliderUnit.Normalize();
	}

	public override void Select (bool pSelected) {
		base.Select(pSelected);
	}

	public override bool Move (float pX, float pY) {

		bool moved = false;
		direction.x = pX;
		direction.y = pY;
		float mag = direction.magnitude;
		direction.Normalize();
		
		float dot = Vector2.Dot(direction, sliderUnit);

		//slider move
		if (Mathf.Abs(dot) > axisThreshold) {
			moved = true;
			// The change is dot × stick length × speed per second. Fully along the offset with
			// speed 0.2, the ratio rises by 0.2 each second, about 0.0033 per frame at 60 fps.
			slider.Set(Mathf.Clamp01(slider.ratio + (dot * mag * speed) * Time.deltaTime));
		}

		return !moved;
	}
}
