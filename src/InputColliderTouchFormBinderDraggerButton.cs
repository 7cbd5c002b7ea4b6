/*
 * Button binder that sits inside a dragger. Start finds the nearest dragger up the hierarchy, and
 * any selection change, on or off, tweens that dragger to this item's local position over half a
 * second.
 */
using UnityEngine;

///
/// Same as button binder, but for draggers to handle animation, focusses, etc
///

public class InputColliderTouchFormBinderDraggerButton : InputColliderTouchFormBinderButton {

	protected InputColliderTouchDragger dragger;

	void Start () {
		dragger = UnityHelper.FindComponentUpTree(gameObject, typeof(InputColliderTouchDragger)) as InputColliderTouchDragger;
	}

	public override void Select (bool pSelected) {
		base.Select(pSelected);
		dragger.Animate(_transform.localPosition, 0.5f, TweenHelper.EaseType.ExponentialOut, true, delegate { });
	}
}
