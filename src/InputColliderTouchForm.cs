/*
 * Drives gamepad and keyboard navigation over a set of binders, each tied to a 2D collider. Every
 * LateUpdate the active form reads the raw axes and lets the selected binder use them first
 * through Move. Only if the binder declines does the form raycast from it in the stick direction
 * to pick the nearest other binder. After that, the select and cancel buttons are forwarded. All
 * forms share a static list in which only the last registered form stays active, so a newly opened
 * menu takes input from the one beneath and hands it back when destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

///
/// Handles input for a form that contains selectable items. Really good for controller support.
///

public class InputColliderTouchForm : MonoBehaviour {

	public static List<InputColliderTouchForm> forms = new List<InputColliderTouchForm>();
	public static InputMethod inputMethod = InputMethod.KeyboardMouse;
	public enum InputMethod {
		KeyboardMouse,
		GamePad
	}

	private const string AXIS_X = "Horizontal";
	private const string AXIS_Y = "Vertical";
	private const float ZONE_ACTIVE = 0.2f;
	private const float ZONE_RESET = 0.15f;
	private const string BUTTON_SELECT = "Select";
	private const string BUTTON_CANCEL = "Cancel";

	[Header("Settings")]
	public float zoneActive = ZONE_ACTIVE;
	public float zoneReset = 0.2f;
	public float selectMaxDistance = 1000f;
	public Range selectDepth = new Range(-100, 100);
	public LayerMask selectLayer;
	[Tooltip("remove selection if mouse was used")]
	public bool resetOnMouse = true;

	[Header("Binders")]
	public List<InputColliderTouchFormBinder> binders;
	public InputColliderTouchFormBinder binderCancel;

	[HideInInspector]
	public bool active = true;

	/// <summary>
	/// Maps each binder's collider to its binder so raycast hits can be turned back into binders.
	/// It is filled in Init and kept in step by Binders_Add and Binders_Remove.
	/// </summary>
	private Dictionary<Collider2D, InputColliderTouchFormBinder> bindersColliders = new Dictionary<Collider2D, InputColliderTouchFormBinder>();
	private int selectedIndex = -1;
	/// <summary>
	/// Latch that allows only one selection step per stick push. It is cleared only once both axes
	/// drop back inside zoneReset.
	/// </summary>
	private bool selectedChanged;
	/// <summary>
	/// Raycast buffer sized to the binder count; RaycastNonAlloc drops any hits beyond its length.
	/// </summary>
	private RaycastHit2D[] joystickHit = new RaycastHit2D[0];
	private Vector2 joystick;
	private Vector2 joystickUnit;

	public event Action __cancelPressed;
	public event Action __cancelReleased;

	protected virtual void Awake () {
		Init();
	}

	protected virtual void LateUpdate () {
		if (active) {
			Input_Update_Select();
			Input_Update_Buttons();
		}
	}

	protected virtual void OnDestroy () {
		Remove(this);
	}

	protected virtual void Init () {
		Register(this);

		for (int i = 0; i < binders.Count; i++) {
			binders[i].Init(this);
			// Dictionary.Add throws if two binders share a collider.
			bindersColliders.Add(binders[i].formCollider, binders[i]);
		}

		joystickHit = new RaycastHit2D[binders.Count];
	}

	protected virtual void Select (int pIndex) {
		if (selectedIndex >= 0) {
			binders[selectedIndex].Select(false);
		}

		selectedIndex = pIndex;

		if (selectedIndex >= 0) {
			binders[selectedIndex].Select(true);
		}
	}

	/// <summary>
	/// set focussed on form (input) and unfocuses the current
	/// </summary>
	public virtual void Focus (bool pFocussed) {
		active = pFocussed;
	}

	/// <summary>
	/// this is more like back button
	/// </summary>
	/// <param name="pPressed">if set to <c>true</c> [p pressed].</param>
	void Cancel (bool pPressed = true) {
		if (pPressed) {
			UnityHelper.Callback_Execute(ref __cancelPressed);
			if (binderCancel != null) {
				binderCancel.Pressed();
			}
		}
		else {
			UnityHelper.Callback_Execute(ref __cancelReleased);
			if (binderCancel != null) {
				binderCancel.Released();
			}
		}
	}

	/// <summary>
	/// Something outside of form changed selection
	/// </summary>
	public void Changed () {
		selectedChanged = true;
	}

	/// <summary>
	/// Add a new binder. Good for swapping input methods.
	/// </summary>
	/// <param name="pBinder">P binder.</param>
	public void Binders_Add (InputColliderTouchFormBinder pBinder) {
		binders.Add(pBinder);
		pBinder.Init(this);
		bindersColliders.Add(pBinder.formCollider, pBinder);
		joystickHit = new RaycastHit2D[binders.Count];
	}

	/// <summary>
	/// remove binder
	/// </summary>
	/// <param name="pBinder">P binder.</param>
	public void Binders_Remove (InputColliderTouchFormBinder pBinder) {
		InputColliderTouchFormBinder oSelected = selectedIndex >= 0 ? binders[selectedIndex] : null;
		binders.Remove(pBinder);
		selectedIndex = binders.IndexOf(oSelected);
		bindersColliders.Remove(pBinder.formCollider);
		joystickHit = new RaycastHit2D[binders.Count];
	}

	protected virtual void Input_Update_Select () {

		int c;
		float distance = float.MaxValue;
		InputColliderTouchFormBinder select = null;

		joystick.x = Input.GetAxisRaw(AXIS_X);
		joystick.y = Input.GetAxisRaw(AXIS_Y);

		//move selected binder
		if (selectedIndex < 0 || binders[selectedIndex].Move(joystick.x, joystick.y)) {

			//if selected has not changed
			if (!selectedChanged) {

				// This point is reached only when nothing is selected or the selected binder's
				// Move returned true. Move runs every frame regardless of the latch, so a slider
				// keeps changing while the stick is held. With zoneActive 0.2, a stick at (0.1,
				// 0.5) counts because y passes the threshold.
				if (Mathf.Abs(joystick.x) > zoneActive || Mathf.Abs(joystick.y) > zoneActive) {

					//if nothing selected, set to default 0
					if (selectedIndex <= -1) {
						// The first push with nothing selected lands on binder 0 instead of
						// moving.
						Select(0);
						selectedChanged = true;
					}

					//find new selected
					else {
						joystickUnit = joystick;
						joystickUnit.Normalize();
						// Casts from the selected binder's position along the normalized stick,
						// only against selectLayer; for example, (0.5, 0) becomes (1, 0).
						int hits = Physics2D.RaycastNonAlloc(binders[selectedIndex]._transform.position, joystickUnit, joystickHit, selectMaxDistance, selectLayer.value);

						for (c = 0; c < hits; c++) {

							//not itself and exists in list
							if (joystickHit[c].collider != binders[selectedIndex].formCollider && bindersColliders.ContainsKey(joystickHit[c].collider)) {

								//closer than previous?
								if (joystickHit[c].distance <= distance) {
									// Keeps the nearest registered collider other than the current
									// one; because of <=, an equal distance later in the buffer
									// wins.
									select = bindersColliders[joystickHit[c].collider];
									distance = joystickHit[c].distance;
								}
							}
						}

						if (select != null) {
							Select(binders.IndexOf(select));
							selectedChanged = true;
						}
					}
				}
			}
		}

		//if selected changed due to controller, and the axes return to zero, then allow selected to change again
		if (selectedChanged && Mathf.Abs(joystick.x) <= zoneReset && Mathf.Abs(joystick.y) <= zoneReset) {
			// Bringing the stick back within zoneReset on both axes re-arms navigation for the
			// next push.
			selectedChanged = false;
		}
	}

	protected virtual void Input_Update_Buttons () {
		//select
		if (selectedIndex >= 0) {
			// Buttons, cancel included, are only read while something is selected.
			if (Input.GetButtonDown(BUTTON_SELECT)) {
				binders[selectedIndex].Pressed();
			}
			if (Input.GetButtonUp(BUTTON_SELECT)) {
				binders[selectedIndex].Released();
			}
			if (Input.GetButtonDown(BUTTON_CANCEL)) {
				Cancel(true);
			}
			if (Input.GetButtonUp(BUTTON_CANCEL)) {
				Cancel(false);
			}
		}
	}

	static void Focus () {
		for (int i = 0; i < forms.Count; i++) {
			forms[i].Focus(i == forms.Count - 1);
		}
	}

	public static void Register(InputColliderTouchForm pForm) {

		//only add to list if not already there
		if (!forms.Contains(pForm)) {
			forms.Add(pForm);
		}

		//move to front of list
		if (forms.IndexOf(pForm) < forms.Count - 1) {
			forms.Remove(pForm);
			forms.Add(pForm);
		}

		Focus();
	}

	public static void Remove(InputColliderTouchForm pForm) {
		forms.Remove(pForm);
		Focus();
	}
}
