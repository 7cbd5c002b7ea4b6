/*
 * Builds level 2's Splash, Play, level, dialog and UI scenes from code-made GameObjects registered
 * with StandIn.Scene, then each Fact loads the level through GlobalReference.game and drives it
 * with key taps, held keys, mouse drags and button calls while stepping frames. The static layout,
 * chapter, jellySpace and turn are read only when the scene builders run, so a test sets them
 * before calling Splash or Load. Splash must run before the first Load; Load calls it itself when
 * no data exists yet. The loads list records every scene-load start, and Load and Replay empty it
 * so later asserts see only loads caused after them. Console.Error is captured per test, and Clean
 * restores it and fails on any logged exception.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BrivoMex;
using BrivoMex.Data;
using CymeLio.Dialogs;
using CymeLio.Localization;
using Host;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

// A level played as the game plays it: the Play scene loads its parts, the intro flies, keys and buttons drive the
// level to its end.
public class PlayFlowTests : StandInTest
{
	// The level's row at y = 1 over a floor at y = 0, one string per z: J jelly, B block, P pastry, F dish, E exit,
	// T a trigger that makes the camera look at the level's root, . nothing.
	static string[] layout = { "JFE" };
	/// <summary>
	/// Written into level 2's data by Splash; the test that sets it to 1 expects "CHAPTER 2", so
	/// the stored value counts from zero.
	/// </summary>
	static int chapter;
	/// <summary>
	/// Copied into level 2's data by Splash.
	/// </summary>
	static bool jellySpace;
	/// <summary>
	/// Rotation given to every J jelly when the level is built.
	/// </summary>
	static Quaternion turn;
	/// <summary>
	/// Names passed with each Game.EVENT_LOAD_START, gathered by the listener that Splash adds.
	/// </summary>
	static readonly List<string> loads = new List<string>();

	/// <summary>
	/// xUnit builds a new instance for each Fact, but static fields keep their values, so the
	/// constructor resets them; the default layout "JFE" gives a jelly at x 0, a dish at x 1 and
	/// the exit at x 2.
	/// </summary>
	public PlayFlowTests()
	{
		layout = new[] { "JFE" };
		chapter = 0;
		jellySpace = false;
		turn = Quaternion.identity;
		loads.Clear();
		// Emptied so text logged by an earlier test cannot fail this one's Clean.
		errors.GetStringBuilder().Clear();
		Console.SetError(errors);
	}

	// The log's errors of the test (the stand-in logs what a frame's messages throw).
	static readonly System.IO.StringWriter errors = new System.IO.StringWriter();
	/// <summary>
	/// Static initializers run when the type is first used, before the constructor's redirect, so
	/// this keeps the console's own error writer for Clean to put back.
	/// </summary>
	static readonly System.IO.TextWriter stderr = Console.Error;

	// ---- building ----

	static GameObject Root(string pName)
	{
		// Created inactive so the components a builder adds get no Awake or OnEnable until the
		// builder sets every reference and activates the root.
		var o = new GameObject(pName);
		o.SetActive(false);
		return o;
	}

	/// <summary>
	/// The position is local to the parent and defaults to zero.
	/// </summary>
	static GameObject Child(GameObject pParent, string pName, Vector3 pPosition = default)
	{
		var o = new GameObject(pName);
		o.transform.parent = pParent.transform;
		o.transform.localPosition = pPosition;
		return o;
	}

	/// <summary>
	/// Adds T to a new child and fills its unset references.
	/// </summary>
	static T Part<T>(GameObject pParent, string pName) where T : Component => Fill(Child(pParent, pName).AddComponent<T>());

	// Fills the component's empty references with children, as a scene holds them (arrays get three); the ones
	// bound at run time stay empty.
	static T Fill<T>(T p, int pDepth = 0) where T : Component
	{
		// Fill and Make call each other, so only depths 0 to 2 get filled; a component made at
		// depth 3 is returned empty, which ends the recursion for types that reference their own
		// kind.
		if (pDepth > 2) return p;
		// Walks from the concrete type up through its bases until reaching UnityEngine's assembly,
		// and DeclaredOnly reads each field only on the type that declares it.
		for (var t = p.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				// For an array field, the test is made on its element type.
				var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				// Skips fields whose type is neither a Component nor a GameObject, and fields
				// marked HideInInspector, which the game binds at run time.
				if (!typeof(Component).IsAssignableFrom(e) && e != typeof(GameObject) || f.IsDefined(typeof(HideInInspector))) continue;
				if (f.FieldType.IsArray)
				{
					if (((Array)f.GetValue(p)).Length > 0) continue;
					var a = Array.CreateInstance(e, 3);
					// Elements are children named after the field plus an index, for example
					// "stars0" to "stars2" for a field named stars.
					for (var i = 0; i < 3; i++) a.SetValue(Make(p.gameObject, f.Name + i, e, pDepth), i);
					f.SetValue(p, a);
				}
				else if ((f.GetValue(p) as UnityEngine.Object) == null) f.SetValue(p, Make(p.gameObject, f.Name, e, pDepth));
			}
		return p;
	}

	static object Make(GameObject pParent, string pName, Type pType, int pDepth)
	{
		// A GameObject or Transform field gets the bare child; any other type gets that component
		// on the child, filled one level deeper.
		var o = Child(pParent, pName);
		if (pType == typeof(GameObject)) return o;
		if (pType == typeof(Transform)) return o.transform;
		return Fill(o.AddComponent(pType), pDepth + 1);
	}

	/// <summary>
	/// Takes pairs of clip name and event function; each clip lasts 0.25 s and calls the function
	/// at its end, or has no event when the function is null.
	/// </summary>
	static Animation Clips(GameObject pObject, params string[] pClips)
	{
		var r = pObject.AddComponent<Animation>();
		for (var i = 0; i < pClips.Length; i += 2)
			r.AddClip(new AnimationClip { name = pClips[i], length = 0.25f, events = pClips[i + 1] == null ? new AnimationEvent[0] : new[] { new AnimationEvent { time = 0.25f, functionName = pClips[i + 1] } } }, pClips[i]);
		return r;
	}

	static AudioChannel Channel(GameObject pParent, string pName)
	{
		// Each of the three players sits on its own child, named after the channel plus an index.
		var r = new AudioChannel { name = pName, players = new AudioPlayer[3] };
		for (var i = 0; i < 3; i++) r.players[i] = Child(pParent, pName + i).AddComponent<AudioPlayer>();
		return r;
	}

	static List<AudioPlayerClip> Clips(params string[] pNames) => new List<string>(pNames).ConvertAll(Clip);

	/// <summary>
	/// One second of silent mono audio at 44100 Hz.
	/// </summary>
	static AudioPlayerClip Clip(string pName) => new AudioPlayerClip { name = pName, clip = AudioClip.Create(pName, 44100, 1, 44100, false) };

	static T Dialog<T>(GameObject pHolder, string pUid) where T : Dialog
	{
		var o = Child(pHolder, pUid);
		// The In and Out clips call Event_Opened and Event_Closed when they end, so opening and
		// closing finish 0.25 s after they start.
		Clips(o, "In", "Event_Opened", "Out", "Event_Closed");
		// The uid is set after Fill, which ignores string fields.
		var r = Fill(o.AddComponent<T>());
		r.uid = pUid;
		return r;
	}

	// The host's splash (data, audio, global dialogs, which outlive it), the data of the level under test (level 2)
	// and its Play scene's parts.
	static void Splash()
	{
		// One frame runs the Splash builder so GlobalReference.data exists before level 2's entry
		// is edited.
		StandIn.Scene("Splash", Scenes.Splash);
		SceneManager.LoadScene("Splash");
		StandIn.Frame();
		// Index 1 is level 2; the registry test also expects the level index 1.
		var l = GlobalReference.data.levels.levels[1];
		// Tests that give the player 2 undos expect 3 on the level, so the level's own count adds
		// to the player's.
		l.undos = 1;
		l.chapter = chapter;
		l.jellySpace = jellySpace;
		// Key and text pairs for the English localizer; the rotate message's numbered placeholders
		// are filled with key labels, as the rotation test checks.
		var k = new[] { "LEVEL 1 TITLE", "Jelly Bay", "PLAY UI ROTATE", "<0> <1> TURN, <2> DONE", "FOOD TITLE PROTONPIE", "Proton Pie", "PLAY EXIT NOT ENOUGH 0", "MORE", "PLAY EXIT NOT ENOUGH 1", "MORE", "PLAY EXIT NOT ENOUGH 2", "MORE", "PLAY EXIT NOT ENOUGH 3", "MORE" };
		for (var i = 0; i < k.Length; i += 2) Resources.Load<LocalizerLanguage>("Localization/English").strings.Add(new(k[i], k[i + 1]));
		EventManager.AddListener(Game.EVENT_LOAD_START, o => loads.Add((string)o));
		// Empty scenes so loads that leave for the map or the kitchen can complete.
		foreach (var o in new[] { "Map", "Kitchen" }) StandIn.Scene(o, () => { });
		StandIn.Scene("Level_02", PlayScene);
		StandIn.Scene("Level_02_Game", Level);
		StandIn.Scene("Play_Dialogs", Dialogs);
		StandIn.Scene("Play_UI", UI);
	}

	static void PlayScene()
	{
		// The Play scene's root holds the Play component, the level audio and the undo history.
		var r = Root("Play");
		r.AddComponent<Play>();
		var a = r.AddComponent<PlayAudio>();
		// The audio test reads PlayGlobal.audio.music and sfx, which come from these two channels.
		a.channels = new List<AudioChannel> { Channel(r, "SFX"), Channel(r, "MUSIC") };
		a.clips = Clips("MUSIC", "WIN", "REWIND");
		a.dropbags = new List<AudioDropbag> { new AudioDropbag { name = "SQUISH", clips = Clips("SQUISH 0") }, new AudioDropbag { name = "SPEECH", clips = Clips("SPEECH 0") } };
		r.AddComponent<HistoryManager>();
		r.SetActive(true);
	}

	static void Dialogs()
	{
		// The dialog manager's root; the dialogs opened during play are built from the prefabs
		// below.
		var r = Root("Dialogs");
		var m = r.AddComponent<PlayDialogs>();
		m.camera = r.AddComponent<Camera>();
		m.eventNameOpen = PlayGlobal.EVENT_DIALOGS_OPEN;
		m.eventNameClose = PlayGlobal.EVENT_DIALOGS_CLOSE;
		Child(r, "Blocker").AddComponent<DialogBlocker>();
		// The prefabs sit under their own inactive root so they never wake by themselves.
		var h = Root("Prefabs");
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Intro>(h, PlayGlobal.DIALOGS_INTRO) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Menu>(h, PlayGlobal.DIALOGS_MENU) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Save>(h, PlayGlobal.DIALOGS_SAVE) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Results>(h, PlayGlobal.DIALOGS_RESULTS) });
		// Tests find the dish popup by this literal uid.
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Food>(h, "FOOD") });
		r.SetActive(true);
	}

	static void UI()
	{
		// The UI root; tests read views[0] as the play panel, views[1] as the view panel and
		// views[2] as the rotation panel.
		var r = Root("UI");
		var u = r.AddComponent<PlayUI>();
		u.cameraUI = r.AddComponent<Camera>();
		u.cameraUI.orthographic = true;
		u.views = new PlayUIView[] { Part<PlayUIViewPlay>(r, "Play"), Part<PlayUIView>(r, "View"), Part<PlayUIViewRotate>(r, "Rotate") };
		// Panels take 0.2 s to open or close, so tests wait a few frames for them.
		foreach (var o in u.views) o.tweenOpen.time = o.tweenClose.time = 0.2f;
		var a = Child(u.views[0].content, "Anchor").AddComponent<UIScreenAnchor>();
		a.cameraUI = u.cameraUI;
		// Anchors the child to the top-left of the screen; the panel test expects it at x 0, y 720
		// in screen points.
		a.anchor = new Vector2(0, 1);
		var h = Root("Prefabs");
		u.jellySource = Part<PlayUIJelly>(h, "Jelly").gameObject;
		var s = Child(h, "Speech");
		// The speech bubble's open and close clips end in the events that finish each step.
		Clips(s, "Speech Open", "Event_Opened", "Speech Close", "Event_Closed");
		u.speechSource = Fill(s.AddComponent<PlayUISpeech>()).gameObject;
		// Filled last, so the references set explicitly above stay, as Fill replaces only empty
		// ones.
		Fill(u);
		r.SetActive(true);
	}

	static void Level()
	{
		// The level scene's root holds the game, the level state and every manager.
		var r = Root("Level");
		r.AddComponent<PlayGame>();
		r.AddComponent<PlayLevel>();
		var jm = r.AddComponent<JellyManager>();
		r.AddComponent<BlockManager>();
		r.AddComponent<TriggerManager>();
		r.AddComponent<InteractableManager>();
		r.AddComponent<CollectManager>();
		r.AddComponent<TutorialManager>();
		var h = Root("Prefabs");
		// The fall arrow prefab; in view mode the selected jelly shows four of them.
		var arrow = Part<FallArrow>(h, "Arrow").gameObject;
		var splat = Child(h, "Splat");
		splat.AddComponent<ParticleSystem>();
		// The intro wakes before the camera, whose Awake reads the intro's yaw.
		var intro = Child(r, "Intro").AddComponent<PlayIntro>();
		// Post-processing sits on the camera because rotation mode turns chromatic aberration on
		// and off in its profile.
		var c = Child(r, "Camera", new Vector3(0, 4, -10));
		c.tag = "MainCamera";
		c.AddComponent<Camera>();
		c.AddComponent<PostProcessLayer>();
		c.AddComponent<PostProcessVolume>();
		intro.localCamera = c.AddComponent<PlayCamera>();
		// The single waypoint the intro flies to before the 0.5 s pause and the 0.5 s return.
		intro.waypoints.Add(new Orientation3D(new Vector3(1, 8, -4), Quaternion.identity));
		intro.totalTime = 1f;
		intro.pauseAtEndTime = intro.returnToPlayerTime = 0.5f;
		Part<BrivoMex.Environment>(r, "Environment");
		// Each string of layout is one z and each character one x, and every cell gets a floor
		// block at y 0, even '.'; for "JFE" the jelly is at (0,1,0), the dish at (1,1,0) and the
		// exit at (2,1,0).
		for (var z = 0; z < layout.Length; z++)
			for (var x = 0; x < layout[z].Length; x++)
			{
				Child(r, "Block", new Vector3(x, 0, z)).AddComponent<Block>();
				var p = new Vector3(x, 1, z);
				switch (layout[z][x])
				{
					case 'B':
						Child(r, "Block", p).AddComponent<Block>();
						break;
					case 'J':
						var j = Child(r, "Jelly", p);
						j.transform.rotation = turn;
						j.AddComponent<GridObject>().dynamic = true;
						var b = j.AddComponent<Jelly_Brain>();
						b.assetBrain = Child(j, "Brain");
						b.assetJelly = Child(j, "Body");
						b.assetJelly.AddComponent<SkinnedMeshRenderer>();
						// Eight bones named by the sign of each axis at the body's corners.
						foreach (var n in new[] { "-X_Y_Z", "-X_-Y_Z", "-X_Y_-Z", "-X_-Y_-Z", "X_Y_Z", "X_-Y_Z", "X_Y_-Z", "X_-Y_-Z" }) Child(b.assetJelly, "Bone_" + n);
						b.particlesSelect = Child(j, "Select").AddComponent<ParticleSystem>();
						b.particlesSplat = splat;
						b.sourceFallArrow = arrow;
						b.localAnimator = j.AddComponent<Animator>();
						// A straight line from 0 to 1 for the move, and a flat bob.
						b.moveCurve = b.moveCurveY = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
						b.moveCurveBob = new AnimationCurve(new Keyframe(0, 0));
						// The first J built becomes the selected jelly; in two-row layouts it is
						// the one in the first string, at z 0.
						if (jm.jelly == null) jm.jelly = b;
						break;
					case 'P':
					case 'F':
						var k = Child(r, "Collect", p);
						// The collect's asset has only an Idle clip with no event.
						var a = Clips(Child(k, "Asset"), "Idle", null);
						var co = k.AddComponent<Collect>();
						co.asset = a.gameObject;
						co.animationDefaultName = "Idle";
						// P makes a pastry and F a food, and both carry Proton Pie as their dish.
						co.type = layout[z][x] == 'P' ? DataCollect.Type.Pastry : DataCollect.Type.Food;
						co.food = DataFood.Type.ProtonPie;
						Fill(co);
						Fill(k.AddComponent<TriggerCollect>());
						break;
					case 'E':
						var e = Child(r, "Exit", p);
						// Only Retract has an event, Event_Animation_Rays; Activate and Deactivate
						// have none.
						Clips(e, "Exit Rays Retract", "Event_Animation_Rays", "Exit Rays Activate", null, "Exit Rays Deactivate", null);
						Fill(e.AddComponent<TriggerExit>());
						Fill(e.AddComponent<PlayExit>());
						break;
					case 'T':
						var t = Child(r, "Look", p).AddComponent<Trigger>();
						// Entering the trigger turns the camera to the level's root for 1 s.
						t.cameraTarget = new Trigger.CameraTarget { time = 1f, enter = true, target = r.transform };
						break;
				}
			}
		r.SetActive(true);
	}

	// ---- driving ----

	static bool Until(Func<bool> pDone, float pSeconds = 10f, float pDelta = 1f / 60f)
	{
		// Steps frames of pDelta seconds until pDone holds or pSeconds pass, at most 600 frames
		// with the defaults; the final check counts a condition met on the last frame.
		for (var t = 0f; t < pSeconds && !pDone(); t += pDelta) StandIn.Frame(pDelta);
		return pDone();
	}

	// Loads level 2 as the map does, through the loading dialog, and plays its intro through.
	static void Load(bool pIntro = true)
	{
		// Tests that change the data before loading call Splash themselves, and then this call is
		// skipped.
		if (GlobalReference.data == null) Splash();
		GlobalReference.game.Load("Level_02");
		// Waits for the intro card; with pIntro it also waits for the Play state and for the card
		// to close.
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) != null));
		if (pIntro) Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Play && Dialog(PlayGlobal.DIALOGS_INTRO) == null));
		loads.Clear();
	}

	// Loads the level again and skips its intro with the select key.
	static void Replay()
	{
		GlobalReference.game.Load("Level_02");
		// The Space tap must end the intro in the same frame, as the next assert checks before any
		// frame runs.
		Assert.True(Until(() => PlayGlobal.level != null && PlayGlobal.level.state == PlayLevel.State.Intro));
		Tap(KeyCode.Space);
		Assert.Equal(PlayLevel.State.Play, PlayGlobal.level.state);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) == null));
		loads.Clear();
	}

	/// <summary>
	/// Returns null before the dialog scene has registered its manager.
	/// </summary>
	static Dialog Dialog(string pUid) => PlayGlobal.dialogs == null ? null : PlayGlobal.dialogs.GetActiveFromName(pUid);

	static void Press(InputColliderTouchButton pButton)
	{
		// A frame runs first, then the press and release are both sent with no frame between them.
		StandIn.Frame();
		pButton.Input_Pressed();
		pButton.Input_Released();
	}

	/// <summary>
	/// One frame runs so the game reads the key's new state.
	/// </summary>
	static void Hold(KeyCode pKey, bool pDown)
	{
		StandIn.Key(pKey, pDown);
		StandIn.Frame();
	}

	/// <summary>
	/// Whichever jelly is selected at the moment it is read.
	/// </summary>
	static Jelly jelly => PlayGlobal.level.jellies.jelly;

	static void Step(KeyCode pKey)
	{
		// The jelly is kept so the wait follows it even if the selection changes; a step that does
		// not move it within 2 s fails, and 0.1 s more lets it settle.
		var o = jelly;
		var p = o.transform.position;
		Tap(pKey);
		Assert.True(Until(() => !o.busy && o.transform.position != p, 2f));
		StandIn.Run(0.1f);
	}

	// Nothing the frames ran threw.
	static void Clean()
	{
		// Restored before the assert so later output reaches the console again, even if the assert
		// fails.
		Console.SetError(stderr);
		Assert.DoesNotContain("Exception", errors.ToString());
	}

	// Walks the jelly right onto the exit and waits for the results.
	static PlayDialog_Results Win(int pSteps = 2)
	{
		// Two steps right take the jelly from x 0 to the exit at x 2 in the three-cell layouts.
		for (var i = 0; i < pSteps; i++) Step(KeyCode.RightArrow);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_RESULTS) != null, 5f));
		return (PlayDialog_Results)Dialog(PlayGlobal.DIALOGS_RESULTS);
	}

	// ---- jobs ----

	[Fact]
	public void Level_scene_loads_its_parts_and_leaving_clears_the_registry()
	{
		Load(pIntro: false);
		// All three parts must be loaded next to the level scene.
		foreach (var o in new[] { "Play_Dialogs", "Play_UI", "Level_02_Game" }) Assert.True(SceneManager.GetSceneByName(o).isLoaded);
		Assert.NotNull(PlayGlobal.exit);
		// Leaving for the map must clear the level and the exit from the registry.
		GlobalReference.game.Load("Map");
		Assert.True(Until(() => SceneManager.GetSceneByName("Map").isLoaded, 1f));
		Assert.Null(PlayGlobal.level);
		Assert.Null(PlayGlobal.exit);
		Clean();
	}

	[Fact]
	public void Registry_holds_each_part_and_the_level_finds_its_data_by_its_scene()
	{
		Splash();
		GlobalReference.data.player.undos = 2;
		Load(pIntro: false);
		// Constants such as the dialog uids are skipped; every other static field must be set.
		foreach (var f in typeof(PlayGlobal).GetFields()) if (!f.IsLiteral) Assert.NotNull(f.GetValue(null));
		Assert.Same(GlobalReference.data.levels.levels[1], PlayGlobal.level.data);
		Assert.Equal(1, GlobalReference.data.levels.index);
		// One undo from the level's data plus two from the player.
		Assert.Equal(3, PlayGlobal.level.undos);
		Clean();
	}

	[Fact]
	public void Begin_shows_the_hud_selects_the_jelly_and_opens_the_intro_card()
	{
		chapter = 1;
		Load(pIntro: false);
		Assert.Equal(InputKey.InputLayer.Layer2, InputManager.keyLayerMask);
		// "JFE" holds a food but no pastry, so the count is 0/0.
		Assert.Equal("0/0", PlayGlobal.ui.textCollects.text);
		Assert.True(jelly.particlesSelect.isPlaying);
		Assert.Equal(jelly.transform, PlayGlobal.camera.target);
		var o = (PlayDialog_Intro)Dialog(PlayGlobal.DIALOGS_INTRO);
		// The title "Jelly Bay" shows in capitals, and chapter 1 shows as chapter 2.
		Assert.Equal("JELLY BAY", o.textTitle.text);
		Assert.Equal("CHAPTER 2, LEVEL 2", o.textChapterIndex.text);
		Clean();
	}

	[Fact]
	public void Intro_flies_the_waypoints_then_begins_the_level()
	{
		Load(pIntro: false);
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Intro));
		// The camera must reach the waypoint exactly before the level begins.
		Assert.True(Until(() => PlayGlobal.camera.transform.position == new Vector3(1, 8, -4)));
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Play));
		Assert.Equal(PlayCamera.Mode.Follow, PlayGlobal.camera.mode);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) == null && PlayGlobal.ui.views[0].content.activeSelf));
		Assert.Equal(InputKey.InputLayer.All, InputManager.keyLayerMask);
		// The UI keeps its current panel in a private field named view, read by reflection.
		Assert.Equal(PlayUIView.Type.Play, PlayGlobal.ui.GetType().GetField("view", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlayGlobal.ui));
		Clean();
	}

	[Fact]
	public void Intro_skips_on_the_button_or_the_select_key()
	{
		Load(pIntro: false);
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Intro));
		// The skip button ends the intro in the same frame, as does Space in Replay below.
		Press(((PlayDialog_Intro)Dialog(PlayGlobal.DIALOGS_INTRO)).buttonSkip);
		Assert.Equal(PlayLevel.State.Play, PlayGlobal.level.state);
		Assert.Equal(PlayCamera.Mode.Follow, PlayGlobal.camera.mode);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) == null));
		Replay();
		Clean();
	}

	[Fact]
	public void Keys_move_and_switch_the_jellies_and_follow_a_rebinding()
	{
		// Two jellies, one at z 0 and one at z 1; Tab must select the other one.
		layout = new[] { "J..E", "J..." };
		Load();
		var o = jelly;
		Step(KeyCode.RightArrow);
		Assert.Equal(new Vector3(1, 1, 0), o.transform.position);
		Assert.Equal(1, PlayGlobal.level.statistics.moves);
		Tap(KeyCode.Tab);
		Assert.NotSame(o, jelly);
		Assert.Equal(new Vector3(0, 1, 1), jelly.transform.position);
		// After the rebinding event, right is L: RightArrow must leave the jelly where it is, and
		// L must move it.
		GlobalReference.data.player.input.keyRight.key = KeyCode.L;
		EventManager.Call(GlobalReference.EVENT_INPUT_CHANGED);
		Tap(KeyCode.RightArrow);
		StandIn.Run(0.5f);
		Assert.Equal(new Vector3(0, 1, 1), jelly.transform.position);
		Step(KeyCode.L);
		Assert.Equal(new Vector3(1, 1, 1), jelly.transform.position);
		Clean();
	}

	[Fact]
	public void Camera_follows_zooms_and_flips_when_dragged_past_its_yaw_range()
	{
		Load();
		Tap(KeyCode.Minus);
		Tap(KeyCode.Minus);
		// Two zoom-out taps give a radius of 13, and after three seconds the camera sits about 13
		// from the jelly.
		Assert.Equal(13f, PlayGlobal.camera.radius, 3);
		Step(KeyCode.RightArrow);
		StandIn.Run(3f);
		Assert.Equal(13f, Vector3.Distance(PlayGlobal.camera.transform.position, jelly.transform.position), 1);
		for (var i = 0; i < 3; i++) Tap(KeyCode.Equals);
		Assert.Equal(10f, PlayGlobal.camera.radius, 3);
		var r = PlayGlobal.camera.transform.rotation;
		StandIn.Mouse(new Vector3(640, 360), true);
		// Drags right from the screen centre by 20 pixels a frame, at most 59 frames, until the
		// camera flips.
		for (var i = 1; i < 60 && !PlayGlobal.camera.flipped; i++)
		{
			StandIn.Mouse(new Vector3(640 + i * 20, 360), true);
			StandIn.Frame();
		}
		StandIn.Mouse(new Vector3(640, 360), false);
		StandIn.Frame();
		Assert.True(PlayGlobal.camera.flipped);
		// A flipped camera shows the environment's back.
		Assert.True(PlayGlobal.environment.back.activeSelf);
		Assert.NotEqual(r, PlayGlobal.camera.transform.rotation);
		Clean();
	}

	[Fact]
	public void Rotation_key_turns_gravity_a_quarter_and_switches_the_exit_off()
	{
		// The block at x 0 stops the jelly at x 1 once gravity points to -x, so it stays at
		// (1,1,0).
		layout = new[] { "BJ.E" };
		Load();
		// A real turn must add exactly one snapshot.
		var n = PlayGlobal.history.snapshots.Count;
		var turns = new List<object>();
		EventManager.AddListener(PlayGlobal.EVENT_ROTATE_CHANGE, o => turns.Add(o));
		Hold(KeyCode.Space, true);
		Assert.Equal(PlayLevel.State.Rotating, PlayGlobal.level.state);
		Assert.True(PlayGlobal.camera.GetComponent<PostProcessVolume>().profile.GetSetting<ChromaticAberration>().enabled.value);
		// The rotation panel's message with its placeholders filled by key labels.
		Assert.Equal("˒ ˓ TURN, Space DONE", ((PlayUIViewRotate)PlayGlobal.ui.views[2]).textRotateMessage.text);
		Tap(KeyCode.LeftArrow);
		StandIn.Run(1f);
		Assert.Equal(new Vector3(-1, 0, 0), ((Orientation)turns[turns.Count - 1]).down);
		Hold(KeyCode.Space, false);
		Assert.Equal(PlayLevel.State.Play, PlayGlobal.level.state);
		Assert.Equal(new Vector3(-1, 0, 0), PlayGlobal.level.orientation.down);
		Assert.Equal(n + 1, PlayGlobal.history.snapshots.Count);
		Assert.False(PlayGlobal.camera.GetComponent<PostProcessVolume>().profile.GetSetting<ChromaticAberration>().enabled.value);
		// Once gravity has turned, the exit is off and plays its deactivate clip.
		Assert.False(PlayGlobal.exit.GetComponent<TriggerExit>().active);
		Assert.True(PlayGlobal.exit.GetComponent<Animation>()["Exit Rays Deactivate"].enabled);
		StandIn.Run(1f);
		Assert.Equal(new Vector3(1, 1, 0), jelly.transform.position);
		Clean();
	}

	[Fact]
	public void View_mode_looks_from_the_roof_cycles_the_jellies_and_the_exit_and_returns()
	{
		Load();
		var u = PlayGlobal.ui;
		var swipes = 0;
		EventManager.AddListener(PlayGlobal.EVENT_UI_VIEW_SWIPE, o => swipes++);
		Press(u.buttonView);
		Assert.Equal(PlayCamera.Mode.View, PlayGlobal.camera.mode);
		Assert.Equal(PlayGlobal.camera.intro.transform, PlayGlobal.camera.target);
		// The centre of the cells: x from 0 to 2, y from floor 0 to row 1, z 0.
		Assert.Equal(new Vector3(1, 0.5f, 0), PlayGlobal.camera.target.position);
		Assert.True(Until(() => u.views[1].content.activeSelf && !u.views[0].content.activeSelf));
		// The switch button cycles from the level to the jelly, to the exit, and back to the
		// level.
		Press(u.buttonViewSwitch);
		Assert.Equal(jelly.transform, PlayGlobal.camera.target);
		Assert.Equal(4, jelly.GetComponentsInChildren<FallArrow>().Length);
		Press(u.buttonViewSwitch);
		Assert.Equal(PlayGlobal.exit.transform, PlayGlobal.camera.target);
		Press(u.buttonViewSwitch);
		Assert.Equal(PlayGlobal.camera.intro.transform, PlayGlobal.camera.target);
		// A 60-pixel drag made while in view mode counts as one swipe.
		StandIn.Mouse(new Vector3(640, 360), true);
		StandIn.Frame();
		StandIn.Mouse(new Vector3(700, 360), false);
		StandIn.Frame();
		Assert.Equal(1, swipes);
		Press(u.buttonPlay);
		Assert.Equal(PlayCamera.Mode.Follow, PlayGlobal.camera.mode);
		Assert.Equal(jelly.transform, PlayGlobal.camera.target);
		Assert.True(Until(() => u.views[0].content.activeSelf));
		Clean();
	}

	[Fact]
	public void Trigger_turns_the_camera_to_its_target_for_a_while()
	{
		// The trigger at x 1 is reached by one step right.
		layout = new[] { "JT.E" };
		Load();
		Step(KeyCode.RightArrow);
		Assert.True(Until(() => PlayGlobal.camera.mode == PlayCamera.Mode.Target, 1f));
		Assert.Equal("Level", PlayGlobal.camera.target.name);
		// The camera returns to following the jelly once the trigger's 1 s has passed.
		Assert.True(Until(() => PlayGlobal.camera.mode == PlayCamera.Mode.Follow, 1.2f));
		Assert.Equal(jelly.transform, PlayGlobal.camera.target);
		Clean();
	}

	[Fact]
	public void Falling_to_death_splats_takes_a_life_and_rewinds_to_safety()
	{
		layout = new[] { "J..E" };
		Load();
		GlobalReference.data.player.lives = 3;
		var saved = 0;
		EventManager.AddListener(PlayGlobal.EVENT_JELLY_SAVED, o => saved++);
		// After one step, turning gravity right leaves the jelly nothing to stop its fall, and it
		// dies.
		Step(KeyCode.RightArrow);
		Hold(KeyCode.Space, true);
		Tap(KeyCode.RightArrow);
		StandIn.Run(1f);
		Hold(KeyCode.Space, false);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_SAVE) != null, 5f));
		var d = (PlayDialog_Save)Dialog(PlayGlobal.DIALOGS_SAVE);
		Assert.True(jelly.dead);
		// The splat's particles sit under the camera until a frame after the save.
		Assert.NotNull(PlayGlobal.camera.GetComponentInChildren<ParticleSystem>());
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_SAVE) == null));
		// Reloading the saved data shows that the lost life, 3 down to 2, was written.
		GlobalReference.data.Load();
		Assert.Equal(2, GlobalReference.data.player.lives);
		Assert.Equal("2", d.textCount.text);
		Assert.False(jelly.dead);
		Assert.True(jelly.gameObject.activeSelf);
		// The rewind puts the jelly back where it stood before the fall, with gravity down again.
		Assert.Equal(new Vector3(1, 1, 0), jelly.transform.position);
		Assert.Equal(Vector3.down, PlayGlobal.level.orientation.down);
		Assert.Equal(1, saved);
		StandIn.Frame();
		Assert.Null(PlayGlobal.camera.GetComponentInChildren<ParticleSystem>());
		Clean();
	}

	[Fact]
	public void Undo_rewinds_moves_and_gravity_for_a_time_cookie_each()
	{
		// Step right takes the jelly to x 2; the left turn drops it back to x 1 against the block;
		// undo restores x 2 and down, and Backspace then restores x 1.
		layout = new[] { "BJ.E" };
		Splash();
		GlobalReference.data.player.undos = 2;
		Load();
		var u = PlayGlobal.ui.buttonUndo;
		Assert.Equal(3, PlayGlobal.level.undos);
		// The undo button stays hidden until there is a move to undo.
		Assert.False(u.gameObject.activeSelf);
		Step(KeyCode.RightArrow);
		Hold(KeyCode.Space, true);
		Tap(KeyCode.LeftArrow);
		StandIn.Run(1f);
		Hold(KeyCode.Space, false);
		Assert.True(Until(() => jelly.transform.position == new Vector3(1, 1, 0) && !jelly.busy));
		Assert.True(u.gameObject.activeSelf);
		// Two snapshots, one for the step and one for the turn.
		Assert.Equal("2", u.history.text);
		Assert.False(PlayGlobal.exit.GetComponent<TriggerExit>().active);
		Press(u);
		Assert.Equal(Vector3.down, PlayGlobal.level.orientation.down);
		Assert.True(PlayGlobal.exit.GetComponent<TriggerExit>().active);
		Assert.Equal(new Vector3(2, 1, 0), jelly.transform.position);
		Assert.Equal("2", u.count.text);
		Tap(KeyCode.Backspace);
		Assert.Equal(new Vector3(1, 1, 0), jelly.transform.position);
		// Two undos from three leave one, and the level counts two undos used.
		Assert.Equal(1, PlayGlobal.level.undos);
		Assert.Equal(2, PlayGlobal.level.statistics.undos);
		Assert.False(u.gameObject.activeSelf);
		// With no history left, Backspace uses no undo.
		Tap(KeyCode.Backspace);
		Assert.Equal(1, PlayGlobal.level.undos);
		Clean();
	}

	[Fact]
	public void Exit_rays_follow_gravity_and_a_win_flies_the_exit_to_the_camera_for_a_second()
	{
		layout = new[] { "J.E" };
		Load();
		var e = PlayGlobal.exit;
		Assert.True(e.GetComponent<TriggerExit>().active);
		Step(KeyCode.RightArrow);
		// A tap, not a step, because the jelly that reaches the exit is not expected to become
		// free again; frames run at 144 per second so the timing below can be measured.
		Tap(KeyCode.RightArrow);
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Completed, 1f, 1f / 144f));
		var t = Time.time;
		Assert.True(Until(() => e.model.transform.position != new Vector3(2, 1, 0), 1f, 1f / 144f));
		Assert.Null(Dialog(PlayGlobal.DIALOGS_RESULTS));
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_RESULTS) != null, 3f, 1f / 144f));
		// The results appear 1.2 to 1.3 s after the exit model starts to fly, with the model near
		// the camera.
		Assert.InRange(Time.time - t, 1.2f, 1.3f);
		Assert.True(Vector3.Distance(e.model.transform.position, PlayGlobal.camera.transform.position) < 3.5f);
		Clean();
	}

	[Fact]
	public void Results_save_the_progress_show_the_best_and_lead_to_the_map_or_a_replay()
	{
		layout = new[] { "J.E" };
		Splash();
		GlobalReference.data.player.undos = 2;
		Load();
		// Each round steps right and undoes it, using two of the three undos, so the player keeps
		// one.
		for (var i = 0; i < 2; i++)
		{
			Step(KeyCode.RightArrow);
			Tap(KeyCode.Backspace);
		}
		var r = Win();
		// The saved progress is found under the name "LEVEL 1" for level 2's data.
		var p = GlobalReference.data.player.Progression_FromName("LEVEL 1");
		Assert.Equal(3, p.stars);
		Assert.Equal(PlayGlobal.level.statistics.moves, p.moves);
		Assert.Equal(2, p.undos);
		Assert.Equal(1, GlobalReference.data.player.undos);
		Assert.True(PlayerPrefs.HasKey(DataManager.PLAYERPREFS_NAME));
		// A first result is a best; the replayed one below is not.
		Assert.True(r.best.activeSelf);
		Assert.Equal(p.moves.ToString(), r.textMoves.text);
		Assert.True(r.buttonSkip.gameObject.activeSelf);
		// The continue button appears only after the results have run.
		Assert.True(Until(() => r.buttonContinue.gameObject.activeSelf, 5f));
		Assert.True(r.stars[2].gameObject.activeSelf);
		Assert.Equal(Color.white, r.stars[2].color);
		Press(r.buttonContinue);
		Assert.Equal(new[] { "Map" }, loads);
		Replay();
		Step(KeyCode.RightArrow);
		r = Win(1);
		Assert.False(r.best.activeSelf);
		// Space shows the replay button.
		Tap(KeyCode.Space);
		Assert.True(r.buttonReplay.gameObject.activeSelf);
		Press(r.buttonReplay);
		// Replay reloads level 2, and Continue only the map.
		Assert.Equal(new[] { "Level_02" }, loads);
		Clean();
	}

	[Fact]
	public void Found_dish_is_kept_and_its_popup_leads_to_the_cafe_once_or_lets_the_results_go_on()
	{
		Load();
		var r = Win();
		// The dish is saved to the player's food as soon as the level is won.
		Assert.Contains(DataFood.Type.ProtonPie, GlobalReference.data.player.food);
		Assert.True(Until(() => Dialog("FOOD") != null, 5f));
		var f = (PlayDialog_Food)Dialog("FOOD");
		Assert.Equal("Proton Pie", f.textName.text);
		Assert.Equal("PROTON PIE", r.textIngredients.text);
		Assert.True(Until(() => PlayGlobal.dialogs.active == f));
		Press(f.buttonLater);
		Assert.True(Until(() => r.buttonContinue.gameObject.activeSelf, 3f));
		Assert.Null(Dialog("FOOD"));
		// Cleared so the replayed win finds the dish new again and the popup shows once more.
		GlobalReference.data.player.food.Clear();
		Replay();
		Win();
		Assert.True(Until(() => Dialog("FOOD") != null, 5f));
		Press(((PlayDialog_Food)Dialog("FOOD")).buttonCafe);
		Assert.Equal(new[] { "Kitchen" }, loads);
		Clean();
	}

	[Fact]
	public void Menu_shows_the_level_and_its_best_and_reloads_it()
	{
		chapter = 1;
		Splash();
		// 75 s shows as 1:15, with 2 stars and 9 moves, as the menu asserts below.
		GlobalReference.data.player.Progression_Set("LEVEL 1", 75f, 2, 0, 9, 0);
		Load();
		Tap(KeyCode.Escape);
		var m = (PlayDialog_Menu)Dialog(PlayGlobal.DIALOGS_MENU);
		Assert.Equal("2", m.textLevel.text);
		Assert.Equal("Jelly Bay", m.textLevelTitle.text);
		Assert.Equal("1:15", m.textTime.text);
		Assert.Equal("9", m.textMoves.text);
		Assert.Equal(new[] { true, true, false }, Array.ConvertAll(m.stars, o => o.activeSelf));
		Press(m.buttonReload);
		// Reload starts no load until the menu has closed.
		Assert.Empty(loads);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_MENU) == null));
		Assert.Equal(new[] { "Level_02" }, loads);
		Clean();
	}

	[Fact]
	public void Hud_counts_pastries_and_stars_and_offers_a_button_per_jelly_out()
	{
		// A pastry at x 1 in front of the first jelly, and a second jelly at z 1.
		layout = new[] { "JPE", "J..." };
		Load();
		var u = PlayGlobal.ui;
		Assert.Equal("0/1", u.textCollects.text);
		// Three empty stars until the pastry is collected; they turn full once it is.
		Assert.Equal("\uF006\uF006\uF006", u.textStars.text);
		Assert.False(u.collectsTick.activeSelf);
		var b = u.jellyContainer.GetComponentsInChildren<PlayUIJelly>();
		Assert.Equal(2, b.Length);
		// The selected jelly's button is full size and the other one smaller.
		Assert.Equal(Vector3.one, b[0].content.localScale);
		Assert.NotEqual(Vector3.one, b[1].content.localScale);
		var o = jelly;
		Step(KeyCode.RightArrow);
		Assert.Equal("1/1", u.textCollects.text);
		Assert.Equal("\uF005\uF005\uF005", u.textStars.text);
		Assert.True(u.collectsTick.activeSelf);
		Assert.True(u.particleCollects.isPlaying);
		Press(b[1]);
		Assert.Same(b[1].jelly, jelly);
		Assert.Equal(Vector3.one, b[1].content.localScale);
		Press(b[0]);
		Step(KeyCode.RightArrow);
		// The first jelly reaches the exit, its button goes away, and the other jelly becomes
		// selected.
		Assert.True(Until(() => o.home, 1f));
		Assert.Empty(u.jellyContainer.GetComponentsInChildren<PlayUIJelly>());
		Assert.Same(b[1].jelly, jelly);
		Clean();
	}

	[Fact]
	public void Panels_tween_open_anchored_to_the_screen_and_swap_at_once_while_rotating()
	{
		Load(pIntro: false);
		var v = PlayGlobal.ui.views;
		// Every panel is closed while the intro card is open.
		Assert.All(v, o => Assert.False(o.content.activeSelf));
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) == null && v[0].content.activeSelf));
		var a = v[0].content.GetComponentInChildren<UIScreenAnchor>();
		var p = PlayGlobal.ui.cameraUI.WorldToScreenPoint(a.transform.position);
		Assert.Equal(0f, p.x, 3);
		Assert.Equal(720f, p.y, 3);
		// Rotation swaps panels within the frame, without waiting for the tweens.
		Hold(KeyCode.Space, true);
		Assert.False(v[0].content.activeSelf);
		Assert.True(v[2].content.activeSelf);
		Hold(KeyCode.Space, false);
		Assert.True(v[0].content.activeSelf);
		Assert.False(v[2].content.activeSelf);
		Clean();
	}

	[Fact]
	public void Exit_refuses_a_jelly_short_of_stars_with_a_speech_bubble_that_closes_as_it_leaves()
	{
		// A pastry at (2,1,1) is left behind, so the exit refuses the jelly with the "MORE"
		// bubble.
		layout = new[] { "J.E", "..P" };
		Load();
		Step(KeyCode.RightArrow);
		Step(KeyCode.RightArrow);
		PlayUISpeech s = null;
		Assert.True(Until(() => (s = PlayGlobal.ui.GetComponentInChildren<PlayUISpeech>()) != null, 1f));
		Assert.False(jelly.home);
		Assert.Equal("MORE", s.text.text);
		// The bubble's background is the text's rendered size plus 160 by 115.
		Assert.Equal(new Vector2(s.text.renderedWidth + 160f, s.text.renderedHeight + 115f), s.background.dimensions);
		StandIn.Run(0.5f);
		Assert.Equal(PlayUISpeech.State.Open, s.GetType().GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s));
		Step(KeyCode.LeftArrow);
		// Unity's null test makes the destroyed bubble read as null.
		Assert.True(Until(() => s == null, 1f));
		Clean();
	}

	[Fact]
	public void Level_audio_takes_over_the_music_follows_the_volume_and_hands_it_back_on_leaving()
	{
		Load();
		var m = PlayGlobal.audio.music;
		Assert.Equal(0.5f, m.volume);
		Assert.Equal(0.8f, PlayGlobal.audio.sfx.volume);
		Assert.Contains(m.players, o => o.playing);
		// The level's music takes over, and the global music channel must stop within 3 s.
		Assert.True(Until(() => !Array.Exists(GlobalReference.audio.channelMusic.players, o => o.playing), 3f));
		EventManager.Call(GlobalReference.EVENT_VOLUME_MUSIC, 0.2f);
		Assert.Equal(0.2f, m.volume);
		Assert.Equal(0.2f, GlobalReference.audio.channelMusic.volume);
		var p = Array.Find(m.players, o => o.playing);
		var v = p._audio.volume;
		GlobalReference.game.Load("Map");
		Assert.Contains(GlobalReference.audio.channelMusic.players, o => o.playing);
		StandIn.Run(0.05f);
		// After leaving, the global music plays again while the level's player fades, to between
		// 70 and 90 percent of its volume within 0.05 s.
		Assert.InRange(p._audio.volume, v * 0.7f, v * 0.9f);
		Clean();
	}

	[Fact]
	public void Open_dialog_holds_the_game_keys_and_cancel_closes_the_menu()
	{
		layout = new[] { "J..E" };
		Load();
		Tap(KeyCode.Escape);
		Assert.NotNull(Dialog(PlayGlobal.DIALOGS_MENU));
		// With the menu open, only key layer 2 is read, so RightArrow must not move the jelly.
		Assert.Equal(InputKey.InputLayer.Layer2, InputManager.keyLayerMask);
		Tap(KeyCode.RightArrow);
		StandIn.Run(0.5f);
		Assert.Equal(new Vector3(0, 1, 0), jelly.transform.position);
		// Gives the menu more time before the second Escape.
		StandIn.Run(0.3f);
		Tap(KeyCode.Escape);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_MENU) == null, 1f));
		Assert.Equal(InputKey.InputLayer.All, InputManager.keyLayerMask);
		Step(KeyCode.RightArrow);
		Assert.Equal(new Vector3(1, 1, 0), jelly.transform.position);
		Clean();
	}

	[Fact]
	public void Jelly_space_level_lets_each_jelly_fall_along_the_frame_it_was_placed_in()
	{
		layout = new[] { "J..B" };
		jellySpace = true;
		// A quarter turn about z maps the jelly's down (0,-1,0) to (1,0,0), so it falls along +x
		// until the block at x 3 stops it at x 2.
		turn = Quaternion.AngleAxis(90f, Vector3.forward);
		Load();
		Assert.Equal(Vector3.right, jelly.orientation.down);
		Assert.True(Until(() => jelly.transform.position == new Vector3(2, 1, 0) && !jelly.falling, 3f));
		// The level's own gravity stays down.
		Assert.Equal(Vector3.down, PlayGlobal.level.orientation.down);
		Clean();
	}

	[Fact]
	public void Two_jellies_falling_to_death_at_once_cost_one_life()
	{
		layout = new[] { "J..E", "J..." };
		Load();
		GlobalReference.data.player.lives = 3;
		var saved = 0;
		EventManager.AddListener(PlayGlobal.EVENT_JELLY_SAVED, o => saved++);
		// Both jellies die in the same fall, but only one life and one save are spent, and both
		// return to y 1.
		Hold(KeyCode.Space, true);
		Tap(KeyCode.RightArrow);
		StandIn.Run(1f);
		Hold(KeyCode.Space, false);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_SAVE) != null, 5f));
		StandIn.Run(2f);
		Assert.Null(Dialog(PlayGlobal.DIALOGS_SAVE));
		Assert.Equal(2, GlobalReference.data.player.lives);
		Assert.Equal(1, saved);
		Assert.All(PlayGlobal.level.jellies.stack, o => Assert.Equal(1f, o.transform.position.y));
		Assert.Equal(Vector3.down, PlayGlobal.level.orientation.down);
		Assert.Null(PlayGlobal.camera.GetComponentInChildren<ParticleSystem>());
		Clean();
	}

	[Fact]
	public void Rotation_released_without_a_turn_changes_nothing_and_keeps_no_history()
	{
		Load();
		var n = PlayGlobal.history.snapshots.Count;
		var flips = 0;
		EventManager.AddListener(PlayGlobal.EVENT_FLIP_COMPLETE, o => flips++);
		Hold(KeyCode.Space, true);
		// Left then right ends where it began, so releasing changes nothing.
		Tap(KeyCode.LeftArrow);
		Tap(KeyCode.RightArrow);
		StandIn.Run(1f);
		Hold(KeyCode.Space, false);
		Assert.Equal(PlayLevel.State.Play, PlayGlobal.level.state);
		Assert.Equal(Vector3.down, PlayGlobal.level.orientation.down);
		Assert.Equal(n, PlayGlobal.history.snapshots.Count);
		Assert.Equal(0, flips);
		// A normal step must still work afterwards.
		Step(KeyCode.RightArrow);
		Clean();
	}

	[Fact]
	public void Results_skip_jumps_to_the_buttons_unless_a_dish_waits()
	{
		layout = new[] { "J.E" };
		Load();
		var r = Win();
		StandIn.Run(0.3f);
		// Without a dish, skip shows the buttons at once.
		Press(r.buttonSkip);
		Assert.True(r.buttonContinue.gameObject.activeSelf);
		Assert.False(r.buttonSkip.gameObject.activeSelf);
		Assert.Equal(Color.white, r.stars[2].color);
		// With a dish, skip leads to the dish popup instead of the buttons.
		layout = new[] { "JFE" };
		Replay();
		r = Win();
		StandIn.Run(0.3f);
		Press(r.buttonSkip);
		Assert.False(r.buttonContinue.gameObject.activeSelf);
		Assert.True(Until(() => Dialog("FOOD") != null, 5f));
		Clean();
	}

	[Fact]
	public void Settings_over_the_menu_take_the_cancel_key_first()
	{
		layout = new[] { "J..E" };
		Load();
		Tap(KeyCode.Escape);
		var m = (PlayDialog_Menu)Dialog(PlayGlobal.DIALOGS_MENU);
		StandIn.Run(0.3f);
		Press(m.buttonSettings);
		Assert.NotNull(GlobalReference.dialogs.GetActiveFromName(GlobalReference.DIALOGS_SETTINGS));
		StandIn.Run(0.3f);
		// The settings dialog above the menu closes first; the next Escape closes the menu.
		Tap(KeyCode.Escape);
		Assert.True(Until(() => GlobalReference.dialogs.GetActiveFromName(GlobalReference.DIALOGS_SETTINGS) == null, 1f));
		Assert.NotNull(Dialog(PlayGlobal.DIALOGS_MENU));
		StandIn.Run(0.3f);
		Tap(KeyCode.Escape);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_MENU) == null, 1f));
		Step(KeyCode.RightArrow);
		Clean();
	}

	[Fact]
	public void Undo_button_during_the_win_outro_leaves_the_jelly_home()
	{
		layout = new[] { "J.E" };
		Load();
		var o = jelly;
		Step(KeyCode.RightArrow);
		Step(KeyCode.RightArrow);
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Completed, 1f));
		var n = PlayGlobal.history.snapshots.Count;
		// Once the level is completed, undo must leave the jelly at home, add no snapshot, and let
		// the results still appear.
		Press(PlayGlobal.ui.buttonUndo);
		Assert.True(o.home);
		Assert.Equal(n, PlayGlobal.history.snapshots.Count);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_RESULTS) != null, 3f));
		Clean();
	}
}
