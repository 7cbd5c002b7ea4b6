/*
 * Makes one on-screen text field whose collider, registered with the input manager, reports taps
 * to the owning keyboard form, which decides when the field opens. While the field is open, OnGUI
 * edits the text key by key, and Return or a tap outside the field closes it. Every state change
 * goes through SetState so the form can show its blocker and cover. Every write to text passes
 * through the setter's swap-out rules and length cap.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio;
using CymeLio.Localization;

///
/// Binds a field
///

public class InputColliderTouchKeyboardBinder : MonoBehaviour {
	public enum State {
		Closed,
		Opening,
		Open
	}

	private const int OPENING_COUNT = 3;

	[Header("Keyboard Options")]
	public TouchScreenKeyboardType keyboardType;
	public bool keyboardPassword;
	[Tooltip("Check to use localization")]
	public bool useLocalization;
	[Tooltip("If using localization, put key in this field")]
	public string defaultText = "";
	public bool autoCorrect;
	public int maxChars = 64;
	public List<Swapouts> swapouts;
	public float focusScreenRatio = 0.75f;
	public float focusScreenRatioManual = 0.75f;

	private InputColliderTouchKeyboardForm form;
	[HideInInspector]
	public InputColliderTouchKeyboardBinder.State state;
	public InputColliderTouch touch;


	protected Vector3 focusOrigin;
	protected Vector3 focusOffset;
	protected Vector3 focusPosition;
	private float stateOpeningHeight;
	private int stateOpeningCount;

	private string _text;
	public string text {
		get { return _text; }
		set {
			_text = value;
			if (_text != null) {
				for (int i = 0; i < swapouts.Count; i++) {
					// Rules run in list order, so a later rule sees earlier replacements. The cut
					// to maxChars comes after them: 70 characters with maxChars 64 keep the first
					// 64. A null value is stored as is.
					_text = _text.Replace(swapouts[i].find, swapouts[i].replace);
				}
				_text = _text.Substring(0, Mathf.Min(maxChars, _text.Length));
			}
		}
	}
	protected string textPrevious;

	private Global.WaitItem waitHandle;

	public event System.Action<GameObject, bool> __focus;
	public event System.Action<GameObject, string> __changed;

	//--------------------------
	// SET UP
	//--------------------------

	protected virtual void Awake () {
		ResetFocus();
	}
	
	protected virtual void OnDestroy () {
		Global.instance.Wait_Remove(waitHandle);
		Input_Clear();
	}
	
	//--------------------------
	// UPDATE
	//--------------------------
	
	protected virtual void OnGUI () {
		//mobile keyboard
		if (state == State.Open) {

			Event e = Event.current;

			if (e != null && e.type == EventType.KeyDown) {
				if (e.keyCode == KeyCode.Backspace || e.keyCode == KeyCode.Delete) {

					// Both Backspace and Delete remove the last character; there is no cursor.
					if (text.Length > 0) {
						text = text.Substring(0, text.Length - 1);
						Changed();
					}
				}
				else if (e.keyCode == KeyCode.KeypadEnter || e.keyCode == KeyCode.Return) {
					Focus(false);
				}
				else if (e.character > 0) {
					text += e.character.ToString();
					Changed();
				}
			}
		}
	}
	
	protected virtual void Update () {
		//clicking off
		if (state == State.Open) {
			if (InputHelper.Tap_Pressed()) {
				// A tap while the field is open closes it unless the tap landed on this field's
				// own collider.
				if (!InputManager.colliderWasHit || (InputManager.colliderWasHit && !touch.down)) {
					Focus(false);
				}
			}
		}
	}
	
	//--------------------------
	// METHODS
	//--------------------------

	/// <summary>
	/// Links the field to its form and sets up its input
	/// </summary>
	/// <param name="pForm">P form.</param>
	public void Init(InputColliderTouchKeyboardForm pForm) {
		form = pForm;

		if (useLocalization) { defaultText = Localizer.instance.Get(defaultText); }
		// defaultText is localized first so the placeholder shown is the translated string.
		if (string.IsNullOrEmpty(text)) { Set(defaultText); }

		// Needs form.localCamera, which the form resolves in Start before calling Init.
		Input_Set();
	}

	protected virtual void SetState(InputColliderTouchKeyboardBinder.State pState) {
		state = pState;
		form.Event_Keyboard_State(this, pState);
	}

	public virtual void Enable() {
		touch.active = true;
	}
	
	public virtual void Disable() {
		touch.active = false;
	}

	public virtual void Set(string pValue, bool pSoft = false) {
		text = pValue;
		if (!pSoft) { Changed(); }
	}

	public virtual void Focus(bool pFocus) {
		// Requests made while Opening are ignored. Opening clears the placeholder so typing starts
		// empty. Closing trims the text and restores the placeholder if nothing remains. Both
		// paths raise Changed.
		if (state != State.Opening) {

			//clear text if == default
			if (pFocus) { text = text == defaultText ? "" : text; Changed(); }
			//reset default if ""
			else { text = text.Trim(); text = text.Length == 0 ? this.defaultText : text; Changed(); }

			SetState(pFocus ? State.Open : State.Closed);
			if (__focus != null) { __focus(gameObject, pFocus); }
		}
	}

	//state when forcing the field to be focussed
	public virtual void QuickFocus() {
		if (state == State.Closed) {
			text = text == defaultText ? "" : text; Changed();
			SetState(State.Open);
			textPrevious = text;

			if (form.focusContainer != null) {
				focusOrigin = transform.position;
			}
			// Screen y counts up from the bottom, so a ratio of 0.75 on a 1000 px screen gives
			// 250. Only the y of the resulting offset is set, so the container moves vertically.
			focusPosition.y = Screen.height - (Screen.height * focusScreenRatioManual);
			focusPosition = form.localCamera.ScreenToWorldPoint(focusPosition);
			focusOffset.y = focusPosition.y - focusOrigin.y;

			if (form.focusContainer != null) { form.focusContainer.position = form.focusContainerOrigin + focusOffset; }

			SetState(State.Open);
			if (__focus != null) { __focus(gameObject, true); }
		}
	}

	public virtual void Changed() {
		if (__changed != null) { __changed(gameObject, text); }
	}

	public void ResetFocus () {
		//store the original gui position
		focusOrigin = transform.position;
	}

	//------------------------------
	//	INPUTS
	//------------------------------

	public virtual void Input_Set() {

		Collider2D c2D = GetComponent<Collider2D>(); Collider c = GetComponent<Collider>();
		if (c2D == null && c == null) { c = GetComponentInChildren<Collider>(); c2D = GetComponentInChildren<Collider2D>(); }
		
		// Exactly one collider is passed: the 2D one if found, otherwise the 3D one.
		touch = InputManager.Collider_Add(c2D != null ? null : c, c2D != null ? c2D : null, form.localCamera, Input_Pressed, Input_Released, Input_Canceled);
	}

	public void Input_Clear () {
		InputManager.Collider_Remove(touch);
	}
	
	protected virtual void Input_Pressed () {
		form.Event_Keyboard_Pressed(this);
	}
	
	protected virtual void Input_Released (){

	}

	protected virtual void Input_Canceled (){

	}

	[System.Serializable]
	public struct Swapouts {
		public string find;
		public string replace;
	}
}
