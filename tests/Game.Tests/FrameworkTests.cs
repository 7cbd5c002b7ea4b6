/*
 * Exercises the framework's scenes and bundles, dialogs, localization, loadables, cursor input,
 * animation actions, GameObject actions, deferred calls and events by driving the StandIn runtime
 * with Frame and Run. Shared helpers build objects the way a scene would: a component is added to
 * an inactive GameObject, its fields are filled, and only then is the object activated, so Awake
 * sees them. Assets and scene builders are registered with StandIn before the code under test asks
 * for them. Listen captures event traffic into plain lists that the asserts compare. The
 * constructor clears the static bundle registry and deferred-call queue before each test body
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CymeLio;
using CymeLio.Animations;
using CymeLio.Bundles;
using CymeLio.Dialogs;
using CymeLio.Input;
using CymeLio.Loadable;
using CymeLio.Localization;
using CymeLio.Scenes;
using TMPro;
using UnityEngine;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

// The framework's parts as the game's scenes hold them: scenes and bundles, dialogs, localization, loadables,
// cursors, animation and GameObject actions, deferred calls.
public class FrameworkTests : StandInTest
{
	/// <summary>
	/// Holder for every prefab a test makes; null until Prefab first needs it, then kept inactive.
	/// </summary>
	GameObject assets;

	// The bundle registry and the deferred calls are static: each test starts without them.
	public FrameworkTests()
	{
		// Runs before each test body, because BundleManager.Get would otherwise return bundles
		// that an earlier test registered.
		BundleManager.Flush();
		OOPManager.Flush();
	}

	// A prefab: held under an inactive object, so it never runs itself, as an asset would not.
	GameObject Prefab(string pName)
	{
		// xUnit builds a new class instance for each test, so each test gets its own holder.
		if (assets == null)
		{
			assets = new GameObject("Assets");
			// An inactive parent makes every child inactive in the hierarchy, so components on a
			// prefab get no Awake or Update until the prefab is instantiated.
			assets.SetActive(false);
		}
		var r = new GameObject(pName);
		r.transform.SetParent(assets.transform);
		return r;
	}

	// Built inactive with its fields set as the scene holds them, then activated so Awake sees them.
	static T Build<T>(string pName, Action<T> pSet = null, Transform pParent = null) where T : Component
	{
		var o = new GameObject(pName);
		// Deactivating before AddComponent defers Awake and OnEnable until SetActive(true), after
		// pSet has filled the fields; on an active object, Awake would see default values.
		o.SetActive(false);
		// Parenting happens while the object is still inactive, so Awake already sees its parent.
		if (pParent != null) o.transform.SetParent(pParent);
		var r = o.AddComponent<T>();
		pSet?.Invoke(r);
		o.SetActive(true);
		return r;
	}

	/// <summary>
	/// Records each argument raised on the event, in call order. The listener is never removed, so
	/// it records until the test ends.
	/// </summary>
	static List<object> Listen(string pEvent)
	{
		var r = new List<object>();
		EventManager.AddListener(pEvent, r.Add);
		return r;
	}

	/// <summary>
	/// autoLoad starts as an empty list so tests can Add items without a null check; other fields
	/// keep their initial values.
	/// </summary>
	static Bundle MakeBundle(string pName, Bundle.LoadPathway pWay, params string[] pPaths) =>
		new Bundle { name = pName, loadPathway = pWay, paths = pPaths, autoLoad = new List<BundleAutoLoadItem>() };

	/// <summary>
	/// pWeight is the bundle's share of scene progress; pTimeOut 0 is used by every test except the
	/// one that checks timeouts.
	/// </summary>
	static SceneBundle Load(Bundle pBundle, float pWeight, float pTimeOut = 0) => new SceneBundle(pBundle, pWeight, true, false, pTimeOut);

	// A bundle file in the streaming assets: one asset path a line.
	static string Streaming(string pName, string pText)
	{
		// CreateDirectory does nothing when the folder already exists. The returned bare file name
		// is what a Streaming bundle takes as its path, and each caller deletes its file at the
		// end.
		Directory.CreateDirectory(Application.streamingAssetsPath);
		File.WriteAllText(Path.Combine(Application.streamingAssetsPath, pName), pText);
		return pName;
	}

	/// <summary>
	/// Each tuple becomes an AnimationEvent that calls the named method with a string argument at
	/// time t; with no tuples the events array is empty.
	/// </summary>
	static AnimationClip Clip(string pName, float pLength, params (float t, string call, string data)[] pEvents) => new AnimationClip
	{
		name = pName, length = pLength,
		events = pEvents.Select(o => new AnimationEvent { time = o.t, functionName = o.call, stringParameter = o.data }).ToArray()
	};

	// One quality profile for every screen, at the given tier.
	static void Quality(int pTier) => Build<QualityManager>("Quality", o =>
		o.profiles.Add(new QualityPixelCount { pixels = new Range(0, 1e8f), quality = new QualityType { index = pTier } }));

	/// <summary>
	/// Bundle weights 0.2 + 0.2 + 0.2 + 0 plus the part's 0.4 sum to 1. The failing bundle has
	/// weight 0, so the last progress ratio only needs to reach 0.6.
	/// </summary>
	[Fact]
	public void SceneLoadsItsBundlesAndPartsReportingProgressThenRaisesLoaded()
	{
		StandIn.Asset("crate", Prefab("crate"));
		StandIn.Asset("Bundles/props", new TextAsset("assets/props/crate.prefab"));
		StandIn.Asset("Bundles/ui", new TextAsset("assets/ui/title.prefab"));
		var file = Streaming("fw-music.bundle", "assets/audio/theme.ogg");
		// Registers a builder that StandIn runs when PlayUI is loaded as a scene part.
		StandIn.Scene("PlayUI", () => new GameObject("UI"));
		var progress = Listen(Scene.EVENT_SCENE_LOADING);
		var loaded = Listen(Scene.EVENT_SCENE_LOADED);
		var container = new GameObject("Props");
		var props = MakeBundle("props", Bundle.LoadPathway.Resource, "Bundles/props");
		props.autoLoad.Add(new BundleAutoLoadItem { name = "crate", container = container.transform });
		// The cache-busting suffix belongs to web requests: a local file still loads with it set.
		var music = MakeBundle("music", Bundle.LoadPathway.Streaming, file);
		music.tryOverrideWebCache = true;
		// The URL can't be reached without a network, so this bundle is expected to end Loaded
		// from its Resources path.
		var ui = MakeBundle("ui", Bundle.LoadPathway.RemoteResources, "http://cdn.example/ui", "Bundles/ui");
		// Remote only, so it is expected to end in Error while the scene still raises Loaded.
		var extra = MakeBundle("extra", Bundle.LoadPathway.Remote, "http://cdn.example/extra");
		var scene = Build<Scene>("Scene", o =>
		{
			o.bundles = new[] { Load(props, 0.2f), Load(music, 0.2f), Load(ui, 0.2f), Load(extra, 0f) };
			o.parts = new[] { new ScenePartReference("PlayUI", 0.4f, true) };
		});
		// The scene holds itself paused until its bundles and parts are in.
		Assert.True(scene.paused);

		StandIn.Run(0.5f);

		Assert.Equal(new object[] { scene }, loaded);
		Assert.False(scene.paused);
		Assert.Same(scene, Global.scene);
		Assert.Equal(new[] { Bundle.State.Loaded, Bundle.State.Loaded, Bundle.State.Loaded, Bundle.State.Error }, new[] { props.state, music.state, ui.state, extra.state });
		// The lookup is by upper-case file name: TITLE finds title.prefab.
		Assert.Equal("assets/ui/title.prefab", ui.GetPathFromName("TITLE"));
		Assert.Same(props, BundleManager.Get("props"));
		// The props auto-load item instantiated the crate prefab into the container.
		Assert.Equal("crate(Clone)", container.transform.GetChild(0).name);
		Assert.True(SceneManager.GetSceneByName("PlayUI").isLoaded);
		var ratios = progress.Cast<float>().ToList();
		Assert.NotEmpty(ratios);
		// Progress may never go backwards: sorting the ratios must leave the list unchanged.
		Assert.Equal(ratios.OrderBy(o => o), ratios);
		Assert.InRange(ratios.Last(), 0.6f, 1f);
		// Removes the file so other tests writing to the streaming folder don't see it.
		File.Delete(Path.Combine(Application.streamingAssetsPath, file));
	}

	[Fact]
	public void RevisitedSceneTakesItsKeptBundleAndReloadsTheFlushedOneBothAutoLoadingIntoItsContainer()
	{
		StandIn.Asset("crate", Prefab("crate"));
		// Keeps the prefab holder alive through the scene loads below, so the crate prefab is
		// still there on the second visit.
		UnityEngine.Object.DontDestroyOnLoad(assets);
		StandIn.Asset("Bundles/props", new TextAsset("assets/props/crate.prefab"));
		StandIn.Asset("Bundles/ui", new TextAsset("assets/ui/title.prefab\nassets/ui/crate.prefab"));
		var loaded = Listen(Scene.EVENT_SCENE_LOADED);
		Transform container = null;
		// The builder runs on every load of Map, so each visit makes fresh Bundle objects and a
		// new container, and container ends up as the last one.
		StandIn.Scene("Map", () => Build<Scene>("Map", o =>
		{
			container = new GameObject("Props").transform;
			var ui = MakeBundle("ui", Bundle.LoadPathway.Resource, "Bundles/ui");
			// Scene scope lets ui be flushed at the scene change, while props keeps its scope and
			// survives, as the asserts after Play show.
			ui.scope = BundleManager.Scope.Scene;
			var props = MakeBundle("props", Bundle.LoadPathway.Resource, "Bundles/props");
			ui.autoLoad.Add(new BundleAutoLoadItem { name = "crate", container = container });
			// Both bundles share one auto-load item, so each puts a crate into the container: two
			// children after the revisit.
			props.autoLoad.Add(ui.autoLoad[0]);
			o.bundles = new[] { Load(props, 0.5f), Load(ui, 0.5f) };
		}));
		StandIn.Scene("Play", () => Build<Scene>("Play"));

		SceneManager.LoadScene("Map");
		StandIn.Run(0.2f);
		SceneManager.LoadScene("Play");
		StandIn.Run(0.2f);
		// ui was flushed on leaving Map; props still holds its loaded bundle.
		Assert.Null(BundleManager.Get("ui").bundle);
		Assert.NotNull(BundleManager.Get("props").bundle);
		// Another scene change before the flushed bundle loads again flushes it a second time.
		Global.OnSceneChange();
		SceneManager.LoadScene("Map");
		StandIn.Run(0.2f);

		// Three loads: Map, Play, then Map again.
		Assert.Equal(3, loaded.Count);
		Assert.Equal("Map", Global.scene.name);
		Assert.False(Global.scene.paused);
		Assert.Equal(Bundle.State.Loaded, BundleManager.Get("ui").state);
		Assert.Equal(Bundle.State.Loaded, BundleManager.Get("props").state);
		Assert.Equal(2, container.childCount);
	}

	[Fact]
	public void BundleTimingOutMovesToItsNextSourceAndTheSceneFollowsIt()
	{
		StandIn.Asset("Bundles/ui", new TextAsset("assets/ui/title.prefab"));
		var file = Streaming("fw-ui.bundle", "assets/ui/title.prefab");
		// Sources are tried in order: URL, Resources path, streaming file.
		var ui = MakeBundle("ui", Bundle.LoadPathway.RemoteStreamingResources, "http://cdn.example/ui", "Bundles/ui", file);
		var loaded = Listen(Scene.EVENT_SCENE_LOADED);
		Build<Scene>("Scene", o => o.bundles = new[] { Load(ui, 1f, 1f) });

		// A 5 s stall: the download failed, and its fallback has made no progress within the 1 s allowed.
		StandIn.Frame(5f);
		StandIn.Run(0.2f);

		Assert.Equal(Bundle.State.Loaded, ui.state);
		// The bundle takes the streaming file's name, so loading ended on the third source, not
		// the Resources one.
		Assert.Equal("fw-ui", ui.bundle.name);
		Assert.Single(loaded);
		File.Delete(Path.Combine(Application.streamingAssetsPath, file));
	}

	[Fact]
	public void PartSceneStartedAloneLoadsItsBaseScene()
	{
		StandIn.Scene("Play", () => Build<Scene>("Play"));
		// A part built alone, with no Play scene loaded.
		Build<ScenePart>("PlayUI", o => o.sceneName = "Play");
		var loaded = Listen(Scene.EVENT_SCENE_LOADED);

		StandIn.Run(0.4f);
		// Within 0.4 s nothing is loaded yet and the part has removed itself; another 0.2 s brings
		// Play's Loaded event.
		Assert.Empty(loaded);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ScenePart>());
		StandIn.Run(0.2f);

		Assert.Equal("Play", ((Scene)Assert.Single(loaded)).name);
	}

	/// <summary>
	/// Shorthand for a plain Dialog; by default it pauses and uses the blocker and the overlay.
	/// </summary>
	Dialog DialogPrefab(string pUid, bool pPause = true, bool pBlocker = true, bool pOverlay = true) => DialogPrefab<Dialog>(pUid, pPause, pBlocker, pOverlay);

	// A dialog with Activate and Deactivate clips and no open or close clip, so it opens and closes at once.
	T DialogPrefab<T>(string pUid, bool pPause = true, bool pBlocker = true, bool pOverlay = true) where T : Dialog
	{
		var o = Prefab(pUid);
		var animation = o.AddComponent<Animation>();
		// Both clips last ten seconds, so they are still enabled when a test checks them a frame
		// later.
		animation.AddClip(Clip("Activate", 10), "Activate");
		animation.AddClip(Clip("Deactivate", 10), "Deactivate");
		var r = o.AddComponent<T>();
		r.uid = pUid;
		r.pause = pPause;
		r.blocker = pBlocker;
		r.overlay = pOverlay;
		// Depth range from which the manager places this dialog and the blocker on z.
		r.depth = new Range(0, 10);
		r.animations.open = "";
		return r;
	}

	/// <summary>
	/// An empty pEvents leaves both event names empty, so dialogs then open only by method call.
	/// </summary>
	static DialogManager Dialogs(string pEvents, bool pBlocker, params Dialog[] pSource) => Build<DialogManager>("Dialogs", o =>
	{
		o.camera = new GameObject("DialogCamera").AddComponent<Camera>();
		o.eventNameOpen = pEvents.Length > 0 ? pEvents + " OPEN" : "";
		o.eventNameClose = pEvents.Length > 0 ? pEvents + " CLOSE" : "";
		foreach (var d in pSource) o.source.Add(new DialogManager.DialogItem { prefab = d });
		// The blocker gets its BoxCollider while still inactive; with pBlocker false the manager
		// has no blocker child at all.
		if (pBlocker) Build<DialogBlocker>("Blocker", b => b.gameObject.AddComponent<BoxCollider>(), o.transform);
		// Every manager built here has an overlay, whether or not it has a blocker.
		Build<DialogOverlay>("Overlay", null, o.transform);
	});

	/// <summary>
	/// An AnimationState is enabled while its clip plays.
	/// </summary>
	static bool Playing(Dialog pDialog, string pClip) => pDialog.GetComponent<Animation>()[pClip].enabled;

	[Fact]
	public void DialogStackOpensAndClosesByUidWithBlockerOverlayAndPause()
	{
		var scene = Build<Scene>("Scene");
		var manager = Dialogs("DIALOGS", true, DialogPrefab("MENU"), DialogPrefab("TOAST", false, false, false));
		var blocker = manager.GetComponentInChildren<DialogBlocker>(true);
		var overlay = manager.GetComponentInChildren<DialogOverlay>(true);
		// One frame lets the manager start up; the blocker starts hidden.
		StandIn.Frame();
		Assert.False(blocker.gameObject.activeSelf);

		// Opening by event passes the dialog's uid as the argument.
		EventManager.Call("DIALOGS OPEN", "MENU");
		var menu = manager.GetActiveFromName("MENU");
		Assert.Same(menu, manager.active);
		Assert.Same(manager.transform, menu.transform.parent);
		Assert.True(Playing(menu, "Activate"));
		Assert.True(blocker.gameObject.activeSelf);
		Assert.Equal(VisualState.Open, overlay.state);
		Assert.True(scene.paused);

		// TOAST is opened over MENU; MENU stays on the stack but plays Deactivate.
		var toast = manager.Open("TOAST");
		Assert.Same(toast, manager.active);
		Assert.True(Playing(menu, "Deactivate"));
		Assert.True(Playing(toast, "Activate"));
		// Each dialog sits in front of the one below; the blocker and overlay sit just behind the top one using them.
		Assert.Equal(-5f, menu.transform.localPosition.z);
		Assert.Equal(-20f, toast.transform.localPosition.z);
		Assert.Equal(-2.5f, blocker.transform.localPosition.z);

		// Closes the lower dialog. With the only pausing, blocking, overlaid dialog gone, the
		// blocker, overlay and pause all switch off.
		manager.Close("MENU");
		StandIn.Frame();
		// Unity's bool check: false once the object is destroyed.
		Assert.False(menu);
		Assert.Same(toast, manager.active);
		Assert.False(blocker.gameObject.activeSelf);
		Assert.Equal(VisualState.Closed, overlay.state);
		Assert.False(scene.paused);

		// Close with no argument closes the active dialog.
		EventManager.Call("DIALOGS CLOSE");
		StandIn.Frame();
		Assert.False(toast);
		Assert.Null(manager.active);
	}

	[Fact]
	public void DialogOpensAsyncFromResourcesBehindBlockerAndOverlay()
	{
		Build<Scene>("Scene");
		var manager = Dialogs("", true);
		StandIn.Asset("Dialogs/Help", DialogPrefab("HELP").gameObject);
		StandIn.Frame();
		Dialog opened = null;

		// A second request for the same path while the first is loading returns false.
		Assert.True(manager.OpenAsync("Dialogs/Help", true, true, o => opened = o));
		Assert.False(manager.OpenAsync("Dialogs/Help", true, true, null));
		// The blocker and the overlay appear at once, before the asset arrives.
		Assert.True(manager.GetComponentInChildren<DialogBlocker>(true).gameObject.activeSelf);
		Assert.Equal(VisualState.Open, manager.GetComponentInChildren<DialogOverlay>(true).state);
		StandIn.Frame();
		// Two frames: one for the resource load, one for the open.
		StandIn.Frame();

		Assert.Equal("HELP", opened.uid);
		// Marks a dialog that came from Resources instead of the manager's source list.
		Assert.True(opened.resourceAsset);
		Assert.Same(opened, manager.active);
	}

	[Fact]
	public void TimedDialogClosesItselfNotTheDialogAboveIt()
	{
		Build<Scene>("Scene");
		var timed = DialogPrefab<DialogTimed>("SAVED", false, false, false);
		timed.delay = 1f;
		var manager = Dialogs("", true, timed, DialogPrefab("MENU"));
		StandIn.Frame();
		var saved = manager.Open("SAVED");
		var menu = manager.Open("MENU");

		// After 1.1 s the 1 s delay has passed while MENU sits on top, and only SAVED closes.
		StandIn.Run(1.1f);

		Assert.False(saved);
		Assert.True(menu);
		Assert.Same(menu, manager.active);
	}

	[Fact]
	public void ManagerWithoutBlockerStillOpensAndOneIgnoringPauseLeavesTheSceneAlone()
	{
		var scene = Build<Scene>("Scene");
		StandIn.Asset("Dialogs/Menu", DialogPrefab("MENU").gameObject);
		// Two managers: plain has no blocker; global lists SETTINGS in its sources.
		var plain = Dialogs("", false);
		var global = Dialogs("", true, DialogPrefab("SETTINGS"));
		global.ignorePause = true;
		StandIn.Frame();
		Dialog menu = null;

		plain.OpenAsync("Dialogs/Menu", true, true, o => menu = o);
		StandIn.Frame();
		Assert.Same(menu, plain.active);
		Assert.True(scene.paused);
		global.Open("SETTINGS");
		// SETTINGS pauses by default, but ignorePause on its manager leaves the scene alone, so
		// MENU still holds the pause after SETTINGS closes.
		global.Close();
		StandIn.Frame();
		Assert.True(scene.paused);
		plain.Close();
		// The pause lifts on the close call itself, without a frame.
		Assert.False(scene.paused);
	}

	/// <summary>
	/// Registers one language's strings as an asset under Localization/ plus the enum name.
	/// </summary>
	static void Language(SystemLanguage pLanguage, string pPlay)
	{
		var o = new LocalizerLanguage { language = pLanguage };
		o.strings.Add(new LocalizerLanguage.LanguageKeyPair("PLAY", pPlay));
		StandIn.Asset("Localization/" + pLanguage, o);
	}

	/// <summary>
	/// German is the fallback, and all three languages are supported.
	/// </summary>
	static Localizer MakeLocalizer() => Build<Localizer>("Localizer", o =>
	{
		o.defaultLanguage = SystemLanguage.German;
		foreach (var l in new[] { SystemLanguage.English, SystemLanguage.French, SystemLanguage.German })
			o.supportedLanguages.Add(new Localizer.LanguageHeader(l, l.ToString()));
	});

	[Fact]
	public void LocalizerPicksSavedOrSystemLanguageFallsBackToDefaultAndRefreshesLabels()
	{
		Language(SystemLanguage.English, "Play");
		Language(SystemLanguage.French, "Jouer");
		Language(SystemLanguage.German, "Spielen");
		var localizer = MakeLocalizer();
		// With nothing saved, English is picked over the German default, since it is the system
		// language here.
		Assert.Equal("Play", localizer.Get("PLAY"));
		// A missing key yields the marker text, not null.
		Assert.Equal("<NO DATA>", localizer.Get("QUIT"));
		var label = Build<LocalizerTMPro>("Label", o => o.languageKey = "PLAY").GetComponent<TextMeshPro>();
		var gone = Build<LocalizerTMPro>("Gone", o => o.languageKey = "PLAY").GetComponent<TextMeshPro>();
		StandIn.Frame();
		Assert.Equal("Play", label.text);
		// The destroyed label must no longer be refreshed.
		GameObject.Destroy(gone.gameObject);
		StandIn.Frame();

		localizer.Set(SystemLanguage.French);

		Assert.Equal("Jouer", label.text);
		// The destroyed label keeps the text it had before the switch.
		Assert.Equal("Play", gone.text);
		// A fresh localizer reads the French choice that Set saved.
		Assert.Equal("Jouer", MakeLocalizer().Get("PLAY"));
		PlayerPrefs.SetInt(Localizer.PLAYERPREFS_NAME, (int)SystemLanguage.Japanese);
		// A saved language outside the supported list falls back to the German default.
		Assert.Equal("Spielen", MakeLocalizer().Get("PLAY"));
	}

	[Fact]
	public void LoadableManagerServesAssetsByUidForTheQualityTier()
	{
		// Tier 1 for every screen; the test expects it to pick the Medium file over the High one.
		Quality(1);
		Global.Init();
		// The platform tag chooses between the two server paths below.
		Global.instance.settings.Variables_Set(GlobalBuildSettings.BUILDVARIABLE_PLATFORMTAG, "PC");
		StandIn.Asset("Loadables/Manifest", new TextAsset("4\nui,7:extras,2\nlogo:0:1:menu:g1:png\nicon:1:0:menu:g2:png:ui\nstar:1:0::g3:png:extras"));
		var medium = new Texture2D(2, 2);
		StandIn.Asset("Loadables/logo.Q02 Medium", medium);
		StandIn.Asset("Loadables/logo.Q03 High", new Texture2D(4, 4));
		var icon = new Texture2D(1, 1);
		// The icon is registered by name, and the ui bundle lists its path.
		StandIn.Asset("icon", icon);
		StandIn.Asset("Bundles/ui", new TextAsset("assets/ui/icon.png"));
		var loadables = Build<LoadableManager>("Loadables", o =>
		{
			o.pathInResources = "Loadables";
			o.serverPaths.Add(new LoadablePath("https://cdn.example/mobile", new[] { "IOS", "ANDROID" }));
			o.serverPaths.Add(new LoadablePath("https://cdn.example/pc", new[] { "PC" }));
		});
		var extras = MakeBundle("extras", Bundle.LoadPathway.Resource, "Bundles/extras");
		Build<Scene>("Scene", o => o.bundles = new[] { Load(MakeBundle("ui", Bundle.LoadPathway.Resource, "Bundles/ui"), 0.5f), new SceneBundle(extras, 0.5f, true, true, 0) });
		StandIn.Run(0.2f);

		Assert.Same(medium, loadables.Get<Texture2D>("logo"));
		UnityEngine.Object got = null;
		loadables.GetAsync<Texture2D>("icon", o => got = o);
		StandIn.Frame();
		Assert.Same(icon, got);
		// star is expected to come back null instead of throwing.
		Assert.Null(loadables.Get<Texture2D>("star"));
		// A loadables bundle comes from the platform's server at the manifest's version (no network here).
		Assert.Equal(new[] { "https://cdn.example/pc/extras" }, extras.paths);
		Assert.Equal(2, extras.version);
		Assert.Equal(Bundle.State.Error, extras.state);

		// A newer manifest from the server is kept in the save folder and wins over the shipped one at the next start.
		loadables.OverWriteManifest("5\n\nlogo:0:0:menu:g1:png");
		// DestroyImmediate tears the manager down at once, before the manifest file is checked.
		UnityEngine.Object.DestroyImmediate(loadables.gameObject);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "loadables.dat")));
		// A new manager reads version 5 from the save folder, not the version 4 shipped in
		// Resources.
		Assert.Equal(5, Build<LoadableManager>("Loadables", o => o.pathInResources = "Loadables").manifest.version);
	}

	[Fact]
	public void InterpolatedPathRunsFromTheFirstPointToTheLast()
	{
		var points = new[] { new GameObject("A").transform, new GameObject("B").transform, new GameObject("C").transform };
		points[1].position = new Vector3(4, 0, 0);
		points[2].position = new Vector3(4, 4, 0);
		// Resolution and sample counts are set, but only the ends of the path are checked.
		var path = Build<CymeLio.Paths.PathObjectInterpolated>("Path", o => { o.points = points; o.resolution = 9; o.samplesPerCurve = 4; o.controlPointSize = 0.3f; });

		path.Make();

		// A new GameObject sits at the origin, so the path starts at zero.
		Assert.Equal(Vector3.zero, path.path[0]);
		Assert.Equal(0f, Vector3.Distance(points[2].position, path.Lerp(1)), 3);
	}

	[Fact]
	public void VirtualCursorFeedsInputManager()
	{
		Global.Init();
		var camera = new GameObject("Camera");
		// Kept inactive until the manager's cursors are assigned, so its Awake sees them.
		camera.SetActive(false);
		camera.transform.position = new Vector3(0, 0, -10);
		var view = camera.AddComponent<Camera>();
		view.orthographic = true;
		var cursor = Build<InputCursorAxis>("Cursor", o => { o.gameObject.AddComponent<Animator>(); o.speed = 2; }, camera.transform);
		camera.AddComponent<InputCursorManager>().cursors = new InputCursor[] { cursor };
		camera.SetActive(true);
		var button = new GameObject("Button");
		button.transform.position = new Vector3(2, 0, 0);
		var presses = 0;
		// The button at x = 2 counts each press.
		InputManager.Collider_Add(button.AddComponent<BoxCollider>(), null, view, () => presses++, null);
		StandIn.Key(KeyCode.RightArrow, true);
		// Holding right for 1 s at speed 2 moves the cursor 2 units, onto the button.
		StandIn.Run(1f);
		StandIn.Key(KeyCode.RightArrow, false);
		// Joystick button 14 acts as the press; two frames let it register and reach the collider.
		StandIn.Key(KeyCode.Joystick1Button14, true);
		StandIn.Frame();
		StandIn.Frame();

		Assert.Equal(2f, cursor.position.x, 2);
		Assert.Equal(2f, cursor.transform.position.x, 2);
		// The animator's State 1 is the one the cursor holds over the button.
		Assert.Equal(1, cursor.GetComponent<Animator>().GetInteger("State"));
		Assert.Equal(1, presses);
	}

	// A trigger as the game's would subclass it: it keeps whether it runs.
	class Lights : AnimationActionTrigger
	{
		/// <summary>
		/// Set by Play and cleared by Stop, so the test can read which one an action called.
		/// </summary>
		public bool on;
		public override void Play() => on = true;
		public override void Stop() => on = false;
	}

	[Fact]
	public void AnimationEventsRunActionsSequencerPartsAndEvents()
	{
		var sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
		var arm = new GameObject("Arm").AddComponent<Animation>();
		arm.AddClip(Clip("Wave", 10), "Wave");
		var lights = new GameObject("Lights").AddComponent<Lights>();
		lights.on = true;
		var burst = new GameObject("Burst").AddComponent<ParticleSystem>();
		var door = Listen("DOOR");
		var bell = Listen("BELL");
		var robot = Build<AnimationSequencer>("Robot", o =>
		{
			// The actions live on the sequencer's own object, looked up by uid from the Execute
			// events.
			var actions = o.gameObject.AddComponent<AnimationActionManager>().actions;
			actions.Add(new AnimationAction { uid = "sparks", type = AnimationAction.Type.Particles, gameObject = sparks.gameObject });
			actions.Add(new AnimationAction { uid = "wave", type = AnimationAction.Type.Animation, gameObject = arm.gameObject, instructions = "Wave" });
			actions.Add(new AnimationAction { uid = "dark", type = AnimationAction.Type.Trigger, action = AnimationAction.Action.Stop, gameObject = lights.gameObject });
			o.gameObject.AddComponent<AnimationEvented>();
			o.parts = new[] { new AnimationSequencePart { name = "burst", target = burst.gameObject } };
			o.sequencerAnimation = "Intro";
			// The delimiter splits PlayEvent's DOOR|open into the event DOOR and the argument
			// open.
			o.parameterDelimiter = "|";
			// One event every 0.1 s, all inside the clip's 1 s length.
			o.GetComponent<Animation>().AddClip(Clip("Intro", 1, (0.1f, "Execute", "sparks"), (0.2f, "Execute", "wave"), (0.3f, "Execute", "dark"),
				(0.4f, "PlayPart", "burst"), (0.5f, "PlayEvent", "DOOR|open"), (0.6f, "Event_Animation", "BELL")), "Intro");
		});

		robot.Play();
		StandIn.Run(1f);

		Assert.True(sparks.isPlaying);
		Assert.True(arm["Wave"].enabled);
		// The dark action's Stop turned the lights off.
		Assert.False(lights.on);
		Assert.True(burst.isPlaying);
		Assert.Equal(new object[] { "open" }, door);
		// Event_Animation raises BELL with a null argument.
		Assert.Equal(new object[] { null }, bell);
	}

	[Fact]
	public void SwitcherShowsOneObjectAndPrefabLoadersLoadTheirPrefabs()
	{
		var tabs = new[] { new GameObject("Tab0"), new GameObject("Tab1"), new GameObject("Tab2") };
		// startIndex 1 leaves only Tab1 active on Awake.
		var switcher = Build<GameObjectAction_GameObjectSwitcher>("Tabs", o => { o.objects = tabs; o.startIndex = 1; });
		Assert.Equal(new[] { false, true, false }, tabs.Select(o => o.activeSelf));
		switcher.Set(2);
		Assert.Equal(new[] { false, false, true }, tabs.Select(o => o.activeSelf));

		// The auto-loader instantiates its source as a child of itself.
		var lamp = Build<GameObjectAction_PrefabAutoLoader>("Lamp", o => o.source = Prefab("Glow"));
		Assert.Equal("Glow(Clone)", lamp.transform.GetChild(0).name);

		var effects = new GameObject("Effects").transform;
		var confetti = Prefab("Confetti");
		Build<GameObjectAction_PrefabLoader>("Loader", o =>
		{
			o.prefabs = new[] { confetti, Prefab("Rain") };
			o.container = effects;
			o.eventLoad = "FX LOAD";
			o.eventUnload = "FX UNLOAD";
		});
		// Names match as given: confetti doesn't match the Confetti prefab, so only Rain loads.
		EventManager.Call("FX LOAD", "confetti");
		EventManager.Call("FX LOAD", "Rain");
		StandIn.Frame();
		Assert.Equal(new[] { "Rain(Clone)" }, Enumerable.Range(0, effects.childCount).Select(i => effects.GetChild(i).name));
		// Unload with no argument clears the container.
		EventManager.Call("FX UNLOAD");
		StandIn.Frame();
		Assert.Equal(0, effects.childCount);
	}

	[Fact]
	public void OopManagerRunsDeferredCallsByTimeOrTicksThroughGlobal()
	{
		Global.Init();
		var fired = new List<string>();
		OOPManager.Add(0.5f, () => fired.Add("time"));
		// The true flag counts 3 frames instead of seconds.
		OOPManager.Add(3, () => fired.Add("ticks"), true);
		// Add returns a handle; removing it means that call never fires.
		OOPManager.Remove(OOPManager.Add(0.1f, () => fired.Add("removed")));

		StandIn.Frame();
		StandIn.Frame();
		Assert.Empty(fired);
		// The third frame fires the tick call; the timed one waits for 0.5 s.
		StandIn.Frame();
		Assert.Equal(new[] { "ticks" }, fired);
		StandIn.Run(0.5f);
		Assert.Equal(new[] { "ticks", "time" }, fired);
	}

	[Fact]
	public void EventReturnCarriesTheAnswerBackToTheAsker()
	{
		Global.Init();
		Quality(2);
		var wood = new Texture2D(1, 1) { name = "wood" };
		// Two textures under one collection; the answer must be the one named wood.
		StandIn.Asset("Quality/High", new SolsaVoResourceCollection { assets = new List<UnityEngine.Object> { new Texture2D(1, 1) { name = "stone" }, wood } });
		Build<SolsaVoQualityResourceManager>("Resources", o => o.maps = new[] { new SolsaVoQualityResourceMap
		{
			name = "textures",
			map = new List<SolsaVoQualityResource> { new SolsaVoQualityResource { quality = new QualityType { index = 2 }, resourcePath = "Quality/High" } }
		} });
		object answer = null;

		// The request names the asset and the map; the callback receives the texture that the
		// map's tier-2 entry points to.
		EventManager.Call(SolsaVoQualityResourceManager.EVENT_GET, new EventReturn(new[] { "wood", "textures" }, o => answer = o));

		Assert.Same(wood, answer);
	}

	[Fact]
	public void GlobalWaitsCountScaledOrRealTimeAndSceneChangesDropSceneWaits()
	{
		Global.Init();
		var fired = new List<string>();
		// Scaled time stands still while timeScale is 0.
		Time.timeScale = 0;
		Global.instance.Wait(0.5f, () => fired.Add("scaled"), false).scope = Global.Scope.Global;
		Global.instance.Wait(0.5f, () => fired.Add("real"), true).scope = Global.Scope.Global;
		// Default scope: the scene change drops this wait before it fires.
		Global.instance.Wait(0.5f, () => fired.Add("scene"), true);

		Global.OnSceneChange();
		StandIn.Run(1f);
		// Only the real-time wait fires while the scale is 0.
		Assert.Equal(new[] { "real" }, fired);
		Time.timeScale = 1;
		// Once the scale is back at 1, the scaled wait fires after 0.6 s.
		StandIn.Run(0.6f);
		Assert.Equal(new[] { "real", "scaled" }, fired);
	}

	[Fact]
	public void EventListenersMayRemoveThemselvesAndOthersDuringACall()
	{
		var calls = new List<string>();
		EventManager.EventDelegate first = null, second = o => calls.Add("second");
		first = o =>
		{
			calls.Add("first");
			EventManager.RemoveListener("PING", first);
			// first removes both itself and second during the call.
			EventManager.RemoveListener("PING", second);
		};
		EventManager.AddListener("PING", first);
		EventManager.AddListener("PING", second);
		EventManager.AddListener("PING", o => calls.Add("third " + o));

		EventManager.Call("PING", 1);
		EventManager.Call("PING", 2);

		// second never runs, even on the first call, because first removes it before it is
		// reached; third runs on both calls.
		Assert.Equal(new[] { "first", "third 1", "third 2" }, calls);
	}
}
