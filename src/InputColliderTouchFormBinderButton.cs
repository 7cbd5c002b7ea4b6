/*
 * Forwards the form's select-button press and release to the touch button on the same object,
 * which is fetched in Awake. Selection changes add nothing to the base behaviour.
 */
using UnityEngine;

///
/// Binds form to a button
///

public class InputColliderTouchFormBinderButton : InputColliderTouchFormBinder {

	InputColliderTouchButton button;

	protected virtual void Awake () {
		button = GetComponent<InputColliderTouchButton>();
	}

	public override void Select (bool pSelected) {
		base.Select(pSelected);
	}
	
	public override void Pressed () {
		base.Pressed();
		button.Input_Pressed();
	}

	public override void Released () {
		base.Released();
		button.Input_Released();
	}
}
