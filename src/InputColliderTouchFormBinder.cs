/*
 * Base link between a form item and form input. Init stores the form, caches the transform and
 * falls back to this object's own 2D collider. The hooks do nothing, and Move returning true tells
 * the form it may navigate with the stick.
 */
using UnityEngine;

///
/// Binders handle the links between objects in a form and the input events
///
[RequireComponent(typeof(Collider2D))]
public class InputColliderTouchFormBinder : MonoBehaviour {
	
	public Collider2D formCollider;
	[HideInInspector]
	public InputColliderTouchForm form;
	[HideInInspector]
	public Transform _transform;

	public virtual void Init (InputColliderTouchForm pForm) {
		form = pForm;
		_transform = transform;
		if (formCollider == null) { formCollider = GetComponent<Collider2D>(); }
	}

	public virtual void Select (bool pSelected) {

	}

	public virtual void Pressed () {

	}

	public virtual void Released () {

	}

	public virtual bool Move (float pX, float pY) {
		return true;
	}
}
