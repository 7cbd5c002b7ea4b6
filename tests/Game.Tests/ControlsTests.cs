/*
 * Checks the CymeLio input controls inside a scene: cameras and colliders are built in code,
 * mouse, touch and key input are fed through StandIn, and each frame CymeLio.Global pumps
 * InputManager, which then routes the input. Add and the other helpers build each control while
 * its object is inactive, so it wakes already configured, and Px turns world positions in front of
 * a camera into screen pixels. The tests cover key layers, routing taps between cameras, a pad
 * cursor, gestures, forms driven by the stick, sliders, draggers, dials, swipes, text fields,
 * evented buttons and a few scene helpers.
 */
using System;
using System.Collections.Generic;
using CymeLio.Input;
using TMPro;
using UnityEngine;
using Xunit;
using KeyState = InputColliderTouchKeyboardBinder.State;

// The input controls as a scene holds them: colliders under a camera, taps and keys through the stand-in's input, the
// input pumped each frame by CymeLio.Global.
public class ControlsTests : StandInTest
{
	/// <summary>
	/// Shorthand for the 2D box collider that most controls are given before their own component.
	/// </summary>
	static readonly Type B2 = typeof(BoxCollider2D);

	/// <summary>
	/// xUnit builds a new instance for each test, so Global is initialised before every test.
	/// </summary>
	public ControlsTests() => CymeLio.Global.Init();

	// An orthographic camera at z -10: 72 pixels a world unit, the screen's centre on its x/y.
	static Camera Cam(float pDepth = 0, float pX = 0)
	{
		var o = new GameObject("Camera");
		o.transform.position = new Vector3(pX, 0, -10);
		var r = o.AddComponent<Camera>();
		r.orthographic = true;
		r.depth = pDepth;
		return r;
	}

	/// <summary>
	/// Maps world x/y to screen pixels for a 1280x720 screen centred at (640, 360): Px(3, 0) is
	/// (856, 360) and Px(1, 3) is (712, 576).
	/// </summary>
	static Vector3 Px(float x, float y) => new Vector3(640 + 72 * x, 360 + 72 * y, 0);

	// An object at x/y under pParent (on z 0 in front of a camera) with the pBefore components, then T; pSet runs before
	// it wakes.
	static T Add<T>(Component pParent, float x, float y, Action<T> pSet = null, params Type[] pBefore) where T : Component
	{
		var o = new GameObject(typeof(T).Name);
		// Components added to an inactive object do not wake until SetActive(true), which is what
		// lets pBefore and pSet run first.
		o.SetActive(false);
		if (pParent) o.transform.parent = pParent.transform;
		// A camera sits at z -10, so a local z of 10 places the object at world z 0 in front of
		// it.
		o.transform.localPosition = new Vector3(x, y, pParent is Camera ? 10 : 0);
		foreach (var t in pBefore) o.AddComponent(t);
		var r = o.AddComponent<T>();
		pSet?.Invoke(r);
		o.SetActive(true);
		return r;
	}

	static void Click(Vector3 p)
	{
		// Press on one frame and release on the next, so the control sees both a press and a lift.
		StandIn.Mouse(p, true);
		StandIn.Frame();
		StandIn.Mouse(p, false);
		StandIn.Frame();
	}

	static void Hold(KeyCode pKey, float pSeconds)
	{
		// The key is held through the whole run, and the frame after release lets the key-up be
		// seen.
		StandIn.Key(pKey, true);
		StandIn.Run(pSeconds);
		StandIn.Key(pKey, false);
		StandIn.Frame();
	}

	/// <summary>
	/// Positions are compared with a 0.001 tolerance.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 1e-3f, a + " != " + b);

	// J1
	[Fact]
	public void Global_pumps_the_input_once_a_frame()
	{
		int n = 0;
		InputManager.__process += () => n++;
		StandIn.Run(0.5f);
		// 30 pumps in half a second means StandIn.Run steps 60 frames a second.
		Assert.Equal(30, n);
	}

	// J2
	[Fact]
	public void Keys_fire_only_while_their_layer_is_in_the_mask()
	{
		string log = "";
		// Escape gets both down and up listeners, and Space is registered by its name. Only keys
		// whose layer is in the mask fire, giving d and u, then s alone.
		InputManager.Keys_AddListeners(KeyCode.Escape, InputKey.InputLayer.Layer2, () => log += "d", () => log += "u");
		InputManager.Keys_AddListeners("space", InputKey.InputLayer.Layer1, () => log += "s");
		InputManager.keyLayerMask = InputKey.InputLayer.Layer2;
		Tap(KeyCode.Escape);
		Tap(KeyCode.Space);
		InputManager.keyLayerMask = InputKey.InputLayer.Layer1;
		Tap(KeyCode.Escape);
		Tap(KeyCode.Space);
		Assert.Equal("dus", log);
	}

	// J3, GameUIButtonScale
	[Fact]
	public void A_tap_goes_to_the_highest_camera_with_an_enabled_hit_and_a_lift_elsewhere_cancels()
	{
		// The UI camera has depth 1 and sits at x 100, with the button at its centre. The
		// perspective world camera sits at the origin with a 10-unit box. Px(0, 0) hits both, and
		// the deeper UI camera wins.
		var ui = Add<GameUIButtonScale>(Cam(1, 100), 0, 0, null, B2);
		var eye = Cam();
		eye.orthographic = false;
		var world = Add<InputColliderTouchButton>(eye, 0, 0, o => o.GetComponent<BoxCollider>().size = Vector3.one * 10, typeof(BoxCollider));
		string log = "";
		ui.__released += o => log += "ui ";
		world.__released += o => log += "world ";
		StandIn.Frame();

		StandIn.Mouse(Px(0, 0), true);
		StandIn.Frame();
		Assert.True(InputManager.colliderWasHit);
		// While held, the scale button shrinks to 0.9. It is back at 1 once released.
		Assert.Equal(0.9f, ui.transform.localScale.x, 3);
		StandIn.Mouse(Px(0, 0), false);
		StandIn.Frame();
		// Px(3, 0) misses the small UI box but lands in the world box, so the world button gets
		// this click.
		Click(Px(3, 0));
		// Pressed on the UI button and lifted over the world one: neither releases, and the log
		// gains nothing.
		StandIn.Mouse(Px(0, 0), true);
		StandIn.Frame();
		StandIn.Mouse(Px(3, 0), false);
		StandIn.Frame();
		// With the UI button disabled, the same centre click goes on to the world camera's button.
		ui.Disable();
		Click(Px(0, 0));

		Assert.Equal("ui world world ", log);
		Assert.Equal(1f, ui.transform.localScale.x);
	}

	// J4
	[Fact]
	public void A_pad_cursor_moves_by_the_stick_and_taps_the_button_under_it_until_its_scene_is_left()
	{
		var cam = Cam();
		cam.gameObject.SetActive(false);
		var cursor = new GameObject("Cursor");
		cursor.AddComponent<Animator>();
		var axis = cursor.AddComponent<InputCursorAxis>();
		// At speed 2, holding right for a second moves the cursor onto the button two units right
		// of centre. The pad key then presses it.
		axis.speed = 2;
		cam.gameObject.AddComponent<InputCursorManager>().cursors = new InputCursor[] { axis };
		cam.gameObject.SetActive(true);
		int n = 0;
		Add<InputColliderTouchButton>(cam, 2, 0, null, B2).__released += o => n++;
		Hold(KeyCode.RightArrow, 1);
		Tap(KeyCode.Joystick1Button14);
		StandIn.Frame();
		Assert.Equal(1, n);
		// Loading Menu removes the cursor's scene. The new button is reached by a plain mouse
		// click, bringing the count to 2.
		StandIn.Scene("Menu", () => Add<InputColliderTouchButton>(Cam(), 0, 0, null, B2).__released += o => n++);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
		StandIn.Frame();
		Click(Px(0, 0));
		Assert.Equal(2, n);
	}

	// J5: the start was reported before the spread was measured.
	[Fact]
	public void A_pinch_reports_the_spread_of_two_fingers()
	{
		var pinch = new InputGuesturePinch(new[] { 0, 1 }) { active = true };
		string log = "";
		pinch.__start += o => log += "s" + pinch.length + "/" + pinch.delta;
		pinch.__update += o => log += "u" + pinch.delta;
		pinch.__stop += o => log += "e";
		InputManager.Guestures_Add(pinch);
		try
		{
			// The fingers start 80 pixels apart and end 160 apart. The log records the start's
			// length with a zero delta, one update's delta, and the stop.
			Touches(TouchPhase.Began, 600, 680);
			Touches(TouchPhase.Moved, 560, 720);
			Touches(TouchPhase.Ended, 560, 720);
			Assert.Equal("s40/0u40e", log);
		}
		finally
		{
			InputManager.Guestures_Remove(pinch);
		}
	}

	// The start was reported before the angle was measured, and a turn's first delta counted from the last turn's angle.
	[Fact]
	public void Each_turn_of_two_fingers_starts_from_its_own_angle()
	{
		var turn = new InputGuestureRotate(new[] { 0, 1 }, 0.1f) { active = true };
		string log = "";
		turn.__start += o => log += "s" + Mathf.Round(turn.angleCurrent) + "/" + Mathf.Round(turn.angleDelta) + " ";
		turn.__update += o => log += "u" + Mathf.Round(turn.angleDelta) + " ";
		turn.__stop += o => log += "e ";
		InputManager.Guestures_Add(turn);
		try
		{
			Touches(TouchPhase.Began, 600, 680);
			// Finger 1 rises 80 pixels while it is 80 to the right of finger 0, which turns the
			// line between them by 45 degrees.
			Touches(TouchPhase.Moved, 600, 680, 440);
			Touches(TouchPhase.Ended, 600, 680, 440);
			// A second touch-down starts a new turn, whose delta begins at 0 again.
			Touches(TouchPhase.Began, 600, 680);
			Assert.Equal("s180/0 u45 e s180/0 ", log);
		}
		finally
		{
			InputManager.Guestures_Remove(turn);
		}
	}

	static void Touches(TouchPhase pPhase, float pX0, float pX1, float pY1 = 360)
	{
		// Finger 0 always stays on the screen's middle row, and finger 1 stays there unless pY1 is
		// given.
		Input.StandIn_Touches(new Touch { fingerId = 0, position = new Vector2(pX0, 360), phase = pPhase }, new Touch { fingerId = 1, position = new Vector2(pX1, pY1), phase = pPhase });
		StandIn.Frame();
	}

	// A form of pCount button binders in a row along x, two units apart from x -2.
	static (InputColliderTouchForm form, InputColliderTouchButton[] buttons) Form(Camera pCam, int pCount)
	{
		var b = new InputColliderTouchButton[pCount];
		var l = new List<InputColliderTouchFormBinder>();
		for (int i = 0; i < pCount; i++)
		{
			// The binders sit at x -2, 0 and 2. Each carries a touch button, and the form reads
			// them from the list l.
			l.Add(Add<InputColliderTouchFormBinderButton>(pCam, 2 * i - 2, 0, null, B2, typeof(InputColliderTouchButton)));
			b[i] = l[i].GetComponent<InputColliderTouchButton>();
		}
		// The form sits below the row, and its selectLayer is set to 1.
		return (Add<InputColliderTouchForm>(pCam, 0, -4, o => { o.binders = l; o.selectLayer = 1; }), b);
	}

	// J6
	[Fact]
	public void The_stick_moves_the_selection_to_the_nearest_binder_and_select_presses_it()
	{
		var (form, b) = Form(Cam(), 3);
		GameObject released = null;
		foreach (var o in b) o.__released += g => released = g;
		Tap(KeyCode.RightArrow);
		Tap(KeyCode.RightArrow);
		Tap(KeyCode.Return);
		Assert.Same(b[1].gameObject, released);
	}

	// F12: Binders_Remove kept the old index of the selected binder.
	[Fact]
	public void Removing_a_binder_before_the_selected_one_keeps_the_selection()
	{
		// After three right pushes the selection is on the last binder. Removing the first must
		// leave Return pressing that same binder.
		var (form, b) = Form(Cam(), 3);
		GameObject released = null;
		foreach (var o in b) o.__released += g => released = g;
		for (int i = 0; i < 3; i++) Tap(KeyCode.RightArrow);
		form.Binders_Remove(form.binders[0]);
		Tap(KeyCode.Return);
		Assert.Same(b[2].gameObject, released);
	}

	// F2: the stick pushed the slider's ratio past 0..1.
	[Fact]
	public void The_stick_moves_a_slider_within_its_range()
	{
		var cam = Cam();
		// offset (4, 0) gives a track from x 0 to 4. Holding right for 2 s at speed 1 stops at
		// ratio 1 and x 4, and holding left for 3 s stops at 0.
		var s = Add<InputColliderTouchFormBinderSlider>(cam, 0, 0, o => { o.speed = 1; o.GetComponent<InputColliderTouchSlider>().offset = new Vector2(4, 0); }, B2, typeof(InputColliderTouchSlider));
		Add<InputColliderTouchForm>(cam, 0, -4, o => o.binders = new List<InputColliderTouchFormBinder> { s });
		var slider = s.GetComponent<InputColliderTouchSlider>();
		Hold(KeyCode.RightArrow, 2);
		Assert.Equal(1f, slider.ratio);
		Assert.Equal(4f, slider.transform.localPosition.x);
		Hold(KeyCode.LeftArrow, 3);
		Assert.Equal(0f, slider.ratio);
	}

	// F3, F4: the dragger binder stepped every frame the stick was held, and its listed items were never initialised; removing
	// its selected last item left its index past the end.
	[Fact]
	public void The_stick_steps_a_dragger_one_item_a_push()
	{
		var cam = Cam();
		GameObject content = null;
		var d = Add<InputColliderTouchFormBinderDragger>(cam, 0, 0, o =>
		{
			content = new GameObject("Content");
			content.transform.parent = o.transform;
			var g = o.GetComponent<InputColliderTouchDragger>();
			g.target = content;
			// Four items under the content at x 0, 2, 4 and 6. The dragger scrolls the content so
			// the selected item comes to its centre.
			for (int i = 0; i < 4; i++) o.binders.Add(Add<InputColliderTouchFormBinder>(content.transform, 2 * i, 0, null, B2));
		}, B2, typeof(InputColliderTouchDragger));
		Add<InputColliderTouchForm>(cam, 0, -4, o => o.binders = new List<InputColliderTouchFormBinder> { d });
		// A held push moves only one item, to content x -2, and a further tap moves to -4.
		Hold(KeyCode.RightArrow, 1);
		StandIn.Run(0.6f);
		Assert.Equal(-2f, content.transform.localPosition.x, 3);
		Tap(KeyCode.RightArrow);
		StandIn.Run(0.6f);
		Assert.Equal(-4f, content.transform.localPosition.x, 3);
		Tap(KeyCode.RightArrow);
		// After a third push selects item 3, that item is removed. Left then lands on item 1, so
		// the selection is kept within the list, and the content returns to -2.
		d.Binders_Remove(d.binders[3]);
		Tap(KeyCode.LeftArrow);
		StandIn.Run(0.6f);
		Assert.Equal(-2f, content.transform.localPosition.x, 3);
	}

	// InputColliderTouchDragger
	[Fact]
	public void A_dragger_drags_its_content_within_range_and_an_uninterruptible_animation_ignores_taps()
	{
		GameObject content = null;
		var d = Add<InputColliderTouchDragger>(Cam(), 0, 0, o =>
		{
			content = new GameObject("Content");
			content.transform.parent = o.transform;
			o.target = content;
			o.rangeY = new Range(0, 2);
			o.GetComponent<BoxCollider2D>().size = new Vector2(10, 10);
		}, B2);
		StandIn.Frame();
		StandIn.Mouse(Px(0, 0), true);
		StandIn.Frame();
		// The drag goes up 3 units, but rangeY stops the content at y 2, and x stays 0.
		StandIn.Mouse(Px(1, 3), true);
		StandIn.Frame();
		Near(new Vector3(0, 2, 0), content.transform.localPosition);
		StandIn.Mouse(Px(1, 3), false);
		StandIn.Frame();

		int done = 0;
		// The last argument, false, makes the animation uninterruptible. The drag made during it
		// does not move the content, and the completion callback runs once.
		d.Animate(new Vector3(0, 1, 0), 1, TweenHelper.EaseType.Linear, false, o => done++);
		StandIn.Mouse(Px(0, 0), true);
		StandIn.Frame();
		StandIn.Mouse(Px(0, -3), true);
		StandIn.Run(1.1f);
		Near(new Vector3(0, -1, 0), content.transform.localPosition);
		Assert.Equal(1, done);
	}

	// J7
	[Fact]
	public void Dragging_a_slider_sets_its_ratio_and_release_snaps_it()
	{
		// offset (4, 0) makes the ratio x / 4: 2 gives 0.5 and 2.9 gives 0.725. On release, with
		// four snap steps, 0.725 goes to 0.75, placing the knob at x 3.
		var s = Add<InputColliderTouchSlider>(Cam(), 0, 0, o => { o.offset = new Vector2(4, 0); o.snapCount = 4; }, B2);
		string log = "";
		s.__dragging += r => log += Math.Round(r, 3) + " ";
		s.__released += o => log += "up ";
		StandIn.Frame();
		StandIn.Mouse(Px(0, 0), true);
		StandIn.Frame();
		StandIn.Mouse(Px(2, 0), true);
		StandIn.Frame();
		StandIn.Mouse(Px(2.9f, 0), true);
		StandIn.Frame();
		StandIn.Mouse(Px(2.9f, 0), false);
		StandIn.Frame();
		Assert.Equal("0 0.5 0.725 0.75 up ", log);
		Assert.Equal(3f, s.transform.localPosition.x, 3);
	}

	static InputColliderTouchRotator Dial(Camera pCam, float pAngle, Action<float, float> pDragging)
	{
		var r = Add<InputColliderTouchRotator>(pCam, 0, 0, o =>
		{
			// The dial is a 2-unit circle, set to pAngle and snapping to 4 steps.
			o.GetComponent<CircleCollider2D>().radius = 2;
			o.transform.localEulerAngles = new Vector3(0, 0, pAngle);
			o.snapCount = 4;
		}, typeof(CircleCollider2D));
		r.__dragging += pDragging;
		StandIn.Frame();
		return r;
	}

	static void DragRound(params float[] pAngles)
	{
		foreach (var a in pAngles)
		{
			// Each point lies one unit from the centre at angle a, so the pointer moves round the
			// dial.
			StandIn.Mouse(Px(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)), true);
			StandIn.Frame();
		}
	}

	// J8
	[Fact]
	public void Dragging_round_a_dial_turns_it_and_release_snaps_it()
	{
		string log = "";
		var r = Dial(Cam(), 0, (a, d) => log += Mathf.Round(a) + ":" + Mathf.Round(d) + " ");
		// Pressing at 0° and dragging to 80° turns the dial by 80. Releasing at the top, 90°, logs
		// the last 10 degrees, and the dial snaps to 90.
		DragRound(0, 80);
		StandIn.Mouse(Px(0, 1), false);
		StandIn.Frame();
		Assert.Equal("0:0 80:80 90:10 ", log);
		Assert.Equal(90f, r.transform.localEulerAngles.z, 3);
	}

	// F13: the delta jumped by 360 when the dial crossed 0.
	[Fact]
	public void A_dial_crossing_zero_reports_the_short_delta()
	{
		string log = "";
		var r = Dial(Cam(), 350, (a, d) => log += Mathf.Round(a) + ":" + Mathf.Round(d) + " ");
		// The dial starts at 350, and the first press does not turn it. Dragging 20° takes it
		// across zero to 10 with a delta of +20. Setting it back to 350 reports -20 rather than
		// +340.
		DragRound(0, 20);
		r.Set(350);
		Assert.Equal("350:0 10:20 350:-20 ", log);
	}

	// A swipe area across the screen at y, with its target.
	static InputColliderTouchSwipe Swipe(Camera pCam, float y, Collider2D pHit)
	{
		return Add<InputColliderTouchSwipe>(pCam, 0, y, o =>
		{
			var c = o.GetComponent<BoxCollider2D>();
			c.size = new Vector2(12, 2);
			// The swipe area is 12 by 2 units, and pHit is the target it watches.
			o.swipeColider = c;
			o.hitColider = pHit;
		}, B2);
	}

	static void Stroke(float y, params float[] pX)
	{
		foreach (var x in pX)
		{
			StandIn.Mouse(Px(x, y), true);
			StandIn.Frame();
		}
		// The lift happens at the stroke's last point.
		StandIn.Mouse(Px(pX[pX.Length - 1], y), false);
		StandIn.Frame();
	}

	// J9
	[Fact]
	public void A_swipe_across_the_target_is_swiped_and_a_still_tap_on_it_is_tapped()
	{
		var cam = Cam();
		var w = Swipe(cam, 0, Add<BoxCollider2D>(cam, 2, 0));
		string log = "";
		Vector3 v = default;
		w.__pressed += (o, hit) => log += hit ? "P" : "p";
		w.__swiped += (o, vel) => { log += "s"; v = vel; };
		w.__tapped += o => log += "t";
		StandIn.Frame();
		// The first stroke starts off the target and crosses it, logging a plain press and a
		// swipe. The second starts on the target at x 2 and does not move, logging a press on the
		// target and a tap.
		Stroke(0, -3, -1, 1, 3);
		Stroke(0, 2);
		Assert.Equal("psPt", log);
		Assert.True(v.x > 0);
	}

	// A 3D miss overwrote the 2D hit.
	[Fact]
	public void A_point_in_the_2D_collider_is_in_though_the_3D_one_misses()
	{
		var cam = Cam();
		// The centre point lies in the 2D box at x 0 but not in the 3D box at x 3. The point still
		// counts as in.
		Assert.True(InputManager.Collider_In(cam, Px(0, 0), Add<BoxCollider>(cam, 3, 0), Add<BoxCollider2D>(cam, 0, 0)));
	}

	// F8: sub-steps were counted from a squared distance and never reached the stroke's end.
	[Fact]
	public void A_fast_swipe_finds_a_target_it_jumps_over_or_lands_on()
	{
		var cam = Cam();
		int n = 0;
		foreach (var (x, y) in new[] { (-1f, 2f), (3f, -2f) })
			Swipe(cam, y, Add<BoxCollider2D>(cam, x, y, o => o.size = new Vector2(0.6f, 0.6f))).__swiped += (o, v) => n++;
		StandIn.Frame();
		// Each stroke jumps from x -2 to 3 in a single frame. The first jumps over the target at
		// -1, and the second lands on the one at 3.
		Stroke(2, -2, 3);
		Stroke(-2, -2, 3);
		Assert.Equal(2, n);
	}

	// F9: with no camera up the tree, the controls took Camera.current, which is null outside rendering.
	[Fact]
	public void Controls_with_no_camera_above_them_use_the_main_camera()
	{
		// The panel has no camera above it, so each control must fall back to the camera tagged
		// MainCamera.
		Cam().gameObject.tag = "MainCamera";
		var panel = new GameObject("Panel").transform;
		string log = "";
		Add<InputColliderTouchSlider>(panel, -4, 0, o => o.offset = new Vector2(1, 0), B2).__pressed += o => log += "s";
		Add<InputColliderTouchRotator>(panel, -2, 0, null, B2).__pressed += o => log += "r";
		var w = Add<InputColliderTouchSwipe>(panel, 0, 0, o => o.swipeColider = o.GetComponent<BoxCollider2D>(), B2);
		w.__pressed += (o, h) => log += "w";
		Field(panel, 2).__focus += (o, f) => log += "k";
		StandIn.Frame();
		// One click on each control, from left to right, so the log shows which controls took
		// their press.
		foreach (var x in new[] { -4, -2, 0, 2 }) Click(Px(x, 0));
		Assert.Equal("srwk", log);
	}

	// A text field at x with its form; the form's blocker is the form's first child.
	static InputColliderTouchKeyboardBinder Field(Component pParent, float x, bool pContainer = true)
	{
		// The form's focusContainer is its own transform, or null when pContainer is false.
		var r = Add<InputColliderTouchKeyboardBinder>(pParent, x, 0, o => o.defaultText = "Name", B2);
		Add<InputColliderTouchKeyboardForm>(pParent, 0, -4, o =>
		{
			o.fields = new List<InputColliderTouchKeyboardBinder> { r };
			o.focusContainer = pContainer ? o.transform : null;
			o.blocker = new GameObject("Blocker");
			o.blocker.transform.parent = o.transform;
		});
		return r;
	}

	// J10, F7: a key-up was handled as well as the key-down, so Backspace deleted two characters.
	[Fact]
	public void A_tapped_text_field_takes_typing_and_a_tap_outside_closes_it()
	{
		var f = Field(Cam(), 0);
		var blocker = UnityEngine.Object.FindObjectOfType<InputColliderTouchKeyboardForm>().blocker;
		string changed = null;
		f.__changed += (o, t) => changed = t;
		StandIn.Frame();
		Assert.Equal("Name", f.text);
		// Clicking the field opens it and shows the blocker.
		Click(Px(0, 0));
		Assert.Equal(KeyState.Open, f.state);
		Assert.True(blocker.activeSelf);
		Tap(KeyCode.H);
		Tap(KeyCode.I);
		// Typing h and i, then Backspace, leaves "h". Each tap's down and up together delete only
		// one character.
		Tap(KeyCode.Backspace);
		// A click 5 units off the field closes it and hides the blocker.
		Click(Px(5, 0));
		Assert.Equal(KeyState.Closed, f.state);
		Assert.False(blocker.activeSelf);
		Assert.Equal("h", changed);
	}

	// A field opened by code threw when its form had no focus container.
	[Fact]
	public void A_field_focused_by_code_opens_in_a_form_with_no_focus_container()
	{
		var f = Field(Cam(), 0, false);
		StandIn.Frame();
		// QuickFocus opens the field from code, with no click.
		f.QuickFocus();
		Tap(KeyCode.H);
		Assert.Equal(KeyState.Open, f.state);
		Assert.Equal("h", f.text);
	}

	// J11
	[Fact]
	public void An_evented_button_calls_its_event_on_release()
	{
		object data = null;
		EventManager.AddListener("DOOR", d => data = d);
		// On release, the button calls the named event with its data.
		Add<InputColliderTouchEventedButton>(Cam(), 0, 0, o => o.eventReleased = new EventObjectData { name = "DOOR", data = "open" }, B2);
		StandIn.Frame();
		Click(Px(0, 0));
		Assert.Equal("open", data);
	}

	// J20
	[Fact]
	public void An_animation_event_calls_the_named_event()
	{
		int n = 0;
		EventManager.AddListener("DOOR OPEN", d => n++);
		var o = new GameObject("Door");
		o.AddComponent<AnimationEvented>();
		var a = o.AddComponent<Animation>();
		// The event sits at 0.5 s of the one-second clip, so a run of 1.1 s reaches it once.
		a.clip = new AnimationClip { name = "open", length = 1, events = new[] { new AnimationEvent { time = 0.5f, functionName = "Event_Animation", stringParameter = "DOOR OPEN" } } };
		a.Play();
		StandIn.Run(1.1f);
		Assert.Equal(1, n);
	}

	// J21
	[Fact]
	public void A_grid_object_snaps_to_whole_units()
	{
		var b = new GameObject("Block").AddComponent<Base3D>();
		// Each axis rounds to the nearest whole unit: 1.4 becomes 1, 2.6 becomes 3 and -0.2
		// becomes 0.
		b.SetPosition(1.4f, 2.6f, -0.2f);
		b.Snap();
		Near(new Vector3(1, 3, 0), b.transform.position);
		// The component's own position matches its transform after snapping.
		Near(b.position, b.transform.position);
	}

	// J22
	[Fact]
	public void A_layer_switcher_moves_its_hierarchy_to_its_layer()
	{
		var o = new GameObject("Fx");
		new GameObject("Child").transform.parent = o.transform;
		// After a frame, the child under the switcher carries layer 5.
		o.AddComponent<LayerSwitcher>().layer = 5;
		StandIn.Frame();
		Assert.Equal(5, o.transform.GetChild(0).gameObject.layer);
	}

	// A tracer hid itself but destroyed itself with its children.
	[Fact]
	public void A_tracer_wakes_hidden_and_without_its_children()
	{
		var o = new GameObject("Tracer");
		var c = new GameObject("Mark");
		c.transform.parent = o.transform;
		o.AddComponent<Tracer>();
		// After its first frame the tracer still exists but is hidden, and its child has been
		// destroyed.
		StandIn.Frame();
		Assert.False(o == null);
		Assert.False(o.activeSelf);
		Assert.True(c == null);
	}

	// J24
	[Fact]
	public void A_pose_lerps_between_two_transforms()
	{
		var t = new GameObject("T").transform;
		t.position = new Vector3(2, 0, 0);
		t.rotation = Quaternion.Euler(0, 90, 0);
		var a = new Orientation3D();
		var b = Orientation3D.FromTransform(t);
		// Halfway between the origin and (2, 0, 0) with a 90° turn gives (1, 0, 0) and 45°.
		var m = Orientation3D.Lerp(a, b, 0.5f);
		Near(new Vector3(1, 0, 0), m.position);
		Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, m.rotation), 2);
		// The ref form writes into m. At t 1 that gives b's position.
		Orientation3D.Lerp(a, b, 1, ref m);
		Near(b.position, m.position);
	}

	// J25
	[Fact]
	public void An_animated_text_colour_is_its_base_times_the_tint_when_drawn()
	{
		var o = new GameObject("Label");
		o.SetActive(false);
		var text = o.AddComponent<TextMeshPro>();
		text.color = new Color(1, 0.5f, 0, 1);
		var a = o.AddComponent<TMProAnimatedColor>();
		a.startup = new Color(1, 1, 1, 0);
		// On waking, the startup colour's zero alpha is applied, so the text shows alpha 0.
		o.SetActive(true);
		Assert.Equal(0f, text.color.a);
		a.tint = new Color(0.5f, 1, 1, 1);
		// When drawn, the base colour (1, 0.5, 0, 1) is multiplied by the tint (0.5, 1, 1, 1),
		// giving (0.5, 0.5, 0, 1). The base keeps its own alpha of 1.
		a.SendMessage("OnWillRenderObject");
		Assert.Equal(new Color(0.5f, 0.5f, 0, 1), text.color);
	}
}
