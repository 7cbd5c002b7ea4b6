/*
 * Coordinates a group of text fields. Start hides the blocker and cover, finds a camera up the
 * hierarchy or falls back to Camera.main, then initializes each field so it registers its
 * collider with that camera. The form keeps at most one current field: tapping a field opens it
 * and closes the previous one. Field states are mirrored onto the blocker and cover.
 */
using UnityEngine;
using System.Collections.Generic;

///
/// Handles input fields and screen transitions for mobile keyboard
///


public class InputColliderTouchKeyboardForm : MonoBehaviour {

	public Camera localCamera;
	public bool dontFindCamera;

	[Header("Fields")]
	public List<InputColliderTouchKeyboardBinder> fields;

	[Header("Covers and state")]
	public GameObject blocker;
	public GameObject cover;

	[Header("Focus")]
	public Transform focusContainer;
	public Vector3 focusContainerOrigin;

	[HideInInspector]
	public TouchScreenKeyboard keyboard;

	private InputColliderTouchKeyboardBinder fieldCurrent;

	void Awake () {
		ResetFocus();
	}

	//--------------------------
	// METHODS
	//--------------------------

	 void Start () {
		// Takes the container's current depth so that placing it at origin plus offset keeps that
		// depth.
		if (focusContainer != null) { focusContainerOrigin.z = focusContainer.position.z; }

		//blocker
		if (blocker != null) {
			blocker.SetActive(false);
		}
		if (cover != null) {
			cover.SetActive(false);
		}

		//find camera
		if (localCamera == null && !dontFindCamera) {
			localCamera = UnityHelper.FindCameraUpTree(gameObject);
			localCamera = localCamera == null ? Camera.main : localCamera;
		}

		//init fields
		for (int i = 0; i < fields.Count; i++) {
			fields[i].Init(this);
		}
	}

	/// <summary>
	/// For when you need to recalculate container offset, all buttons, fields, etc inside of it must also be refreshed
	/// </summary>
	public void ResetFocus () {
		bool focusContainerExists = focusContainer != null;
		for (int i = 0; i < fields.Count; i++) {
			fields[i].ResetFocus();
		}
	}
	
	//--------------------------
	// EVENTS
	//--------------------------

	/// <summary>
	/// When a field changes states, turn on or off blocker
	/// </summary>
	/// <param name="pState">If set to <c>true</c> p state.</param>
	public void Event_Keyboard_State (InputColliderTouchKeyboardBinder pField, InputColliderTouchKeyboardBinder.State pState) {
		// The blocker stays up while a field is opening or open; the cover shows only while
		// opening.
		if (blocker != null) { blocker.SetActive(pState != InputColliderTouchKeyboardBinder.State.Closed); }
		if (cover != null) { cover.SetActive(pState == InputColliderTouchKeyboardBinder.State.Opening); }
		// Forgets the current field once it reports Closed.
		if (fieldCurrent != null && fieldCurrent == pField && pState == InputColliderTouchKeyboardBinder.State.Closed) { fieldCurrent = null; }
	}
	
	/// <summary>
	/// If a text field was tapped
	/// </summary>
	/// <param name="pField">P field.</param>
	public void Event_Keyboard_Pressed (InputColliderTouchKeyboardBinder pField) {
		if (pField.state == InputColliderTouchKeyboardBinder.State.Closed) {
			if (fieldCurrent != pField) {
				// A new field opens only when no field is current or the current one is fully
				// Open, so taps during Opening are dropped.
				if (fieldCurrent == null || (fieldCurrent != null && fieldCurrent.state == InputColliderTouchKeyboardBinder.State.Open)) {
					if (fieldCurrent != null) {
						fieldCurrent.Focus(false);
					}
					fieldCurrent = pField;
					fieldCurrent.Focus(true);
				}
			}
		}
	}
}
