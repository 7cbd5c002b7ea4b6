using System;
using BrivoMex;
using BrivoMex.Data;
using CymeLio;
using CymeLio.Localization;
using TMPro;
using UnityEngine;

// A small Play scene built in a test as the game holds it: the persistent Game (Global, Game, DataManager, GlobalAudio,
// Localizer), the Play parts (PlayAudio, HistoryManager, PlayIntro, PlayCamera, PlayGame, PlayUI, PlayDialogs,
// TutorialManager) and the level (the four managers, PlayLevel, CollectManager, Environment), then the level's things
// at integer cells, y up (floor blocks at y = 0, jellies and crates at y = 1). Everything is built asleep under `root`
// with its fields set as the scene sets them; Load wakes it as loading the scene does.
public class Level
{
	public readonly GameObject root, prefabs;
	public readonly DataManager data;
	public readonly PlayCamera camera;
	public readonly PlayUI ui;
	public readonly JellyManager jellies;
	public PlayLevel level => PlayGlobal.level;
	readonly GameObject arrow, laser;

	// The persistent Game awake (as Splash leaves it), and the Play scene of the level `pScene` asleep.
	public Level(string pScene = "")
	{
		Global.Init();
		var game = Go("Game", null, Vector3.zero, false);
		game.AddComponent<Game>();
		data = game.AddComponent<DataManager>();
		data.jellies = new DataJellies { jellies = new DataJelly[6] };
		for (var i = 0; i < 6; i++) data.jellies.jellies[i] = new DataJelly { name = ((Jelly.Type)i).ToString(), type = (Jelly.Type)i, color = new Color(i / 6f, 1, 1 - i / 6f) };
		data.levels = new DataLevels { levels = new() { new DataLevel(pScene) { name = "TEST", undos = 3 } } };
		Audio<GlobalAudio>(game);
		var language = new LocalizerLanguage();
		foreach (var o in new[] { "PLAY EXIT NOT ENOUGH ", "PLAY EXIT TREASURE " })
			for (var i = 0; i < 4; i++) language.strings.Add(new LocalizerLanguage.LanguageKeyPair(o + i, o.Trim()));
		StandIn.Asset("Localization/English", language);
		game.AddComponent<Localizer>();
		game.SetActive(true);

		root = Go("Play", null, Vector3.zero, false);
		prefabs = Go("Prefabs", root.transform, Vector3.zero, false);
		Audio<PlayAudio>(root).dropbags.AddRange(new[] { Dropbag("SQUISH", Clip("squish", 0.1f)), Dropbag("SPEECH") });
		Part<HistoryManager>(root, "History");
		var intro = Part<PlayIntro>(root, "Intro");
		camera = Part<PlayCamera>(root, "Camera");
		camera.tag = "MainCamera";
		camera.gameObject.AddComponent<Camera>();
		intro.localCamera = camera;
		intro.yawOffset = 30;
		Part<PlayGame>(root, "PlayGame");
		ui = UI();
		var dialogs = Part<PlayDialogs>(root, "Dialogs");
		dialogs.camera = ui.cameraUI;
		dialogs.eventNameOpen = "DIALOGS_OPEN";
		dialogs.eventNameClose = "DIALOGS_CLOSE";
		Part<CymeLio.Dialogs.DialogBlocker>(dialogs.gameObject, "Blocker");
		Part<TutorialManager>(root, "Tutorials");
		jellies = Part<JellyManager>(root, "Jellies");
		Part<BlockManager>(root, "Blocks");
		Part<TriggerManager>(root, "Triggers");
		Part<InteractableManager>(root, "Interactables");
		Part<PlayLevel>(root, "Level");
		Part<CollectManager>(root, "Collects");
		var environment = Part<BrivoMex.Environment>(root, "Environment");
		environment.lights = Go("Lights", environment.transform);
		environment.front = Go("Front", environment.transform);
		environment.back = Go("Back", environment.transform);
		environment.environmentMap = new Cubemap();

		arrow = Go("FallArrow", prefabs.transform);
		var a = arrow.AddComponent<FallArrow>();
		a.assetGood = Go("Good", arrow.transform);
		a.assetBad = Go("Bad", arrow.transform);
		var l = Part<Laser>(prefabs, "Laser");
		l.content = Part<MeshFilter>(l.gameObject, "Content").gameObject;
		l.content.GetComponent<MeshFilter>().mesh.vertices = new Vector3[4];
		l.particlesStart = Part<ParticleSystem>(l.gameObject, "Start");
		l.particlesEnd = Part<ParticleSystem>(l.gameObject, "End");
		laser = l.gameObject;
	}

	// Wakes the scene as loading does, raises Scene_Loaded, lets PlayGame begin, then starts play as the intro's end does
	// (unless pIntro: the scene's INTRO dialog plays, and its end or skip begins the level).
	public void Load(bool pIntro = false)
	{
		root.SetActive(true);
		StandIn.Frame();
		EventManager.Call("Scene_Loaded");
		StandIn.Run(0.2f);
		if (!pIntro) level.Begin();
		StandIn.Frame();
	}

	// A press and release of the mouse on the screen point of a world position.
	public void Click(Vector3 pWorld)
	{
		var p = camera.GetComponent<Camera>().WorldToScreenPoint(pWorld);
		StandIn.Mouse(p, true);
		StandIn.Frame();
		StandIn.Mouse(p, false);
		StandIn.Frame();
	}

	// A new object named pName under pParent (the scene root when null) at the local position, active unless told.
	public GameObject Go(string pName, Transform pParent = null, Vector3 pPosition = default, bool pActive = true)
	{
		var r = new GameObject(pName);
		r.SetActive(pActive);
		if (pParent != null || root != null) r.transform.SetParent(pParent ?? root.transform, false);
		r.transform.localPosition = pPosition;
		return r;
	}

	// A child of pParent named pName holding a new T.
	public T Part<T>(GameObject pParent, string pName, Vector3 pPosition = default) where T : Component => Go(pName, pParent.transform, pPosition).AddComponent<T>();

	// An object of the level at the cell holding a new T (its required components come along).
	public T At<T>(int x, int y, int z) where T : Component => Part<T>(root, typeof(T).Name, new Vector3(x, y, z));

	// A block of type T at the cell, with an asset to show and a collider to tap; BlockManager puts it in the grid.
	public T Block<T>(int x, int y, int z) where T : Block
	{
		var r = At<T>(x, y, z);
		r.asset = Part<MeshRenderer>(r.gameObject, "Asset").gameObject;
		r.gameObject.AddComponent<BoxCollider>();
		if (r is BlockHideable h)
		{
			h.animationOpen = Part<Tweener>(r.gameObject, "Open").id = "Open";
			h.animationClose = Part<Tweener>(r.gameObject, "Close").id = "Close";
		}
		if (r is BlockMovable m) m.data = r.gameObject.AddComponent<BlockMovable_Data>();
		if (r is BlockComputer c)
		{
			c.data = r.gameObject.AddComponent<BlockComputer_Data>();
			c.activityLights = Part<ParticleSystem>(r.gameObject, "Lights");
			c.activityAnimation = r.gameObject.AddComponent<Animation>();
		}
		return r;
	}

	// Plain blocks filling the box of cells from (x0, y0, z0) to (x1, y1, z1).
	public void Blocks(int x0, int y0, int z0, int x1, int y1, int z1)
	{
		for (var x = x0; x <= x1; x++) for (var y = y0; y <= y1; y++) for (var z = z0; z <= z1; z++) Block<Block>(x, y, z);
	}

	// A jelly of the type at the cell with its model, bones, particles and fall arrows; the first is the selected one.
	public Jelly Jelly(Jelly.Type pType, int x, int y, int z)
	{
		var g = Go(pType.ToString(), root.transform, new Vector3(x, y, z));
		g.layer = JellyManager.LAYER;
		g.AddComponent<GridObject>().dynamic = true;
		var r = (Jelly)g.AddComponent(BrivoMex.Jelly.TYPE_CLASS[(int)pType]);
		g.AddComponent<BoxCollider>();
		r.assetJelly = Go("Asset", g.transform);
		Part<SkinnedMeshRenderer>(r.assetJelly, "Mesh");
		foreach (var s in new[] { "-X_Y_Z", "-X_-Y_Z", "-X_Y_-Z", "-X_-Y_-Z", "X_Y_Z", "X_-Y_Z", "X_Y_-Z", "X_-Y_-Z" })
		{
			var v = s.Split('_');
			Go("Bone_" + s, r.assetJelly.transform, new Vector3(Sign(v[0]), Sign(v[1]), Sign(v[2])) * 0.4f);
		}
		r.assetBrain = Go("Brain", g.transform);
		r.particlesSelect = Part<ParticleSystem>(g, "Select");
		r.specialParticles = Part<ParticleSystem>(g, "Special");
		r.particlesSplat = Part<ParticleSystem>(prefabs, "Splat").gameObject;
		r.sourceFallArrow = arrow;
		r.localAnimator = g.AddComponent<Animator>();
		r.moveCurve = r.moveCurveY = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		if (r is Jelly_Bianca b)
		{
			b.assetStuck = Go("Stuck", g.transform);
			b.particlesSpecial = Part<ParticleSystem>(g, "Stick");
		}
		if (r is Jelly_Brawn w) w.particlesSpecial = Part<ParticleSystem>(g, "Lift");
		if (jellies.jelly == null) jellies.jelly = r;
		return r;
	}

	// A pushable crate at the cell; pStates gives it models for its states (Normal, Impailed, Dead), so spikes impale it.
	public Interactable Crate(int x, int y, int z, bool pTreasure = false, bool pStates = false)
	{
		var g = Go(pTreasure ? "Treasure" : "Crate", root.transform, new Vector3(x, y, z));
		g.AddComponent<GridObject>();
		g.AddComponent<TriggerAffector>();
		var r = g.AddComponent<Interactable>();
		r.audioBreak = "BREAK";
		if (pStates) r.states = new[] { Go("Normal", g.transform), Go("Impailed", g.transform), Go("Dead", g.transform) };
		if (pTreasure) g.AddComponent<Treasure>();
		return r;
	}

	// A trigger of type T watching its own cell, with what its type needs (exit: PlayExit; portal: a marker to move...).
	public T Trigger<T>(int x, int y, int z) where T : Trigger
	{
		var r = At<T>(x, y, z);
		var g = r.gameObject;
		if (r is TriggerButton b)
		{
			var a = g.AddComponent<Animation>();
			foreach (var o in new[] { "Button Down", "Button Up" }) a.AddClip(new AnimationClip { length = 0.5f }, o);
			b.data = g.AddComponent<TriggerButton_Data>();
		}
		if (r is TriggerExit e)
		{
			e.particlesHome = Part<ParticleSystem>(g, "Home");
			g.AddComponent<Animation>();
			g.AddComponent<PlayExit>().model = Go("Model", g.transform);
		}
		if (r is TriggerPortal p)
		{
			p.marker = Part<ParticleSystem>(g, "Marker").gameObject;
			p.particlesAction = Part<ParticleSystem>(g, "Action");
			p.rays = Part<MeshFilter>(g, "Rays").gameObject;
		}
		if (r is TriggerSaw s) s.blade = Go("Blade", g.transform).transform;
		if (r is TriggerCollect)
		{
			var c = g.AddComponent<Collect>();
			c.asset = Go("Asset", g.transform);
			c.asset.AddComponent<Animation>().AddClip(new AnimationClip { length = 1 }, c.animationDefaultName = "Idle");
			c.particlesCollect = Part<ParticleSystem>(g, "Collect");
			c.particlesSparkel = Part<ParticleSystem>(g, "Sparkle");
		}
		if (r is TriggerTutorial t)
		{
			t.tutorial = new TutorialDialogSource { uid = "TUTORIAL", source = Dialog<Tutorial>("TUTORIAL") };
			t.showCount = 1;
		}
		return r;
	}

	// A dialog source (kept asleep) with its In and Out animations, whose ends tell it it has opened or closed.
	public T Dialog<T>(string pUid) where T : CymeLio.Dialogs.Dialog
	{
		var r = Part<T>(prefabs, pUid);
		r.uid = pUid;
		var a = r.gameObject.AddComponent<Animation>();
		foreach (var (n, e) in new[] { ("In", "Event_Opened"), ("Out", "Event_Closed") })
			a.AddClip(new AnimationClip { length = 0.2f, events = new[] { new AnimationEvent { time = 0.2f, functionName = e } } }, n);
		return r;
	}

	// A marker of a path (moving block, robot) at the cell, reached at pSpeed cells a second, left after pInterval s.
	public MarkerMove Marker(int x, int y, int z, float pSpeed = 2, float pInterval = 0) =>
		new MarkerMove { marker = At<Marker>(x, y, z), speed = pSpeed, interval = pInterval };

	// A laser emitter under pParent (a block of its own at the cell when null) firing along pDirection; state On.
	public LaserEmitter Emitter(int x, int y, int z, Vector3 pDirection, GameObject pParent = null)
	{
		pParent ??= Block<Block>(x, y, z).gameObject;
		var r = Part<LaserEmitter>(pParent, "Emitter");
		r.transform.rotation = Quaternion.LookRotation(pDirection);
		r.owner = pParent.GetComponent<GridObject>();
		r.laserSource = laser.GetComponent<Laser>();
		r.color = new Color(1, 0, 0, 1);
		r.state = LaserEmitter.State.On;
		r.chargeTimeTotal = r.killTimeTotal = 0.5f;
		return r;
	}

	// A mirror block at the cell whose surface (a thin box through the cell's centre) faces pNormal.
	public LaserReflector Reflector(int x, int y, int z, Vector3 pNormal)
	{
		var r = Block<Block>(x, y, z).gameObject.AddComponent<LaserReflector>();
		r.surface = Part<BoxCollider>(r.gameObject, "Surface");
		r.surface.size = new Vector3(1.5f, 1, 0.02f);
		r.normal = r.surface.transform;
		r.normal.rotation = Quaternion.LookRotation(pNormal);
		return r;
	}

	// A filter at the cell cycling through the types, pInterval s each, with its disco ball (laser off) at (dx, dy, dz).
	public Filter Filter(int x, int y, int z, int dx, int dy, int dz, float pInterval, params Jelly.Type[] pTypes)
	{
		var r = At<Filter>(x, y, z);
		r.planes = Part<MeshFilter>(r.gameObject, "Planes").gameObject;
		r.planes.GetComponent<MeshFilter>().mesh.vertices = new Vector3[4];
		r.states = Array.ConvertAll(pTypes, o => new FilterState { type = o, interval = pInterval });
		r.discoball = At<DiscoBall>(dx, dy, dz);
		Emitter(dx, dy, dz, Vector3.down, r.discoball.gameObject).state = LaserEmitter.State.Off;
		return r;
	}

	// A robot at the cell looking along pForward, patrolling the markers, with its laser (off until it sees a jelly).
	public Robot Robot(int x, int y, int z, Vector3 pForward, params MarkerMove[] pMarkers)
	{
		var r = At<Robot>(x, y, z);
		r.transform.rotation = Quaternion.LookRotation(pForward);
		r.markers = pMarkers;
		r.laser = Emitter(x, y, z, pForward, r.gameObject);
		r.laser.state = LaserEmitter.State.Off;
		return r;
	}

	static float Sign(string p) => p[0] == '-' ? -1 : 1;

	static AudioPlayerClip Clip(string pName, float pLength) => new AudioPlayerClip { name = pName, clip = AudioClip.Create(pName, (int)(pLength * 44100), 1, 44100, false) };

	static AudioDropbag Dropbag(string pName, params AudioPlayerClip[] pClips) => new AudioDropbag { name = pName, clips = new(pClips) };

	// An audio manager with MUSIC and SFX channels of a few players each and a MUSIC clip.
	T Audio<T>(GameObject pParent) where T : AudioManager
	{
		var r = Part<T>(pParent, typeof(T).Name);
		foreach (var o in new[] { "MUSIC", "SFX" })
			r.channels.Add(new AudioChannel { name = o, players = Array.ConvertAll(new int[4], i => Part<AudioPlayer>(r.gameObject, o)) });
		r.clips.Add(Clip("MUSIC", 60));
		return r;
	}

	// The HUD: its buttons, texts, a portrait source per jelly, a speech bubble source and the Play, View and Rotate views.
	PlayUI UI()
	{
		var r = Part<PlayUI>(root, "UI");
		var g = r.gameObject;
		r.cameraUI = Part<Camera>(g, "CameraUI");
		r.cameraUI.orthographic = true;
		r.buttonUndo = Part<PlayUIUndo>(g, "Undo");
		r.buttonUndo.count = Part<TextMeshPro>(r.buttonUndo.gameObject, "Count");
		r.buttonUndo.history = Part<TextMeshPro>(r.buttonUndo.gameObject, "History");
		r.buttonMenu = Part<InputColliderTouchButton>(g, "Menu");
		r.buttonView = Part<InputColliderTouchButton>(g, "View");
		r.buttonPlay = Part<InputColliderTouchButton>(g, "Play");
		r.buttonFlip = Part<InputColliderTouchButton>(g, "Flip");
		r.buttonViewSwitch = Part<InputColliderTouchButton>(g, "ViewSwitch");
		r.buttonCloseRotate = Part<InputColliderTouchButton>(g, "CloseRotate");
		r.textCollects = Part<TextMeshPro>(g, "Collects");
		r.textStars = Part<TextMeshPro>(g, "Stars");
		r.collectsTick = Go("Tick", g.transform);
		r.particleCollects = Part<ParticleSystem>(g, "Particles");
		r.jellyContainer = Go("Jellies", g.transform);
		var j = Part<PlayUIJelly>(prefabs, "Portrait");
		j.background = Part<tk2dSprite>(j.gameObject, "Background");
		j.brain = Part<tk2dSprite>(j.gameObject, "Brain");
		j.selected = Part<ParticleSystem>(j.gameObject, "Selected");
		j.content = j.transform;
		r.jellySource = j.gameObject;
		var s = Part<PlayUISpeech>(prefabs, "Speech");
		s.gameObject.AddComponent<Animation>();
		s.content = s.gameObject;
		s.text = Part<TextMeshPro>(s.gameObject, "Text");
		s.background = Part<tk2dSlicedSprite>(s.gameObject, "Background");
		r.speechSource = s.gameObject;
		r.views = new PlayUIView[3];
		for (var i = 0; i < 3; i++)
		{
			var v = r.views[i] = Part<PlayUIView>(g, ((PlayUIView.Type)i).ToString());
			v.content = Go("Content", v.transform);
			v.tweenOpen = Part<Tweener>(v.gameObject, "Open");
			v.tweenClose = Part<Tweener>(v.gameObject, "Close");
		}
		return r;
	}
}
