/*
 * Turns stick input along one axis into stepping through an inner list of items. It marks the
 * chosen item selected and tweens this object's dragger to that item's local position. Stick
 * directions off the axis are passed back to the form.
 */
using UnityEngine;
using System.Collections.Generic;

///
/// Binds a form to a set of selectable items by dragging a marker.
/// The axis dictates which way and what axis to most accept of the forms selection.
///

public class InputColliderTouchFormBinderDragger : InputColliderTouchFormBinder {

	[Header("Settings")]
	public float axisThreshold = 0.9f;
	public Vector2 axis = new Vector2(1, 0);

	[Header("Binders")]
	public List<InputColliderTouchFormBinder> binders = new List<InputColliderTouchFormBinder>();

	InputColliderTouchDragger dragger;
	Vector2 direction;
	protected int index;
	bool held;

	protected virtual void Awake () {
		dragger = GetComponent<InputColliderTouchDragger>();
		axis.Normalize();
	}

	public override void Init (InputColliderTouchForm pForm) {
		base.Init(pForm);
		for (int i = 0; i < binders.Count; i++) { binders[i].Init(null); }
	}

	public override void Select (bool pSelected) {
		base.Select(pSelected);
		// Reapplies the current inner item whenever this binder is selected or deselected in the
		// form.
		Binders_Select(this.index);
	}

	public override bool Move (float pX, float pY) {

		bool moved = false;
		direction.x = pX;
		direction.y = pY;
		float mag = direction.magnitude;
		direction.Normalize();
		
		// Example with axis (1, 0) and threshold 0.9: a stick at (0.8, 0.1) normalizes to about
		// (0.99, 0.12), giving a dot of 0.99 and one clamped step forward. A stick at (0.5, 0.5)
		// gives 0.71 and falls through to form navigation. A zero stick never steps.
		float dot = Vector2.Dot(direction, axis);

		//slider move
		if (Mathf.Abs(dot) > axisThreshold) {
			moved = true;
			if (!held) {
				int next = index + (int)Mathf.Sign(dot);
				next = Mathf.Clamp(next, 0, binders.Count - 1);
				Binders_Select(next);
			}
		}

		held = moved;
		return !moved;
	}

	void Binders_Select (int pIndex) {
		if (index >= 0) {
			binders[index].Select(false);
		}

		index = pIndex;
		binders[index].Select(true);
		dragger.Animate(binders[index]._transform.localPosition, 0.5f, TweenHelper.EaseType.ExponentialOut, true, delegate { });
	}

	/// <summary>
	/// Add a new binder.
	/// </summary>
	/// <param name="pBinder">P binder.</param>
	public void Binders_Add(InputColliderTouchFormBinder pBinder) {
		if (!binders.Contains(pBinder)) { binders.Add(pBinder); }
		// Inner items get no form; Init only caches their transform and collider.
		pBinder.Init(null);
	}

	/// <summary>
	/// remove binder
	/// </summary>
	/// <param name="pBinder">P binder.</param>
	public void Binders_Remove (InputColliderTouchFormBinder pBinder) {
		int oIndex = binders.IndexOf(pBinder);
		if (oIndex >= 0 && oIndex <= index && index > 0) { index--; }
		if (binders.Contains(pBinder)) { binders.Remove(pBinder); }
	}
}
