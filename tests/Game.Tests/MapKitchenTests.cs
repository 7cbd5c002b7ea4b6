/*
 * Builds the map, kitchen and in-level tutorial scenes in code and drives them the way the game
 * does, through button callbacks, key taps, mouse input and timed frames. Assertions cover both
 * what the player would see and what the reloaded save data keeps. Map and kitchen tests call
 * Persist first: it loads Splash, sets each level's star lock, and registers scene builders that
 * append to `loaded`. Map and Kitchen then register real builders for their scenes and load them.
 * Play, Tutorial and Begin instead assemble a Level with its tutorial manager, and these tests do
 * not call Persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrivoMex;
using BrivoMex.Data;
using CymeLio.Dialogs;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The map, the café and the tutorials, driven as the game drives them: buttons through the callbacks a press
// raises, keys through frames, the events the game raises.
public class MapKitchenTests : StandInTest
{
	/// <summary>
	/// The key the tests tap to advance or confirm. Turn holds this same Space key as the rotate
	/// modifier, so a Turn and a select can't be told apart by key alone.
	/// </summary>
	const KeyCode SELECT = KeyCode.Space;
	/// <summary>
	/// Scene names appended by the builders Persist registers, in load order. Map loads are not
	/// recorded, so the tests compare this to exact sequences of level and "Kitchen" loads.
	/// </summary>
	readonly List<string> loaded = new List<string>();
	/// <summary>
	/// Parent of every dialog and button prefab. Persist makes it an inactive root that survives
	/// scene loads; Play points it at the level's prefabs. Under an inactive parent, a prefab's
	/// Awake does not run until it is instantiated elsewhere.
	/// </summary>
	Transform templates;

	// ---- builder: objects are made inactive, wired as the scene would, then activated so Awake sees them

	static GameObject Go(string pName, Transform pParent = null)
	{
		var r = new GameObject(pName);
		// worldPositionStays is false, so the child keeps the local position it was created with
		// instead of keeping its world position.
		if (pParent != null) r.transform.SetParent(pParent, false);
		return r;
	}

	// Adds a component; each public component or object field the set-up leaves empty gets a child of its own.
	static T Add<T>(GameObject pObject, Action<T> pSet = null) where T : Component
	{
		// AddComponent calls Awake at once on an active object, which is why the builders keep
		// their roots inactive until wiring is done.
		var r = pObject.AddComponent<T>();
		// The set-up runs before the filling below, so any field it assigns counts as filled and
		// is skipped.
		pSet?.Invoke(r);
		foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var t = f.FieldType;
			// Skips hidden and non-serialized fields, and any field already holding a live
			// UnityEngine.Object; the `&& o` uses Unity's bool conversion, so a destroyed object
			// counts as empty. Fields of other types, such as numbers or lists, are left alone.
			if (f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(r) is Object o && o) continue;
			// A GameObject field gets a child named after the field (a field "hand" gets child
			// "hand", which Tutorial relies on). A concrete component field other than Transform
			// gets a new child carrying that component. Transform fields stay empty.
			if (t == typeof(GameObject)) f.SetValue(r, Go(f.Name, r.transform));
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform)) f.SetValue(r, Go(f.Name, r.transform).AddComponent(t));
		}
		return r;
	}

	// A clip that sends pEvent at its end.
	static AnimationClip Clip(float pLength, string pEvent) => new AnimationClip { length = pLength, events = new[] { new AnimationEvent { time = pLength, functionName = pEvent } } };

	/// <summary>
	/// Makes pCount children named kid0, kid1 and so on; these serve as stars, button states and
	/// view pages.
	/// </summary>
	static GameObject[] Kids(Transform pParent, int pCount) => Enumerable.Range(0, pCount).Select(i => Go("kid" + i, pParent)).ToArray();

	// A dialog prefab under the inactive template root; it opens and closes by its "In" and "Out" clips.
	T Dialog<T>(string pUid, Action<T> pSet = null) where T : Dialog => Add<T>(Go(pUid, templates), o =>
	{
		// Dialog managers report the active dialog by this uid, and the tests compare against it
		// through Active.
		o.uid = pUid;
		var a = o.gameObject.AddComponent<Animation>();
		// Both clips last 0.2 s and fire their event at their end, so tests run 0.2 s after an
		// open or close before treating it as finished.
		a.AddClip(Clip(0.2f, "Event_Opened"), "In");
		a.AddClip(Clip(0.2f, "Event_Closed"), "Out");
		// Runs last so a caller can override the uid or clips.
		pSet?.Invoke(o);
	});

	// A press on a button that has started.
	static void Press(InputColliderTouchButton pButton)
	{
		// The frame lets a freshly built button run Start before the press and release arrive in
		// the same frame.
		StandIn.Frame();
		pButton.Input_Pressed();
		pButton.Input_Released();
	}

	static T Dialogs<T>(GameObject pObject, params Dialog[] pSources) where T : DialogManager => Add<T>(pObject, o =>
	{
		o.eventNameOpen = o.eventNameClose = "";
		// Dialog managers are given a DialogBlocker child of their own.
		Go("Blocker", o.transform).AddComponent<DialogBlocker>();
		// Each source dialog becomes one prefab entry, in the order given.
		foreach (var i in pSources) o.source.Add(new DialogManager.DialogItem { prefab = i });
	});

	// The persistent objects as the host's Splash scene makes them, its five levels given these star locks; loading
	// a level's scene or the café is recorded.
	void Persist(params int[] pStarLocks)
	{
		// Splash is registered with the host's Splash builder and loaded; the frame lets it create
		// the persistent objects and GlobalReference.data.
		StandIn.Scene("Splash", Scenes.Splash);
		SceneManager.LoadScene("Splash");
		StandIn.Frame();
		templates = Go("Templates").transform;
		templates.gameObject.SetActive(false);
		// Kept across loads, because the MapButton and connector templates must outlive the Map →
		// Kitchen → Map scene changes in one test.
		Object.DontDestroyOnLoad(templates);
		var levels = GlobalReference.data.levels.levels;
		for (var i = 0; i < levels.Count; i++)
		{
			var n = levels[i].scene;
			// Levels past the given list get lock 0. For example, Persist(0, 0, 0, 7, 0) locks
			// only the fourth level, behind 7 stars.
			levels[i].starLock = i < pStarLocks.Length ? pStarLocks[i] : 0;
			// n is declared inside the loop, so each registered builder records its own scene
			// name.
			StandIn.Scene(n, () => loaded.Add(n));
		}
		// Kitchen() later registers a real builder under this same name; until then a café load is
		// only recorded.
		StandIn.Scene("Kitchen", () => loaded.Add("Kitchen"));
	}

	static DataPlayer Player => GlobalReference.data.player;

	static void Played(params int[] pStars)
	{
		// Arguments run level name, 75 + i, stars, 0, 10 + i, 0. Level 0 thus gets 75 and 10,
		// which the level dialog shows as time "1:15" and moves "10".
		for (var i = 0; i < pStars.Length; i++) Player.Progression_Set(GlobalReference.data.levels.levels[i].name, 75 + i, pStars[i], 0, 10 + i, 0);
	}

	// ---- the Map scene: its UI and dialogs come as a part, so Scene_Loaded follows MapUI.Start as in the game

	MapUI map;

	/// <summary>
	/// Registers the Map scene and its Map_UI part, then loads Map. The part is loaded by the Map
	/// component, so MapUI starts before the scene-loaded handling.
	/// </summary>
	void Map()
	{
		StandIn.Scene("Map", () =>
		{
			var o = Go("Map");
			o.SetActive(false);
			// The Map component lists Map_UI as its only part.
			Add<BrivoMex.Map>(o, m => m.parts = new[] { new ScenePartReference("Map_UI", 1, true) });
			var c = Go("Camera", o.transform);
			// Tagged MainCamera so Camera.main finds it.
			c.tag = "MainCamera";
			c.AddComponent<Camera>();
			o.SetActive(true);
		});
		StandIn.Scene("Map_UI", () =>
		{
			var o = Go("Map_UI");
			o.SetActive(false);
			// STAR LOCK's text starts as "## MORE"; the tests later read "4 MORE" after a count
			// has been filled in.
			Dialogs<MapDialogs>(Go("Dialogs", o.transform), Dialog<MapDialog_Level>("LEVEL", d => d.stars = Kids(d.transform, 3).Select(k => k.AddComponent<tk2dSprite>()).ToArray()),
				Dialog<MapDialog_Lock>("STAR LOCK", d => (d.textCount = Go("t", d.transform).AddComponent<TMPro.TextMeshPro>()).text = "## MORE"), Dialog<MapDialog_ThankYou>("THANK YOU"));
			var drag = Add<InputColliderTouchDragger>(Go("Dragger", o.transform), d => d.target = Go("Path", d.transform));
			drag.gameObject.AddComponent<BoxCollider2D>();
			for (var i = 0; i < GlobalReference.data.levels.levels.Count; i++)
				Add<Map_ButtonMarker>(Go("m_" + i, drag.target.transform)).transform.localPosition = new Vector3(300 * i, 100 * (i % 2), 0);
			var avatar = Go("Avatar", o.transform);
			avatar.AddComponent<TweenerPosition>();
			var button = Go("MapButton", templates);
			var form = button.AddComponent<InputColliderTouchFormBinderDraggerButton>();
			form.formCollider = button.AddComponent<BoxCollider2D>();
			button.AddComponent<TweenerMultiScaleStagger>();
			// The 0.5 s clip fires Event_Animation_Ready at its end.
			button.AddComponent<Animation>().AddClip(Clip(0.5f, "Event_Animation_Ready"), "Map Locked To Ready");
			Add<MapButton>(button, b => { b.formButton = form; b.states = Kids(button.transform, 3); b.stars = Kids(button.transform, 3); });
			// Stars start hidden, so any star counted as shown was turned on by the map.
			foreach (var i in button.GetComponent<MapButton>().stars) i.SetActive(false);
			map = Add<MapUI>(Go("UI", o.transform), u =>
			{
				u.dragger = drag;
				u.avatar = avatar.AddComponent<MapAvatar>();
				u.sourceLevelButton = button;
				u.sourceLevelConnector = Go("Connector", templates);
				u.sourceLevelConnector.AddComponent<tk2dTiledSprite>();
			});
			o.SetActive(true);
		});
		SceneManager.LoadScene("Map");
		// Gives the Map_UI part time to load and MapUI to build its buttons.
		StandIn.Run(0.2f);
	}

	/// <summary>
	/// Sorted by levelIndex so the tests do not rely on child order.
	/// </summary>
	MapButton[] Buttons => map.dragger.target.GetComponentsInChildren<MapButton>().OrderBy(o => o.levelIndex).ToArray();

	/// <summary>
	/// Null when no dialog is open, otherwise the uid of the open dialog.
	/// </summary>
	static string Active(DialogManager p) => p.active == null ? null : p.active.uid;

	[Fact]
	public void Map_BuildsAButtonPerLevelFromTheProgressAndCentresTheCurrent()
	{
		// Five levels with only the fourth locked at 7. The played levels hold 3 + 2 stars, and
		// the third level is the current one.
		Persist(0, 0, 0, 7, 0);
		Played(3, 2);
		Player.Progression_SetPrevious();
		Player.food.AddRange(new[] { DataFood.Type.ProtonPie, DataFood.Type.CometCupcake });
		Map();

		var b = Buttons;
		Assert.Equal(new[] { MapButton.State.Completed, MapButton.State.Completed, MapButton.State.Ready, MapButton.State.Locked, MapButton.State.Locked }, b.Select(o => o.state));
		Assert.Equal(new[] { 3, 2, 0, 0, 0 }, b.Select(o => o.stars.Count(s => s.activeSelf)));
		Assert.Equal(new[] { false, false, false, true, false }, b.Select(o => o.starLock.activeSelf));
		// The lock shows the required count, 7, not the stars still missing.
		Assert.Equal("7", b[3].starLockText.text);
		// Button labels are level index + 1, so b[2] reads "3".
		Assert.Equal("3", b[2].text.text);
		Assert.Equal(new[] { true, true, true, false, false }, b.Select(o => o.states[(int)o.state].activeSelf && o.text.gameObject.activeSelf));
		Assert.Empty(map.dragger.target.GetComponentsInChildren<Map_ButtonMarker>());
		var connectors = map.dragger.target.GetComponentsInChildren<tk2dTiledSprite>();
		// Four connectors, one between each neighbouring pair of five buttons.
		Assert.Equal(4, connectors.Length);
		// The first connector spans (0,0) to (300,100): √(300² + 100²) ≈ 316.228.
		Assert.Equal(Mathf.Sqrt(300 * 300 + 100 * 100), connectors[0].dimensions.x, 3);
		// The path is shifted by minus the current button's position, which centres that button.
		Assert.Equal(-b[2].transform.localPosition, map.dragger.target.transform.localPosition);
		Assert.Equal(b[2].transform.localPosition + new Vector3(-187, -89, -20), map.avatar.transform.localPosition);
		Assert.Equal("2", map.textFoodCount.text);
		Assert.True(map.foodNotification.activeSelf);
	}

	[Fact]
	public void Map_AnimatesTheProgressSinceTheLastVisitThenRemembersIt()
	{
		// Previous progress holds one level, current progress two, so the map first shows the old
		// state and then animates the difference.
		Persist(0, 0, 0, 0);
		Played(3);
		Player.Progression_SetPrevious();
		Played(3, 2);
		Map();

		var b = Buttons;
		// Right after loading, the buttons show the remembered progress and not the new one.
		Assert.Equal(new[] { MapButton.State.Completed, MapButton.State.Ready, MapButton.State.Locked }, b.Take(3).Select(o => o.state));
		StandIn.Run(1f);
		Assert.Equal(2, b[1].GetComponent<TweenerMultiScaleStagger>().transforms.Length);
		StandIn.Run(5f);
		Assert.Equal(new[] { MapButton.State.Completed, MapButton.State.Completed, MapButton.State.Ready }, b.Take(3).Select(o => o.state));
		Assert.Equal(2, b[1].stars.Count(s => s.activeSelf));
		Assert.Equal(-b[2].transform.localPosition, map.dragger.target.transform.localPosition);
		Assert.Equal(b[2].transform.localPosition + new Vector3(-187, -89, -20), map.avatar.transform.localPosition);

		// Reloading the saved data shows the new progress was stored as previous. A second visit
		// then starts with the third level already Ready and nothing left to animate.
		GlobalReference.data.Load();
		Assert.Equal(2, Player.progressionPrevious.Count);
		Map();
		Assert.Equal(MapButton.State.Ready, Buttons[2].state);
	}

	[Fact]
	public void Map_TapOnALevel_ChecksTheStarLock_ShowsAPlayedLevel_LoadsANewOne()
	{
		// Fourth level locked at 9 while five stars are earned, so 4 more are needed.
		Persist(0, 0, 0, 9, 0);
		Played(3, 2);
		Player.Progression_SetPrevious();
		Map();
		var b = Buttons;
		Press(b[0]);
		// A press right after the map loads opens nothing; after 0.5 s more, presses open dialogs.
		Assert.Null(Active(MapGlobal.dialogs));

		StandIn.Run(0.5f);
		Press(b[3]);
		Assert.Equal("STAR LOCK", Active(MapGlobal.dialogs));
		Assert.Equal("4 MORE", ((MapDialog_Lock)MapGlobal.dialogs.active).textCount.text);
		StandIn.Run(0.2f);
		Tap(KeyCode.Escape);
		StandIn.Run(0.2f);
		Assert.Null(Active(MapGlobal.dialogs));

		Press(b[0]);
		var level = (MapDialog_Level)MapGlobal.dialogs.active;
		// Chapter, time, moves and stars for level 1, from Played's 75 s, 10 moves and 3 stars.
		Assert.Equal(new[] { "1", "1:15", "10", "3" }, new[] { level.textChapter.text, level.textTime.text, level.textMoves.text, level.stars.Count(o => o.gameObject.activeSelf).ToString() });
		Press(level.buttonClose);
		StandIn.Run(0.2f);
		Assert.Null(Active(MapGlobal.dialogs));

		// A Ready level with no play record skips the dialog and loads its scene.
		Press(b[2]);
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "Level_03" }, loaded);
	}

	[Fact]
	public void Map_SelectKey_PlaysTheNextLevel_OnlyWithNoMapDialogOpen_AndChecksTheStarLock()
	{
		Persist(0, 0, 0, 9, 0);
		Played(3, 2);
		Player.Progression_SetPrevious();
		Map();
		StandIn.Run(0.5f);
		// Opens level 1's dialog; SELECT then plays that level rather than the next one.
		Press(Buttons[0]);
		StandIn.Run(0.2f);
		Tap(SELECT);
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "Level_01" }, loaded);

		Map();
		StandIn.Run(0.5f);
		// With no dialog open, SELECT plays the current level, the third.
		Tap(SELECT);
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "Level_01", "Level_03" }, loaded);

		// Six stars are still short of the fourth level's 9, so SELECT opens STAR LOCK and loads
		// nothing.
		Played(3, 2, 1);
		Player.Progression_SetPrevious();
		Map();
		StandIn.Run(0.5f);
		Tap(SELECT);
		StandIn.Run(0.3f);
		Assert.Equal("STAR LOCK", Active(MapGlobal.dialogs));
		Assert.Equal(2, loaded.Count);
	}

	[Fact]
	public void Map_MenuButtons_OpenSettingsShareAndThanks_GoToTheCafe_ExitAfterConfirming()
	{
		Persist(0, 0);
		Map();
		Press(map.buttonSettings);
		// Settings and Share open in the global dialog manager, but Thank You opens in the map's.
		Assert.Equal("SETTINGS", Active(GlobalReference.dialogs));
		Press(map.buttonShareTheLove);
		Assert.Equal("SHARE", Active(GlobalReference.dialogs));
		Press(map.buttonComingSoon);
		Assert.Equal("THANK YOU", Active(MapGlobal.dialogs));
		StandIn.Run(0.2f);
		// Reloading shows that seeing Thank You was saved.
		GlobalReference.data.Load();
		Assert.True(Player.seenThankYou);

		Press(map.buttonCafe);
		StandIn.Run(0.3f);
		Assert.Equal(new[] { "Kitchen" }, loaded);

		// Loading the café replaced the map, so it is built again before testing Exit.
		Map();
		Press(map.buttonExit);
		var confirm = (GlobalDialog_Confirm)GlobalReference.dialogs.active;
		// No closes the confirm without quitting; only Yes sets StandIn.quitting.
		Press(confirm.buttonNo);
		Assert.False(StandIn.quitting);
		Press(map.buttonExit);
		Press(((GlobalDialog_Confirm)GlobalReference.dialogs.active).buttonYes);
		Assert.True(StandIn.quitting);
	}

	[Fact]
	public void Map_ParallaxLayersFollowTheDraggedPath()
	{
		var path = Go("Path");
		var layer = Go("Layer");
		layer.SetActive(false);
		// The path starts at the origin, so its later position is also how far it moved.
		layer.transform.position = new Vector3(10, 20, 5);
		Add<MapParalax>(layer, o => { o.target = path.transform; o.speed = 0.5f; });
		var child = Go("Cloud", layer.transform);
		child.transform.localPosition = new Vector3(1, 2, 3);
		Add<MapParalaxRelativeChild>(child, o => o.multi = 0.1f);
		layer.SetActive(true);

		path.transform.position = new Vector3(-40, 60, 7);
		StandIn.Frame();
		// Layer = start + speed · path move on x and y: (10 + 0.5·(−40), 20 + 0.5·60) = (−10, 50).
		// z stays 5 although the path's z is 7.
		Assert.Equal(new Vector3(-10, 50, 5), layer.transform.position);
		var o = layer.transform.position;
		// The child sits at its start plus a tenth of the layer's position on x and y: (1 − 1, 2 +
		// 5, 3) = (0, 7, 3).
		Assert.Equal(new Vector3(1 + o.x * 0.1f, 2 + o.y * 0.1f, 3), child.transform.localPosition);
	}

	// ---- the Kitchen scene: a shelf of these dishes

	KitchenFoodItem[] Kitchen(params DataFood.Type[] pShelf)
	{
		// r is assigned inside the scene builder, so it holds the shelf only after LoadScene has
		// run that builder.
		KitchenFoodItem[] r = null;
		StandIn.Scene("Kitchen", () =>
		{
			var o = Go("Kitchen");
			o.SetActive(false);
			Add<Kitchen>(o);
			// Claiming a dish opens either the lives or the undos pop-up, by the DataReward dialog
			// uids.
			Dialogs<KitchenDialogs>(Go("Dialogs", o.transform), Dialog<KitchenDialog_Item>("ITEM"), Dialog<KitchenDialog_Lives_Claim>(DataReward.DIALOG_LIVES), Dialog<KitchenDialog_Undos_Claim>(DataReward.DIALOG_UNDOS));
			Add<KitchenMain>(Go("Main", o.transform), m => m.lockedColor = LOCKED);
			r = pShelf.Select(t => Add<KitchenFoodItem>(Go(t.ToString(), o.transform), f => { f.type = t; f.gameObject.AddComponent<SpriteRenderer>(); })).ToArray();
			o.SetActive(true);
		});
		SceneManager.LoadScene("Kitchen");
		// A short run lets the scene start before the caller reads the shelf.
		StandIn.Run(0.05f);
		return r;
	}

	/// <summary>
	/// The colour the kitchen tints locked dishes with, and what the tests compare against.
	/// </summary>
	static readonly Color LOCKED = new Color(0.5f, 0.5f, 0.5f, 1);
	const DataFood.Type PIE = DataFood.Type.ProtonPie, PRETZEL = DataFood.Type.PlanetaryPretzel, WAFFLES = DataFood.Type.WormholeWaffles;

	[Fact]
	public void Kitchen_ShelfShowsClaimedDishes_UnlocksNewlyFoundOnes_KeepsTheRestLocked()
	{
		Persist(0);
		Player.food.AddRange(new[] { PIE, PRETZEL });
		// PIE was already seen and PRETZEL is newly found; WAFFLES was never found.
		Player.foodPrevious.Add(PIE);
		var shelf = Kitchen(PIE, PRETZEL, WAFFLES);
		Assert.Equal(new[] { Color.white, LOCKED, LOCKED }, shelf.Select(o => o.GetComponent<SpriteRenderer>().color));
		// Only the newly found dish is marked to unlock.
		Assert.Equal(new[] { false, true, false }, shelf.Select(o => o.unlock));

		// After a second the unlock has played: PRETZEL turns white and its particles run, while
		// WAFFLES stays locked.
		StandIn.Run(1f);
		Assert.Equal(new[] { Color.white, Color.white, LOCKED }, shelf.Select(o => o.GetComponent<SpriteRenderer>().color));
		Assert.Equal(new[] { false, false, true }, shelf.Select(o => o.assetOff.activeSelf));
		Assert.Equal(new[] { false, true, false }, shelf.Select(o => o.particlesNew.isPlaying && o.particlesUnlock.isPlaying));
		// A locked dish opens a global message instead of its card.
		Press(shelf[2].button);
		Assert.Equal("MESSAGE", Active(GlobalReference.dialogs));
		Press(shelf[1].button);
		Assert.Equal("ITEM", Active(KitchenGlobal.dialogs));
	}

	[Fact]
	public void Kitchen_DishCardClaimsItsRewardOnce_ThePopUpGrantsSavesAndClosesByKeyOrTap()
	{
		Persist(0);
		Player.food.AddRange(new[] { PIE, PRETZEL });
		// PRETZEL is found but not yet claimed, so its card offers a claim.
		var shelf = Kitchen(PIE, PRETZEL);
		Press(shelf[1].button);
		var card = (KitchenDialog_Item)KitchenGlobal.dialogs.active;
		Assert.Contains("<size=+10>+1 ", card.textClaimed.text);
		Assert.True(card.buttonClaim.gameObject.activeSelf);

		Press(card.buttonClaim);
		var cookies = (KitchenDialog_Undos_Claim)KitchenGlobal.dialogs.active;
		Assert.Equal("+1 TIME COOKIES!", cookies.textCount.text);
		Assert.True(cookies.particlesBurst.isPlaying);
		GlobalReference.data.Load();
		// Claiming PRETZEL granted one undo, saved at once and seen after reloading.
		Assert.Equal((1, 0), (Player.undos, Player.lives));
		Assert.Contains(PRETZEL, Player.foodPrevious);

		StandIn.Run(0.2f);
		// SELECT closes the pop-up and returns to the card, which now shows the claim as done.
		Tap(SELECT);
		StandIn.Run(0.2f);
		Assert.Same(card, KitchenGlobal.dialogs.active);
		Assert.False(card.buttonClaim.gameObject.activeSelf);
		Assert.True(card.textClaimed.gameObject.activeSelf);
		// A second SELECT neither closes the card nor claims again; undos stay at 1.
		Tap(SELECT);
		Assert.Same(card, KitchenGlobal.dialogs.active);
		Assert.Equal(1, Player.undos);
		Tap(KeyCode.Escape);
		StandIn.Run(0.2f);

		Press(shelf[0].button);
		Press(((KitchenDialog_Item)KitchenGlobal.dialogs.active).buttonClaim);
		var lives = (KitchenDialog_Lives_Claim)KitchenGlobal.dialogs.active;
		Assert.Equal("+1", lives.textCount.text);
		StandIn.Run(0.2f);
		// Tapping the lives pop-up closes it back to the dish card.
		Press(lives.buttonHit);
		StandIn.Run(0.2f);
		Assert.Equal("ITEM", Active(KitchenGlobal.dialogs));
		GlobalReference.data.Load();
		// The two claims together saved one undo and one life.
		Assert.Equal((1, 1), (Player.undos, Player.lives));
	}

	// ---- tutorials in a Play scene (Level.cs): a floor, a jelly, the dialogs' blocker, an intro; prefabs open and close by clips

	Level play;
	TutorialManager Tutorials => play.root.GetComponentInChildren<TutorialManager>(true);

	Level Play()
	{
		// Level (Level.cs) makes its own root and prefab holder; templates is redirected there so
		// Dialog builds prefabs inside the level.
		play = new Level();
		templates = play.prefabs.transform;
		// A floor from x = −3 to 3 at y = 0, with a Brute jelly standing on it at (0, 1, 0).
		play.Blocks(-3, 0, 0, 3, 0, 0);
		play.Jelly(Jelly.Type.Brute, 0, 1, 0);
		var d = play.root.GetComponentInChildren<PlayDialogs>(true);
		play.Part<DialogBlocker>(d.gameObject, "Blocker");
		// The intro dialog, whose end begins the level (see Begin).
		d.source.Add(new DialogManager.DialogItem { prefab = Dialog<PlayDialog_Intro>("INTRO") });
		return play;
	}

	// Loads the level and plays its intro, whose end begins the level (LEVEL_BEGIN).
	void Begin()
	{
		play.Load(true);
		// 0.5 s covers the intro's 0.2 s open and the time it takes to close.
		StandIn.Run(0.5f);
	}

	// A tutorial prefab; prompts neither block nor forbid, so the player can act.
	TutorialDialogSource Tutorial<T>(string pUid, Action<T> pSet = null) where T : Tutorial
	{
		var r = Add<T>(play.Go(pUid, play.prefabs.transform), o =>
		{
			var a = o.gameObject.AddComponent<Animation>();
			a.AddClip(Clip(0.2f, "Event_Opened"), "In");
			a.AddClip(Clip(0.2f, "Event_Closed"), "Out");
			// Prompts neither block nor forbid; Speech turns the blocker back on.
			o.blocker = false;
			o.inputs = new TutorialInput { tap = true, doubleTap = true, swipe = true, rotate = true };
			pSet?.Invoke(o);
		});
		(typeof(T).GetField("hand")?.GetValue(r) as GameObject)?.AddComponent<Animation>();
		// References start empty; Speech adds the "Door" one.
		return new TutorialDialogSource { uid = pUid, source = r, references = new List<TutorialDialogRefernce>() };
	}

	/// <summary>
	/// Null when nothing is open or when the open play dialog is not a tutorial.
	/// </summary>
	static Tutorial Open => PlayGlobal.dialogs.active as Tutorial;

	static PlayUISpeech[] Bubbles => PlayGlobal.ui.GetComponentsInChildren<PlayUISpeech>();

	static Tutorial_Speech.Tutorial_Speech_Bubble Bubble(string pText, float pDelay = 0, string pFocus = null) =>
		new Tutorial_Speech.Tutorial_Speech_Bubble { text = pText, format = true, delayStart = pDelay, focusReference = pFocus };

	// The level opens this conversation at its start; its uid is "HELLO".
	void Speech(Action<Tutorial_Speech> pSet, params Tutorial_Speech.Tutorial_Speech_Bubble[] pBubbles)
	{
		Play();
		Tutorials.levelStart = Tutorial<Tutorial_Speech>("HELLO", o =>
		{
			o.blocker = true;
			o.conversation.AddRange(pBubbles);
			pSet?.Invoke(o);
		});
		// A scene object named "Door" that bubbles can focus the camera on by name.
		Tutorials.levelStart.references.Add(new TutorialDialogRefernce { name = "Door", asset = play.Go("Door") });
		Begin();
		// Leaves time for the speech to open after the intro ends.
		StandIn.Run(0.7f);
	}

	[Fact]
	public void Tutorials_SpeechBubblesAdvanceByKeyOrTapThenClose()
	{
		// The second bubble waits 0.5 s and focuses on the Door.
		Speech(null, Bubble("hello"), Bubble("look", 0.5f, "Door"));
		var jelly = PlayGlobal.camera.target;
		// Bubble text is shown upper-cased, so "hello" reads "HELLO".
		Assert.Equal(new[] { "HELLO" }, Bubbles.Select(o => o.text.text));
		Tap(SELECT);
		Tap(SELECT);
		StandIn.Run(0.4f);
		// Both taps lead to only one bubble 0.4 s later; the second appears after its 0.5 s delay.
		Assert.Single(Bubbles);
		StandIn.Run(0.2f);
		Assert.Equal("LOOK", Bubbles.Last().text.text);
		Assert.Equal("Door", PlayGlobal.camera.target.name);

		StandIn.Run(0.3f);
		// A mouse press and release at one point, a frame apart, works as a tap that ends the
		// conversation.
		StandIn.Mouse(new Vector3(600, 300), true);
		StandIn.Frame();
		StandIn.Mouse(new Vector3(600, 300), false);
		StandIn.Run(0.3f);
		Assert.Null(Open);
		Assert.Same(jelly, PlayGlobal.camera.target);
		// On closing, the camera returns to the jelly and the tutorial is recorded under "TEST".
		Assert.True(Player.Tutorials_Contains("TEST", "HELLO"));
	}

	[Fact]
	public void Tutorials_ViewWalkthroughGoesFromViewToSwipeToZoomToPlayThenCloses()
	{
		Play();
		var view = Tutorial<Tutorial_View>("VIEW", o => o.pages = Kids(o.transform, 3));
		Begin();
		Tutorials.Open(view);
		StandIn.Run(0.3f);
		var pages = ((Tutorial_View)Open).pages;
		Func<int> page = () => Array.FindIndex(pages, o => o.activeSelf);
		Assert.Equal(0, page());

		Press(play.ui.buttonView);
		StandIn.Run(0.6f);
		Assert.Equal(1, page());
		// A 100-pixel leftward drag counts as the swipe step.
		StandIn.Mouse(new Vector3(600, 300), true);
		StandIn.Frame();
		StandIn.Mouse(new Vector3(500, 300), false);
		StandIn.Run(0.6f);
		Assert.Equal(2, page());
		// A scroll counts as the zoom step, after which the view walkthrough returns to its first
		// page.
		Input.StandIn_Axis("Mouse ScrollWheel", 0.1f);
		StandIn.Run(0.6f);
		Assert.Equal(0, page());
		Press(play.ui.buttonPlay);
		StandIn.Run(0.3f);
		Assert.Null(Open);
		Assert.True(Player.Tutorials_Contains("TEST", "VIEW"));
	}

	[Fact]
	public void Tutorials_AViewWalkthroughClosedEarlyHearsNoMoreOfTheView()
	{
		Play();
		var view = Tutorial<Tutorial_View>("VIEW", o => o.pages = Kids(o.transform, 3));
		Begin();
		Tutorials.Open(view);
		StandIn.Run(0.3f);
		PlayGlobal.dialogs.Close(Open);
		StandIn.Run(0.3f);
		var n = Bubbles.Length;
		Press(play.ui.buttonView);
		StandIn.Run(0.6f);
		// Once closed, the view button no longer drives the walkthrough, so no new bubble appears.
		Assert.Equal(n, Bubbles.Length);
	}

	// Moved to the end of the scene, the intro wakes after the camera that reads it.
	[Fact]
	public void Tutorials_TheIntroBeginsTheLevelWhenTheCameraWakesFirst()
	{
		Play();
		var intro = play.root.GetComponentInChildren<PlayIntro>(true);
		// Reparenting out and back moves the intro to the end of the root's children.
		intro.transform.SetParent(play.prefabs.transform, false);
		intro.transform.SetParent(play.root.transform, false);
		Begin();
		Assert.Equal(PlayLevel.State.Play, play.level.state);
		Assert.Equal(PlayCamera.Mode.Follow, play.camera.mode);
		Assert.Same(intro, play.camera.intro);
	}

	static void Key(KeyCode pKey, float pTime = 0.6f)
	{
		Tap(pKey);
		StandIn.Run(pTime);
	}

	// A turn of the world by the keys: hold the rotate key, a quarter turn, let go.
	static void Turn(KeyCode pWay)
	{
		// Space is held as the rotate modifier while the arrow key turns.
		StandIn.Key(KeyCode.Space, true);
		StandIn.Run(0.1f);
		Key(pWay, 1);
		StandIn.Key(KeyCode.Space, false);
		StandIn.Run(1);
	}

	// Brute (selected) at (0, 1, 0) and Bianca at (2, 1, 0), between walls that keep them through the turns.
	Jelly Prompts()
	{
		Play();
		// Walls at x = −4 and x = 4, rising from y = 1 to 3.
		play.Blocks(-4, 1, 0, -4, 3, 0);
		play.Blocks(4, 1, 0, 4, 3, 0);
		return play.Jelly(Jelly.Type.Bianca, 2, 1, 0);
	}

	// Each prompt as the level's start: the intro's end opens it with the jellies where the level put them and no move
	// counted; another prompt's action leaves it open, its own closes it and it is recorded.
	[Theory]
	[InlineData("SWIPE"), InlineData("SWIPE Z"), InlineData("SWIPE Z PC"), InlineData("MOVE KEYS"), InlineData("ROTATE"), InlineData("ROTATE PC"), InlineData("SWITCHING")]
	public void Tutorials_APromptAtTheLevelStartOpensAtTheIntrosEnd_LeavesTheJellies_ClosesOnlyOnItsAction(string pUid)
	{
		var bianca = Prompts();
		var brute = play.jellies.jelly;
		// Each prompt pairs one action that must leave it open with the one that closes it.
		Action move = () => Key(KeyCode.RightArrow), turn = () => Turn(KeyCode.LeftArrow), swap = () => Key(KeyCode.Tab);
		var (tutorial, wrong, act) = new (TutorialDialogSource tutorial, Action wrong, Action act)[]
		{
			(Tutorial<Tutorial_Swipe>("SWIPE"), swap, move),
			(Tutorial<Tutorial_SwipeZ>("SWIPE Z"), swap, move),
			(Tutorial<Tutorial_SwipeZ_PC>("SWIPE Z PC"), swap, move),
			(Tutorial<Tutorial_MoveKeys>("MOVE KEYS"), swap, move),
			(Tutorial<Tutorial_Rotate>("ROTATE"), move, turn),
			(Tutorial<Tutorial_Rotate_PC>("ROTATE PC"), swap, turn),
			(Tutorial<Tutorial_Switching>("SWITCHING"), move, swap),
		}.Single(o => o.tutorial.uid == pUid);
		Tutorials.levelStart = tutorial;
		Begin();
		Assert.IsType(tutorial.source.GetType(), Open);
		// When the prompt opens, both jellies are where the level placed them and no move has been
		// counted.
		Assert.Equal((new Vector3(0, 1, 0), new Vector3(2, 1, 0), 0), (brute.transform.position, bianca.transform.position, play.level.statistics.moves));
		wrong();
		Assert.NotNull(Open);
		act();
		StandIn.Run(0.3f);
		Assert.True(Open == null && Player.Tutorials_Contains("TEST", pUid));
	}

	[Fact]
	public void Tutorials_EachPromptClosesOnTheActionItAsksFor()
	{
		var bianca = Prompts();
		// The level also gets a Bloat at (−2, 1, 0), a computer block and an exit trigger, for the
		// prompts that refer to them.
		var bloat = play.Jelly(Jelly.Type.Bloat, -2, 1, 0);
		play.Block<BlockComputer>(-3, 1, 0).name = "Computer";
		play.Trigger<TriggerExit>(3, 1, 0);
		Begin();
		var cases = new (TutorialDialogSource tutorial, Action first, Action act)[]
		{
			(Tutorial<Tutorial_Switching_UI>("SWITCHING UI"), () => play.Click(bloat.transform.position), () => play.Click(bianca.transform.position)),
			(Tutorial<Tutorial_Bianca>("BIANCA"), null, () => Key(KeyCode.Return)),
			(Tutorial<Tutorial_Computers>("COMPUTERS"), null, () => Key(KeyCode.Return)),
			(Tutorial<Tutorial_Computers_PC>("COMPUTERS PC"), null, () => Key(KeyCode.Return)),
			(Tutorial<Tutorial_TimeCookies>("TIME COOKIES"), () => Key(KeyCode.Backspace), () => Press(play.ui.buttonUndo)),
		};
		// Cases run one after another in the same level, so each starts from the state the last
		// left behind.
		foreach (var (tutorial, first, act) in cases)
		{
			Tutorials.Open(tutorial);
			StandIn.Run(0.3f);
			Assert.Equal(tutorial.source.GetType(), Open?.GetType());
			if (first != null)
			{
				first();
				StandIn.Run(0.3f);
				Assert.NotNull(Open);
			}
			act();
			StandIn.Run(0.3f);
			Assert.True(Open == null && Player.Tutorials_Contains("TEST", tutorial.uid), tutorial.uid);
		}
	}

	/// <summary>
	/// The four input allowances in the same order as TutorialInput: tap, double tap, swipe,
	/// rotate.
	/// </summary>
	static (bool, bool, bool, bool) Allowed => (PlayGlobal.game.inputAllowTap, PlayGlobal.game.inputAllowDoubleTap, PlayGlobal.game.inputAllowSwipe, PlayGlobal.game.inputAllowRotate);

	[Fact]
	public void Tutorials_ALevelOpensItsTutorialOnce_WithItsInputs_ThenRestoresForcesRecordsAndChains()
	{
		Speech(o =>
		{
			o.inputs = new TutorialInput { swipe = true };
			o.inputForceOnClosed = new[] { new TutorialInputOverride { type = TutorialInputOverride.Type.DoubleTap } };
			o.tutorialOnClosed = Tutorial<Tutorial_MoveKeys>("MOVE");
		}, Bubble("hello"));
		// While the speech is open, only swipe is allowed, as its inputs say.
		Assert.Equal((false, false, true, false), Allowed);

		Tap(SELECT);
		StandIn.Run(0.3f);
		// After the speech closes, the allowances change to these values while the chained MOVE
		// prompt is open.
		Assert.Equal((true, false, true, true), Allowed);
		Assert.IsType<Tutorial_MoveKeys>(Open);
		GlobalReference.data.Load();
		Assert.True(Player.Tutorials_Contains("TEST", "HELLO"));
		// HELLO is saved on closing, and MOVE is not saved while it is still open.
		Assert.False(Player.Tutorials_Contains("TEST", "MOVE"));

		Tutorials.Open(Tutorials.levelStart);
		StandIn.Run(0.3f);
		// Asking again for a tutorial that has already been recorded creates no new speech.
		Assert.Empty(Object.FindObjectsOfType<Tutorial_Speech>());
	}
}
