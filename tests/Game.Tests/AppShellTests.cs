/*
 * Drives the game the way it runs when started: Launch registers builders for the Splash and
 * MainMenu scenes with StandIn, loads Splash and runs one frame, and the tests then advance time,
 * tap keys or release the game's buttons directly. Relaunch clears the static event and input
 * managers and the screen, then launches again, so anything a test asserts after it must have come
 * back from the save. Dialogs are reached by uid through GlobalReference.dialogs, and Console_
 * captures console output so that URLs, platform errors and analytics lines can be checked. The
 * tests cover the save, the splash and loading flow, stacked dialogs, the settings panels,
 * sharing, notifications, music fades, progression, quality tiers and build variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrivoMex;
using BrivoMex.Data;
using CymeLio.Dialogs;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The app shell as the game starts it: the Splash scene's objects from the host, then frames, keys and the game's
// own buttons.
public class AppShellTests : StandInTest
{
	/// <summary>
	/// Read through GlobalReference on every use, so after Relaunch it returns whichever player the
	/// new launch loaded or created.
	/// </summary>
	static DataPlayer Player => GlobalReference.data.player;

	// Loads the first scene as the host does and runs its first frame.
	static void Launch()
	{
		// Both scenes are registered because the splash later loads MainMenu by name. Without the
		// second builder that load would find nothing.
		StandIn.Scene("Splash", Scenes.Splash);
		StandIn.Scene("MainMenu", Scenes.MainMenu);
		SceneManager.LoadScene("Splash");
		// Runs the splash's first frame, which is where the save is read and the launch is counted
		// (see the first test).
		StandIn.Frame();
	}

	// A second run: a new world that reads the save from disk.
	static void Relaunch()
	{
		// EventManager and InputManager are static and keep their state across StandIn.Reset, so
		// they are flushed here. Otherwise listeners from the first run would still answer keys
		// and events.
		StandIn.Reset();
		PlayerPrefs.StandIn_Reset();
		EventManager.Flush(EventManager.EventScope.Global);
		InputManager.Flush(InputManager.InputScope.Global);
		// A dialog narrows the mask to its own layer, so the mask is put back to All before the
		// new run starts.
		InputManager.keyLayerMask = InputKey.InputLayer.All;
		// Putting the screen back to 1280x720 means a later width of 1600 can only have come from
		// the save.
		Screen.SetResolution(1280, 720, true);
		Launch();
	}

	// The main menu of a first run, its notifications prompt dismissed with the cancel key.
	static MainMenuUI ToMainMenu()
	{
		Launch();
		// 2.5 seconds gets past the splash and loading steps, which end by about 2.3 seconds (see
		// the splash timing test). On a first run the notifications prompt is open by then, and
		// Escape closes it.
		StandIn.Run(2.5f);
		Tap(KeyCode.Escape);
		return Object.FindObjectOfType<MainMenuUI>();
	}

	/// <summary>
	/// Returns null when no dialog with that uid is active. The tests rely on this to assert that a
	/// dialog has closed.
	/// </summary>
	static Dialog Open(string pUid) => GlobalReference.dialogs.GetActiveFromName(pUid);

	// Opens a dialog and runs a frame so its buttons have started.
	static T Show<T>(string pUid) where T : Dialog
	{
		// The cast throws if the dialog under that uid is of another type, so a wrong T fails the
		// test at once.
		T r = (T)GlobalReference.dialogs.Open(pUid);
		StandIn.Frame();
		return r;
	}

	static T Press<T>(InputColliderTouchButton pButton, string pOpens) where T : Dialog
	{
		// Calls the release handler directly and skips pointer hit-testing. The frame that follows
		// lets whatever dialog the button opened run its start.
		pButton.Input_Released();
		StandIn.Frame();
		return (T)Open(pOpens);
	}

	/// <summary>
	/// pErrors picks stderr instead of stdout. The old writer is put back in finally, so a throwing
	/// action still leaves the console as it was.
	/// </summary>
	static string Console_(Action pAction, bool pErrors = false)
	{
		TextWriter old = pErrors ? Console.Error : Console.Out;
		StringWriter r = new StringWriter();
		if (pErrors) Console.SetError(r); else Console.SetOut(r);
		try { pAction(); }
		finally { if (pErrors) Console.SetError(old); else Console.SetOut(old); }
		return r.ToString();
	}

	/// <summary>
	/// A first run with no save counts the launch as 1, takes the default key and volume values,
	/// and writes the save under PLAYERPREFS_NAME straight away.
	/// </summary>
	[Fact]
	public void LaunchWithNoSaveStartsFromDefaultsAndSavesTheLaunch()
	{
		Launch();
		Assert.Equal(1, Player.launchCount);
		Assert.Equal(KeyCode.Escape, Player.input.keyCancel.key);
		Assert.Equal(DataPlayer.DEFAULT_VOLUME_MUSIC, Player.volumeMusic);
		Assert.True(PlayerPrefs.HasKey(DataManager.PLAYERPREFS_NAME));
		Assert.NotNull(GlobalReference.notifications);
	}

	[Fact]
	public void LaunchWithASaveFindsTheLastRunsPlayer()
	{
		Launch();
		string uid = Player.uid;
		Player.Progression_Set("LEVEL 0", 30f, 2, 0, 12, 0);
		// Saving here is needed because Relaunch keeps only what is written to the save.
		GlobalReference.data.Save();

		Relaunch();
		Assert.Equal(uid, Player.uid);
		Assert.Equal(2, Player.launchCount);
		Assert.Equal(2, Player.Progression_FromName("LEVEL 0").stars);
	}

	/// <summary>
	/// A save that fails its check is thrown away as a whole: a new uid and a launch count of 1
	/// show that a fresh player was made.
	/// </summary>
	[Fact]
	public void LaunchWithATamperedSaveStartsFromDefaults()
	{
		Launch();
		string uid = Player.uid;
		// Inside the checked slice: the hash no longer matches.
		char[] data = PlayerPrefs.GetString(DataManager.PLAYERPREFS_NAME).ToCharArray();
		// The swap always changes the character: an 'A' becomes 'B', and anything else becomes
		// 'A'.
		data[10] = data[10] == 'A' ? 'B' : 'A';
		PlayerPrefs.SetString(DataManager.PLAYERPREFS_NAME, new string(data));
		// Saved so that the altered string is what the next launch reads.
		PlayerPrefs.Save();

		Relaunch();
		Assert.NotEqual(uid, Player.uid);
		Assert.Equal(1, Player.launchCount);
		Assert.Equal(KeyCode.Escape, Player.input.keyCancel.key);
	}

	/// <summary>
	/// Timing from launch: no loading dialog at 1.9 s, the dialog open by 2.1 s with the menu not
	/// yet built, and by 2.3 s MainMenu loaded, the splash gone and the dialog closed.
	/// </summary>
	[Fact]
	public void SplashWaitsItsTimeThenTheLoadingDialogBringsTheMainMenu()
	{
		Launch();
		StandIn.Run(1.9f);
		Assert.Null(Open("LOADING"));
		StandIn.Run(0.2f);
		Assert.NotNull(Open("LOADING"));
		Assert.Null(Object.FindObjectOfType<MainMenuUI>());

		StandIn.Run(0.2f);
		Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
		Assert.Null(Object.FindObjectOfType<Splash>());
		Assert.NotNull(Object.FindObjectOfType<MainMenuUI>());
		Assert.Null(Open("LOADING"));
		// Once the menu is up, the dialog camera clears depth only, so the scene shows through
		// behind the dialogs.
		Assert.Equal(CameraClearFlags.Depth, GlobalReference.dialogs.camera.clearFlags);
	}

	[Fact]
	public void LoadingALevelShowsProgressAndBlanksTheScreenWhileItsSceneLoads()
	{
		ToMainMenu();
		object started = null;
		// The load-start event carries the scene name as its payload, which the listener keeps for
		// the assert.
		EventManager.AddListener(Game.EVENT_LOAD_START, o => started = o);
		GlobalReference.game.LoadLevel(2);
		GlobalDialog_Loading loading = (GlobalDialog_Loading)Open("LOADING");
		Assert.Equal("Level_03", started);
		Assert.Equal("LOADING...", loading.percent.text);

		// A progress of 0.456 shows as 45%, so the percentage is cut down rather than rounded
		// (45.6 gives 45). The bar width of 547.2 equals 0.456 × 1200, so a full bar is 1200 wide.
		EventManager.Call("Scene_Loading", 0.456f);
		Assert.Equal("LOADING 45%", loading.percent.text);
		Assert.Equal(547.2f, loading.bar.dimensions.x, 3);
		StandIn.Run(0.15f);
		// While the level's scene loads, the dialog camera clears to a solid colour, which blanks
		// the screen.
		Assert.Equal(CameraClearFlags.SolidColor, GlobalReference.dialogs.camera.clearFlags);
		Assert.True(SceneManager.GetSceneByName("Level_03").isLoaded);
		Assert.Null(Object.FindObjectOfType<MainMenuUI>());
	}

	[Fact]
	public void MainMenuOpensSettingsAndPlayLoadsTheMap()
	{
		MainMenuUI menu = ToMainMenu();
		Assert.NotNull(Press<GlobalDialog_Settings>(menu.buttonSettings, "SETTINGS"));
		Tap(KeyCode.Escape);
		Assert.Null(Open("SETTINGS"));

		// On the main menu, Space acts as play. The Map scene is loaded 0.2 s later.
		Tap(KeyCode.Space);
		StandIn.Run(0.2f);
		Assert.True(SceneManager.GetSceneByName("Map").isLoaded);
	}

	[Fact]
	public void MainMenuExitsOnlyThroughTheConfirmDialog()
	{
		ToMainMenu();
		// Escape on the menu opens the exit confirmation after a short delay. Escape on that
		// dialog cancels it, and Space on it confirms and quits.
		Tap(KeyCode.Escape);
		StandIn.Run(0.15f);
		Assert.Equal("Leaving?", ((GlobalDialog_Confirm)Open("CONFIRM")).textTitle.text);
		Tap(KeyCode.Escape);
		Assert.Null(Open("CONFIRM"));
		Assert.False(StandIn.quitting);

		Tap(KeyCode.Escape);
		StandIn.Run(0.15f);
		Tap(KeyCode.Space);
		Assert.True(StandIn.quitting);
	}

	[Fact]
	public void StackedDialogsTakeTheKeysOneAtATime()
	{
		ToMainMenu();
		GlobalDialog_Settings settings = Show<GlobalDialog_Settings>("SETTINGS");
		Press<GlobalDialog_Credits>(settings.buttonCredits, "CREDITS");
		// While a dialog is stacked on another, only the dialog key layer is live in the mask.
		Assert.Equal(GlobalReference.INPUT_KEY_DIALOGS, InputManager.keyLayerMask);

		// Each Escape closes only the top dialog. The full mask comes back only after the last
		// dialog closes.
		Tap(KeyCode.Escape);
		Assert.Null(Open("CREDITS"));
		Assert.NotNull(Open("SETTINGS"));
		Tap(KeyCode.Escape);
		Assert.Null(Open("SETTINGS"));
		Assert.Equal(InputKey.InputLayer.All, InputManager.keyLayerMask);
	}

	[Fact]
	public void VolumeSlidersSetThePlayerTheAudioChannelsAndTheSave()
	{
		ToMainMenu();
		GlobalDialog_Settings settings = Show<GlobalDialog_Settings>("SETTINGS");
		settings.sliderMusic.Set(0.25f);
		settings.sliderFX.Set(0.5f);
		// A music level of 0.25 gives a bar width of 100, so the slider bar's full width is 400.
		Assert.Equal(100f, settings.sliderMusicBar.dimensions.x);
		Assert.Equal(0.25f, Player.volumeMusic);
		Assert.Equal(0.25f, GlobalReference.audio.channelMusic.volume);
		Assert.Equal(0.5f, GlobalReference.audio.channelSFX.volume);

		// Closing the settings dialog writes the save. Load then reads both volumes back from it.
		Tap(KeyCode.Escape);
		GlobalReference.data.Load();
		Assert.Equal(0.25f, Player.volumeMusic);
		Assert.Equal(0.5f, Player.volumeFX);
	}

	[Fact]
	public void FullScreenButtonTogglesTheScreen()
	{
		ToMainMenu();
		bool was = Screen.fullScreen;
		Show<GlobalDialog_Settings>("SETTINGS").buttonFullscreen.Input_Released();
		Assert.Equal(!was, Screen.fullScreen);
	}

	[Fact]
	public void ResetProgressIsConfirmedSavedAndRestartsFromSplash()
	{
		ToMainMenu();
		Player.Progression_Set("LEVEL 0", 30f, 3, 0, 12, 0);
		GlobalReference.data.Save();
		GlobalDialog_Settings settings = Show<GlobalDialog_Settings>("SETTINGS");
		// The reset runs only after Yes on the confirmation. Within 0.2 s the game is back at
		// Splash with a single Game object, and the reloaded save has no progress and a launch
		// count of 0.
		Press<GlobalDialog_Confirm>(settings.buttonReset, "CONFIRM").buttonYes.Input_Released();
		StandIn.Run(0.2f);

		Assert.True(SceneManager.GetSceneByName("Splash").isLoaded);
		Assert.Single(Object.FindObjectsOfType<Game>());
		GlobalReference.data.Load();
		Assert.Empty(Player.progression);
		Assert.Equal(0, Player.launchCount);
		// The restarted splash then goes on to the main menu as a normal launch does.
		StandIn.Run(3f);
		Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
	}

	[Fact]
	public void ResetTutorialsKeepsProgressAndIsSaved()
	{
		ToMainMenu();
		Player.Progression_Set("LEVEL 0", 30f, 3, 0, 12, 0);
		Player.Tutorials_Add("LEVEL 0", "SWIPE", new TutorialInput());
		GlobalReference.data.Save();
		// Unlike a progress reset, this button opens no confirmation. It clears only the
		// tutorials, keeps the stars and restarts from Splash.
		Show<GlobalDialog_Settings>("SETTINGS").buttonResetTutorials.Input_Released();
		StandIn.Run(0.2f);

		Assert.True(SceneManager.GetSceneByName("Splash").isLoaded);
		Assert.Empty(Player.tutorials);
		Assert.Equal(3, Player.Progression_FromName("LEVEL 0").stars);
	}

	static GlobalDialog_Settings_Input InputPanel(out GlobalDialog_Settings_Input_KeyboardItem[] pRows)
	{
		GlobalDialog_Settings_Input r = Press<GlobalDialog_Settings_Input>(Show<GlobalDialog_Settings>("SETTINGS").buttonSettingsInput, "SETTINGS INPUT");
		// The rows are read from the dragger's content object, so they come in that object's child
		// order.
		pRows = r.keyboardItemsDragger.target.GetComponentsInChildren<GlobalDialog_Settings_Input_KeyboardItem>();
		return r;
	}

	static void Rebind(GlobalDialog_Settings_Input_KeyboardItem pRow, KeyCode pKey)
	{
		// A row's button opens the get-key dialog, and the next key tapped becomes that row's
		// binding.
		Assert.NotNull(Press<GlobalDialog_Settings_Input_GetKey>(pRow.button, "SETTINGS INPUT GET KEY"));
		Tap(pKey);
	}

	[Fact]
	public void RebindingAKeyRefusesOneTheSameKindOfBindingUses()
	{
		ToMainMenu();
		GlobalDialog_Settings_Input panel = InputPanel(out GlobalDialog_Settings_Input_KeyboardItem[] rows);
		// Rows 0 and 1 hold the left and right keys. Binding J to right is refused while left
		// already uses J, so right keeps RightArrow.
		Assert.Equal(16, rows.Length);
		Rebind(rows[0], KeyCode.J);
		Assert.Equal(KeyCode.J, Player.input.keyLeft.key);
		Assert.Equal("J", rows[0].textKey.text);
		Rebind(rows[1], KeyCode.J);
		Assert.Equal(KeyCode.RightArrow, Player.input.keyRight.key);

		int changed = 0;
		EventManager.AddListener(GlobalReference.EVENT_INPUT_CHANGED, o => changed++);
		// The input-changed event fires once, when the panel closes, and not on each rebind; the
		// rebinding is in the save by then.
		panel.buttonClose.Input_Released();
		Assert.Equal(1, changed);
		GlobalReference.data.Load();
		Assert.Equal(KeyCode.J, Player.input.keyLeft.key);
	}

	[Fact]
	public void AClosedPanelLeavesNoListenerOnItsOldCancelKey()
	{
		ToMainMenu();
		GlobalDialog_Settings_Input panel = InputPanel(out GlobalDialog_Settings_Input_KeyboardItem[] rows);
		// The last row is rebound to Q here. After the panel closes, Escape must no longer reach
		// any listener the panel left behind.
		Rebind(rows[15], KeyCode.Q);
		panel.buttonClose.Input_Released();
		StandIn.Frame();

		int changed = 0;
		EventManager.AddListener(GlobalReference.EVENT_INPUT_CHANGED, o => changed++);
		Tap(KeyCode.Escape);
		Assert.Equal(0, changed);
	}

	static GlobalDialog_Settings_Video VideoPanel() =>
		Press<GlobalDialog_Settings_Video>(Show<GlobalDialog_Settings>("SETTINGS").buttonSettingsVideo, "SETTINGS VIDEO");

	static void PressResolution(GlobalDialog_Settings_Video pPanel, int pWidth)
	{
		GlobalDialog_Settings_Video_ResolutionItem[] rows = pPanel.draggerResolution.target.GetComponentsInChildren<GlobalDialog_Settings_Video_ResolutionItem>();
		// Array.Find returns null when no row has that width, so the width must be one the panel
		// lists.
		Array.Find(rows, o => o.data.width == pWidth).button.Input_Released();
		StandIn.Frame();
	}

	[Fact]
	public void VideoQualityAppliesAtOnceAndANewResolutionRevertsAfterTenSeconds()
	{
		ToMainMenu();
		GlobalDialog_Settings_Video panel = VideoPanel();
		// The first quality row is level 0. It takes effect at once: quality settings, the
		// player's stored quality, the 2D toolkit platform and the row's selected colour.
		GlobalDialog_Settings_Video_QualityItem low = panel.containerQuality.GetComponentsInChildren<GlobalDialog_Settings_Video_QualityItem>()[0];
		low.button.Input_Released();
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(0, Player.videoQuality);
		Assert.Equal("2x", tk2dSystem.CurrentPlatform);
		Assert.Equal(low.colorSelected, low.background.color);

		// A new resolution applies straight away, behind a confirmation. Left unanswered, it is
		// still 1024 at 9.8 s and has gone back to 1280 by 10.1 s, with the dialog closed.
		PressResolution(panel, 1024);
		Assert.Equal(1024, Screen.width);
		Assert.NotNull(Open("CONFIRM"));
		StandIn.Run(9.8f);
		Assert.Equal(1024, Screen.width);
		StandIn.Run(0.3f);
		Assert.Equal(1280, Screen.width);
		Assert.Null(Open("CONFIRM"));
	}

	[Fact]
	public void AKeptResolutionAndQualityAreRestoredAtTheNextLaunch()
	{
		ToMainMenu();
		GlobalDialog_Settings_Video panel = VideoPanel();
		panel.containerQuality.GetComponentsInChildren<GlobalDialog_Settings_Video_QualityItem>()[0].button.Input_Released();
		PressResolution(panel, 1600);
		// Space keeps the new resolution, and Escape then closes only the video panel, so settings
		// stays open.
		Tap(KeyCode.Space);
		Tap(KeyCode.Escape);
		Assert.NotNull(Open("SETTINGS"));

		Relaunch();
		// The 1600x900 screen and quality 0 come from the save, because Relaunch put the screen at
		// 1280x720 first.
		Assert.Equal(1600, Screen.width);
		Assert.Equal(900, Screen.height);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void ShareOpensTheLinksWithTheTextEscapedAndIsSeenOnce()
	{
		ToMainMenu();
		GlobalDialog_Share share = Show<GlobalDialog_Share>("SHARE");
		// The links are opened through OpenURL, whose output is printed to the console and caught
		// here. The share URL and text are URL-encoded: "://" becomes %3A%2F%2F, "&" becomes %26
		// and spaces become "+".
		string log = Console_(() =>
		{
			share.buttonFacebook.Input_Released();
			share.buttonTwitter.Input_Released();
		});
		Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=http%3A%2F%2Fwww.sharepage.example\n", log);
		Assert.Contains("OpenURL: https://twitter.com/intent/tweet?url=http%3A%2F%2Fwww.sharepage.example&text=Rolling+jellies+%26+turning+gravity!&hashtags=BrivoMex,IndieDev\n", log);
		GlobalReference.data.Load();
		// Pressing a share button also records seenRate in the save.
		Assert.True(Player.seenRate);
	}

	[Fact]
	public void NotificationsPromptOpensOnceAndClosesWhenRegistered()
	{
		Launch();
		StandIn.Run(2.5f);
		GlobalDialog_Notifications notify = (GlobalDialog_Notifications)Open("NOTIFY");
		StandIn.Frame();
		// Registering prints its result and closes the prompt. After a relaunch the prompt no
		// longer opens, even though the menu is reached.
		Assert.Contains("NOTIFICATIONS: Registered", Console_(() => notify.buttonNotify.Input_Released()));
		Assert.Null(Open("NOTIFY"));

		Relaunch();
		StandIn.Run(2.5f);
		Assert.NotNull(Object.FindObjectOfType<MainMenuUI>());
		Assert.Null(Open("NOTIFY"));
	}

	[Fact]
	public void WithoutSteamTheGameRunsOnAndDishesAreStillRecorded()
	{
		// With no Steam running, its init error goes to stderr. After that, achievements and the
		// flow to the menu write nothing more to stderr, and the dishes are kept in the order they
		// were given.
		Assert.Contains("SteamAPI_Init() failed", Console_(Launch, true));
		string errors = Console_(() =>
		{
			Player.Food_Set(new List<DataFood.Type> { DataFood.Type.ProtonPie, DataFood.Type.CometCupcake });
			GlobalReference.platforms.Achievements_Show();
			StandIn.Run(2.5f);
		}, true);
		Assert.Equal("", errors);
		Assert.Equal(new[] { DataFood.Type.ProtonPie, DataFood.Type.CometCupcake }, Player.food);
		Assert.NotNull(Object.FindObjectOfType<MainMenuUI>());
	}

	[Fact]
	public void AnalyticsGetsThePlayerAndEveryLoadedScene()
	{
		string log = Console_(() =>
		{
			Launch();
			StandIn.Run(2.5f);
		});
		// Analytics is given the player's uid and a SCENE event for each loaded scene, MainMenu
		// included.
		Assert.Contains("Analytics: user " + Player.uid + "\n", log);
		Assert.Contains("Analytics: SCENE {SCENE: MainMenu}\n", log);
	}

	[Fact]
	public void MusicFadesInAtStartAndOutWithItsCallback()
	{
		Launch();
		AudioPlayer music = GlobalReference.audio.channelMusic.players[0];
		Assert.True(music.playing);
		StandIn.Run(4f);
		// The music fades in over several seconds: it sits between 0.1 and 0.4 at 4 s and has
		// reached the default level by 8.1 s.
		Assert.InRange(music._audio.volume, 0.1f, 0.4f);
		StandIn.Run(4.1f);
		Assert.Equal(DataPlayer.DEFAULT_VOLUME_MUSIC, music._audio.volume, 3);

		bool done = false;
		// The fade-out starts from the current level, then calls its callback and stops the player
		// within 2.1 s.
		GlobalReference.audio.Music_FadeOut(() => done = true);
		StandIn.Frame();
		Assert.InRange(music._audio.volume, 0.45f, 0.5f);
		StandIn.Run(2.1f);
		Assert.True(done);
		Assert.False(music.playing);
	}

	[Fact]
	public void ProgressKeepsTheBestStarsAndNextFollowsTheLevelList()
	{
		Launch();
		Assert.Equal("LEVEL 0", Player.Progression_Next().name);
		// Progression_Set returns true when the result is better. A worse run returns false and
		// leaves the stored time at 50.
		Assert.True(Player.Progression_Set("LEVEL 0", 50f, 2, 0, 20, 1));
		Player.Progression_SetPrevious();
		Assert.False(Player.Progression_Set("LEVEL 0", 30f, 2, 0, 15, 0));
		Assert.Equal(50f, Player.Progression_FromName("LEVEL 0").time);
		// Three stars beat two. The snapshot taken by Progression_SetPrevious still holds the
		// older two stars.
		Assert.True(Player.Progression_Set("LEVEL 0", 40f, 3, 0, 18, 0));
		Assert.Equal(2, Player.progressionPrevious[0].stars);
		Player.Progression_Set("LEVEL 1", 60f, 1, 0, 30, 2);
		// The total counts three stars for LEVEL 0 and one for LEVEL 1, giving 4.
		Assert.Equal(4, Player.Progression_GetTotalStars());
		Assert.Equal("LEVEL 2", Player.Progression_Next().name);
		Player.Progression_Set("LEVEL 4", 60f, 1, 0, 30, 2);
		Assert.Null(Player.Progression_Next());
	}

	/// <summary>
	/// Builds one tier entry: a quality index and the resource path loaded for it.
	/// </summary>
	static SolsaVoQualityResource Tier(int pQuality, string pPath) => new SolsaVoQualityResource { quality = new QualityType { index = pQuality }, resourcePath = pPath };

	[Fact]
	public void QualityTierChoosesItsPrefabsTexturesAndMaterials()
	{
		Launch();
		// Launch leaves the quality at 1, so only entries tagged with index 1 are used below.
		Assert.Equal(1, CymeLio.QualityManager.instance.qualitySetting);
		GameObject assets = new GameObject("Assets");
		// The asset holder is inactive, so the registered prefab does not wake as a scene object.
		assets.SetActive(false);
		new GameObject("Rock Medium").transform.SetParent(assets.transform);
		StandIn.Asset("Rocks/Medium", assets.transform.GetChild(0).gameObject);
		Texture2D wall = new Texture2D(4, 4) { name = "Wall" }, bump = new Texture2D(4, 4);
		StandIn.Asset("Walls/Medium", new SolsaVoResourceCollection { assets = new List<Object> { wall } });
		StandIn.Asset("Bumps/Medium", bump);

		GameObject level = new GameObject("Level");
		// The level stays inactive until all four components are set up, so they wake with their
		// data in place.
		level.SetActive(false);
		level.AddComponent<SolsaVoQualityResourceManager>().maps = new[] { new SolsaVoQualityResourceMap { name = "Walls", map = new List<SolsaVoQualityResource> { Tier(0, "Walls/Low"), Tier(1, "Walls/Medium") } } };
		SolsaVoQualityResourceLoader loader = level.AddComponent<SolsaVoQualityResourceLoader>();
		// A tier entry whose prefab is missing is skipped.
		loader.resources = new List<SolsaVoQualityResource> { Tier(0, "Rocks/Low"), Tier(1, "Rocks/Missing"), Tier(1, "Rocks/Medium") };
		loader.container = level.transform;
		Material material = level.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		level.AddComponent<SolsaVoQualityTextureManager>().slots = new[] { new SolsaVoQualityTextureSlot { slot = "_MainTex", textureName = "Wall" } };
		level.GetComponent<SolsaVoQualityTextureManager>().textureCollection = "Walls";
		level.AddComponent<SolsaVoQualityManageMaterials>().materials = new List<SolsaVoQualityManageMaterial> { new SolsaVoQualityManageMaterial { quality = new QualityType { index = 1 }, sharedMaterial = material, shaderSlot = "_BumpMap", textureResourcePath = "Bumps/Medium" } };
		level.SetActive(true);

		// The tier-0 entry is passed over and the missing path is skipped, so exactly one instance
		// is loaded, named as a clone of the medium rock.
		Assert.True(loader.loaded);
		Assert.Equal("Rock Medium(Clone)", Assert.Single(loader.loadedResources).name);
		// The texture manager picks "Wall" from the collection that the "Walls" map gives for tier
		// 1. The material manager puts the bump texture into _BumpMap.
		Assert.Same(wall, material.mainTexture);
		Assert.Same(bump, material.GetTexture("_BumpMap"));
	}

	[Fact]
	public void ResourceManagerWithoutAQualityManagerLoadsNothingQuietly()
	{
		// Only Global is set up here, so no quality manager exists. Waking the manager must then
		// write nothing to stderr.
		CymeLio.Global.Init();
		GameObject level = new GameObject("Level");
		level.SetActive(false);
		level.AddComponent<SolsaVoQualityResourceManager>().maps = new[] { new SolsaVoQualityResourceMap { name = "Walls", map = new List<SolsaVoQualityResource> { Tier(1, "Walls/Medium") } } };
		Assert.Equal("", Console_(() => level.SetActive(true), true));
	}

	[Fact]
	public void TheShippedBuildSettingsGiveTheVersionAndThePlatformTag()
	{
		Launch();
		// With no override, the shipped build settings give version 1.0.0 and the tag "Steam".
		Assert.Equal("1.0.0", Show<GlobalDialog_Settings>("SETTINGS").version.text);
		Assert.Equal("Steam", CymeLio.Global.instance.settings.Variables_Get("PLATFORM TAG"));
	}

	[Fact]
	public void BuildVariablesComeFromTheBuildSettingsTheLastOneWinning()
	{
		// BUILD NUMBER appears twice and the later 1.0.8 is used. The tag keeps its lower case as
		// given.
		StandIn.Asset("GlobalBuildSettings", new TextAsset("{\"variables\":[{\"name\":\"BUILD NUMBER\",\"value\":\"1.0.7\"},{\"name\":\"PLATFORM TAG\",\"value\":\"steam\"},{\"name\":\"BUILD NUMBER\",\"value\":\"1.0.8\"}]}"));
		Launch();
		Assert.Equal("1.0.8", Show<GlobalDialog_Settings>("SETTINGS").version.text);
		Assert.Equal("steam", CymeLio.Global.instance.settings.Variables_Get("PLATFORM TAG"));
	}
}
