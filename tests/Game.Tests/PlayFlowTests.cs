using System;
using System.Collections.Generic;
using System.Reflection;
using BrivoMex;
using BrivoMex.Data;
using BrivoMex.Platforms;
using CymeLio.Dialogs;
using CymeLio.Localization;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

// A level played as the game plays it: the Play scene loads its parts, the intro flies, keys and buttons drive the
// level to its end.
public class PlayFlowTests : StandInTest
{
	// The level's row at y = 1 over a floor at y = 0, one string per z: J jelly, P pastry, F dish, E exit,
	// T a trigger that makes the camera look at the exit, . nothing.
	static string[] layout = { "JFE" };
	static int chapter;
	static readonly List<string> loads = new List<string>();

	public PlayFlowTests()
	{
		layout = new[] { "JFE" };
		chapter = 0;
		loads.Clear();
		errors.GetStringBuilder().Clear();
		Console.SetError(errors);
	}

	static readonly System.IO.StringWriter errors = new System.IO.StringWriter();

	// ---- building ----

	static GameObject Root(string pName)
	{
		var o = new GameObject(pName);
		o.SetActive(false);
		return o;
	}

	static GameObject Child(GameObject pParent, string pName, Vector3 pPosition = default)
	{
		var o = new GameObject(pName);
		o.transform.parent = pParent.transform;
		o.transform.localPosition = pPosition;
		return o;
	}

	static T Part<T>(GameObject pParent, string pName) where T : Component => Fill(Child(pParent, pName).AddComponent<T>());

	// Fills the component's empty references with children, as a scene holds them (arrays get three); the ones
	// bound at run time stay empty.
	static T Fill<T>(T p, int pDepth = 0) where T : Component
	{
		if (pDepth > 2) return p;
		for (var t = p.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				var e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (!typeof(Component).IsAssignableFrom(e) && e != typeof(GameObject) || f.IsDefined(typeof(HideInInspector))) continue;
				if (f.FieldType.IsArray)
				{
					if (((Array)f.GetValue(p)).Length > 0) continue;
					var a = Array.CreateInstance(e, 3);
					for (var i = 0; i < 3; i++) a.SetValue(Make(p.gameObject, f.Name + i, e, pDepth), i);
					f.SetValue(p, a);
				}
				else if ((f.GetValue(p) as UnityEngine.Object) == null) f.SetValue(p, Make(p.gameObject, f.Name, e, pDepth));
			}
		return p;
	}

	static object Make(GameObject pParent, string pName, Type pType, int pDepth)
	{
		var o = Child(pParent, pName);
		if (pType == typeof(GameObject)) return o;
		if (pType == typeof(Transform)) return o.transform;
		return Fill(o.AddComponent(pType), pDepth + 1);
	}

	static Animation Clips(GameObject pObject, params string[] pClips)
	{
		var r = pObject.AddComponent<Animation>();
		for (var i = 0; i < pClips.Length; i += 2)
			r.AddClip(new AnimationClip { name = pClips[i], length = 0.25f, events = pClips[i + 1] == null ? new AnimationEvent[0] : new[] { new AnimationEvent { time = 0.25f, functionName = pClips[i + 1] } } }, pClips[i]);
		return r;
	}

	static AudioChannel Channel(GameObject pParent, string pName)
	{
		var r = new AudioChannel { name = pName, players = new AudioPlayer[3] };
		for (var i = 0; i < 3; i++) r.players[i] = Child(pParent, pName + i).AddComponent<AudioPlayer>();
		return r;
	}

	static AudioPlayerClip Clip(string pName) => new AudioPlayerClip { name = pName, clip = AudioClip.Create(pName, 44100, 1, 44100, false) };

	static List<AudioPlayerClip> Clips(params string[] pNames) => new List<string>(pNames).ConvertAll(Clip);

	static T Dialog<T>(GameObject pHolder, string pUid) where T : Dialog
	{
		var o = Child(pHolder, pUid);
		Clips(o, "In", "Event_Opened", "Out", "Event_Closed");
		var r = Fill(o.AddComponent<T>());
		r.uid = pUid;
		return r;
	}

	// The persistent objects the splash scene leaves: data, audio, dialogs, platform, analytics, localizer.
	static void Splash()
	{
		CymeLio.Global.Init();
		StandIn.Asset("Localization/English", new LocalizerLanguage { strings = new List<LocalizerLanguage.LanguageKeyPair> { new("L2 TITLE", "Jelly Bay"), new("PLAY UI ROTATE", "<0> <1> TURN, <2> DONE"), new("FOOD TITLE PROTONPIE", "Proton Pie"), new("PLAY EXIT NOT ENOUGH 0", "MORE"), new("PLAY EXIT NOT ENOUGH 1", "MORE"), new("PLAY EXIT NOT ENOUGH 2", "MORE"), new("PLAY EXIT NOT ENOUGH 3", "MORE") } });
		var g = Root("Game");
		g.AddComponent<Game>();
		var d = g.AddComponent<DataManager>();
		d.jellies = new DataJellies { jellies = new[] { new DataJelly { type = Jelly.Type.Brain, canPush = true } } };
		d.kitchen = new DataKitchen { food = new List<DataFood> { new DataFood { type = DataFood.Type.ProtonPie } } };
		d.levels = new DataLevels { levels = new List<DataLevel> { new DataLevel("Play_Level_1") { name = "L1", undos = 1 }, new DataLevel("Play_Level_2") { name = "L2", index = 1, chapter = chapter, undos = 1 } } };
		g.AddComponent<PlatformServices>();
		g.AddComponent<AnalyticsManager>();
		g.AddComponent<Localizer>();
		var a = g.AddComponent<GlobalAudio>();
		a.channels = new List<AudioChannel> { Channel(g, "SFX"), Channel(g, "MUSIC") };
		a.clips = Clips("MUSIC", "CLICK", "COLLECT");
		var m = Child(g, "Dialogs").AddComponent<GlobalDialogs>();
		m.camera = m.gameObject.AddComponent<Camera>();
		m.eventNameOpen = GlobalReference.DIALOGS_OPEN;
		m.eventNameClose = GlobalReference.DIALOGS_CLOSE;
		Child(m.gameObject, "Blocker").AddComponent<DialogBlocker>();
		var h = Child(g, "Prefabs");
		h.SetActive(false);
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<GlobalDialog_Loading>(h, "LOADING") });
		g.SetActive(true);
		EventManager.AddListener(Game.EVENT_LOAD_START, o => loads.Add((string)o));
		foreach (var o in new[] { "Map", "Kitchen" }) StandIn.Scene(o, () => { });
		foreach (var o in new[] { "Play_Level_1", "Play_Level_2" }) StandIn.Scene(o, () => PlayScene(o));
		StandIn.Scene("Play_Dialogs", Dialogs);
		StandIn.Scene("Play_UI", UI);
		StandIn.Scene("Play_Level_1_Game", Level);
		StandIn.Scene("Play_Level_2_Game", Level);
	}

	static void PlayScene(string pName)
	{
		var r = Root(pName);
		r.AddComponent<Play>();
		var a = r.AddComponent<PlayAudio>();
		a.channels = new List<AudioChannel> { Channel(r, "SFX"), Channel(r, "MUSIC") };
		a.clips = Clips("MUSIC", "WIN", "REWIND");
		a.dropbags = new List<AudioDropbag> { new AudioDropbag { name = "SQUISH", clips = Clips("SQUISH 0") }, new AudioDropbag { name = "SPEECH", clips = Clips("SPEECH 0") } };
		r.AddComponent<HistoryManager>();
		r.SetActive(true);
	}

	static void Dialogs()
	{
		var r = Root("Dialogs");
		var m = r.AddComponent<PlayDialogs>();
		m.camera = r.AddComponent<Camera>();
		m.eventNameOpen = PlayGlobal.EVENT_DIALOGS_OPEN;
		m.eventNameClose = PlayGlobal.EVENT_DIALOGS_CLOSE;
		Child(r, "Blocker").AddComponent<DialogBlocker>();
		var h = Root("Prefabs");
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Intro>(h, PlayGlobal.DIALOGS_INTRO) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Menu>(h, PlayGlobal.DIALOGS_MENU) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Save>(h, PlayGlobal.DIALOGS_SAVE) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Results>(h, PlayGlobal.DIALOGS_RESULTS) });
		m.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Food>(h, "FOOD") });
		r.SetActive(true);
	}

	static void UI()
	{
		var r = Root("UI");
		var u = r.AddComponent<PlayUI>();
		u.cameraUI = r.AddComponent<Camera>();
		u.cameraUI.orthographic = true;
		u.views = new PlayUIView[] { Part<PlayUIViewPlay>(r, "Play"), Part<PlayUIView>(r, "View"), Part<PlayUIViewRotate>(r, "Rotate") };
		foreach (var o in u.views) o.tweenOpen.time = o.tweenClose.time = 0.2f;
		var a = Child(u.views[0].content, "Anchor").AddComponent<UIScreenAnchor>();
		a.cameraUI = u.cameraUI;
		a.anchor = new Vector2(0, 1);
		var h = Root("Prefabs");
		u.jellySource = Part<PlayUIJelly>(h, "Jelly").gameObject;
		var s = Child(h, "Speech");
		Clips(s, "Speech Open", "Event_Opened", "Speech Close", "Event_Closed");
		u.speechSource = Fill(s.AddComponent<PlayUISpeech>()).gameObject;
		Fill(u);
		r.SetActive(true);
	}

	static void Level()
	{
		var r = Root("Level");
		var g = r.AddComponent<PlayGame>();
		r.AddComponent<PlayLevel>();
		var jm = r.AddComponent<JellyManager>();
		r.AddComponent<BlockManager>();
		r.AddComponent<TriggerManager>();
		r.AddComponent<InteractableManager>();
		r.AddComponent<CollectManager>();
		var h = Root("Prefabs");
		var arrow = Part<FallArrow>(h, "Arrow").gameObject;
		var splat = Child(h, "Splat");
		splat.AddComponent<ParticleSystem>();
		var intro = Child(r, "Intro").AddComponent<PlayIntro>();
		var c = Child(r, "Camera", new Vector3(0, 4, -10));
		c.tag = "MainCamera";
		c.AddComponent<Camera>();
		c.AddComponent<PostProcessLayer>();
		c.AddComponent<PostProcessVolume>();
		intro.localCamera = c.AddComponent<PlayCamera>();
		intro.waypoints.Add(new Orientation3D(new Vector3(1, 8, -4), Quaternion.identity));
		intro.totalTime = 1f;
		intro.pauseAtEndTime = intro.returnToPlayerTime = 0.5f;
		Part<BrivoMex.Environment>(r, "Environment");
		for (var z = 0; z < layout.Length; z++)
			for (var x = 0; x < layout[z].Length; x++)
			{
				Child(r, "Block", new Vector3(x, 0, z)).AddComponent<Block>();
				var p = new Vector3(x, 1, z);
				switch (layout[z][x])
				{
					case 'J':
						var j = Child(r, "Jelly", p);
						j.AddComponent<GridObject>().dynamic = true;
						var b = j.AddComponent<Jelly_Brain>();
						b.assetBrain = Child(j, "Brain");
						b.assetJelly = Child(j, "Body");
						b.assetJelly.AddComponent<SkinnedMeshRenderer>();
						foreach (var n in new[] { "-X_Y_Z", "-X_-Y_Z", "-X_Y_-Z", "-X_-Y_-Z", "X_Y_Z", "X_-Y_Z", "X_Y_-Z", "X_-Y_-Z" }) Child(b.assetJelly, "Bone_" + n);
						b.particlesSelect = Child(j, "Select").AddComponent<ParticleSystem>();
						b.particlesSplat = splat;
						b.sourceFallArrow = arrow;
						b.localAnimator = j.AddComponent<Animator>();
						b.moveCurve = b.moveCurveY = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
						b.moveCurveBob = new AnimationCurve(new Keyframe(0, 0));
						if (jm.jelly == null) jm.jelly = b;
						break;
					case 'P':
					case 'F':
						var k = Child(r, "Collect", p);
						var a = Clips(Child(k, "Asset"), "Idle", null);
						var co = k.AddComponent<Collect>();
						co.asset = a.gameObject;
						co.animationDefaultName = "Idle";
						co.type = layout[z][x] == 'P' ? DataCollect.Type.Pastry : DataCollect.Type.Food;
						co.food = DataFood.Type.ProtonPie;
						Fill(co);
						Fill(k.AddComponent<TriggerCollect>());
						break;
					case 'E':
						var e = Child(r, "Exit", p);
						Clips(e, "Exit Rays Retract", "Event_Animation_Rays", "Exit Rays Activate", null, "Exit Rays Deactivate", null);
						Fill(e.AddComponent<TriggerExit>());
						Fill(e.AddComponent<PlayExit>());
						break;
					case 'T':
						var t = Child(r, "Look", p).AddComponent<Trigger>();
						t.cameraTarget = new Trigger.CameraTarget { time = 1f, enter = true, target = r.transform };
						break;
				}
			}
		r.SetActive(true);
	}

	// ---- driving ----

	static bool Until(Func<bool> pDone, float pSeconds = 10f, float pDelta = 1f / 60f)
	{
		for (var t = 0f; t < pSeconds && !pDone(); t += pDelta) StandIn.Frame(pDelta);
		return pDone();
	}

	// Loads the level and plays its intro through.
	static void Load(string pScene = "Play_Level_2", bool pIntro = true)
	{
		Splash();
		StandIn.Frame();
		SceneManager.LoadScene(pScene);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) != null));
		if (pIntro) Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Play && Dialog(PlayGlobal.DIALOGS_INTRO) == null));
	}

	static Dialog Dialog(string pUid) => PlayGlobal.dialogs == null ? null : PlayGlobal.dialogs.GetActiveFromName(pUid);

	static void Press(InputColliderTouchButton pButton)
	{
		pButton.Input_Pressed();
		pButton.Input_Released();
	}

	static void Hold(KeyCode pKey, bool pDown)
	{
		StandIn.Key(pKey, pDown);
		StandIn.Frame();
	}

	static Jelly jelly => PlayGlobal.level.jellies.jelly;

	static void Step(KeyCode pKey)
	{
		var o = jelly;
		var p = o.transform.position;
		Tap(pKey);
		Assert.True(Until(() => !o.busy && o.transform.position != p, 2f));
		StandIn.Run(0.1f);
	}

	// Nothing the frames ran threw.
	static void Clean()
	{
		System.IO.File.AppendAllText("/tmp/pf_err.txt", errors.ToString());
		Assert.DoesNotContain("Exception", errors.ToString());
	}

	// ---- jobs ----

	[Fact]
	public void Level_scene_loads_its_parts_and_leaving_clears_the_registry()
	{
		Load(pIntro: false);
		foreach (var o in new[] { "Play_Dialogs", "Play_UI", "Play_Level_2_Game" }) Assert.True(SceneManager.GetSceneByName(o).isLoaded);
		Assert.NotNull(PlayGlobal.exit);
		SceneManager.LoadScene("Map");
		StandIn.Run(0.1f);
		Assert.Null(PlayGlobal.level);
		Assert.Null(PlayGlobal.exit);
		Clean();
	}

	[Fact]
	public void Begin_shows_the_hud_selects_the_jelly_and_opens_the_intro_card()
	{
		chapter = 1;
		Load(pIntro: false);
		Assert.Equal(InputKey.InputLayer.Layer2, InputManager.keyLayerMask);
		Assert.Equal("0/0", PlayGlobal.ui.textCollects.text);
		Assert.True(jelly.particlesSelect.isPlaying);
		Assert.Equal(jelly.transform, PlayGlobal.camera.target);
		var o = (PlayDialog_Intro)Dialog(PlayGlobal.DIALOGS_INTRO);
		Assert.Equal("JELLY BAY", o.textTitle.text);
		Assert.Equal("CHAPTER 2, LEVEL 2", o.textChapterIndex.text);
		Clean();
	}

	[Fact]
	public void Intro_flies_the_waypoints_then_begins_the_level()
	{
		Load(pIntro: false);
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Intro));
		Assert.True(Until(() => PlayGlobal.camera.transform.position == new Vector3(1, 8, -4)));
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Play));
		Assert.Equal(PlayCamera.Mode.Follow, PlayGlobal.camera.mode);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) == null && PlayGlobal.ui.views[0].content.activeSelf));
		Assert.Equal(InputKey.InputLayer.All, InputManager.keyLayerMask);
		Assert.Equal(PlayUIView.Type.Play, PlayGlobal.ui.GetType().GetField("view", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlayGlobal.ui));
		Clean();
	}

	[Fact]
	public void Intro_skips_on_the_button_or_the_select_key()
	{
		Load(pIntro: false);
		Assert.True(Until(() => PlayGlobal.level.state == PlayLevel.State.Intro));
		Press(((PlayDialog_Intro)Dialog(PlayGlobal.DIALOGS_INTRO)).buttonSkip);
		Assert.Equal(PlayLevel.State.Play, PlayGlobal.level.state);
		Assert.Equal(PlayCamera.Mode.Follow, PlayGlobal.camera.mode);
		Assert.True(Until(() => Dialog(PlayGlobal.DIALOGS_INTRO) == null));
		SceneManager.LoadScene("Play_Level_2");
		Assert.True(Until(() => PlayGlobal.level != null && PlayGlobal.level.state == PlayLevel.State.Intro));
		Tap(KeyCode.Space);
		Assert.Equal(PlayLevel.State.Play, PlayGlobal.level.state);
		Clean();
	}
}
