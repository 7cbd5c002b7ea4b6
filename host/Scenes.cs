/*
 * Builds in code the objects of the Splash and MainMenu scenes, setting on each component the
 * fields an inspector would. Splash makes a Prefabs root that survives scene loads, the Splash
 * object, and the Game object. Game carries the quality, data, localization, platform, analytics
 * and notification managers plus audio and dialog children. Each root is created inactive, so no
 * component wakes until its fields are filled. Dialog and list-row templates live under the
 * Prefabs root and are handed to the dialog manager by uid. MainMenu builds a tagged orthographic
 * camera holding the menu UI and its three buttons, then the menu object.
 */
using System.Collections.Generic;
using BrivoMex;
using BrivoMex.Data;
using BrivoMex.Platforms;
using CymeLio.Dialogs;
using CymeLio.Localization;
using TMPro;
using UnityEngine;

namespace Host
{
	// The scenes' objects as their scene files hold them, with the fields the inspector sets; art is left blank.
	// Prefabs are kept under an inactive root that outlives scene loads.
	public static class Scenes
	{
		// The first scene: the Splash scene object and the Game object with its managers, which Game keeps.
		public static void Splash()
		{
			StandIn.Asset("Localization/English", English());
			Transform templates = Inactive("Prefabs").transform;
			// DontDestroyOnLoad keeps this root, and so every template beneath it, when
			// SceneManager.LoadScene moves on to MainMenu; it only works on a root object, which
			// Inactive gives.
			Object.DontDestroyOnLoad(templates);

			GameObject splash = Inactive("Splash");
			// Set while the object is still inactive, so the value is in place before the
			// component wakes.
			splash.AddComponent<BrivoMex.Splash>().waitTime = 2f;

			GameObject game = Inactive("Game");
			game.AddComponent<Game>();
			GlobalQualityManager quality = game.AddComponent<GlobalQualityManager>();
			// Each profile's pixel range runs from 0 to a screen area: 800×600 gives 480,000,
			// 1600×900 gives 1,440,000 and 3840×2160 gives 8,294,400, with quality indices 0, 1
			// and 2.
			quality.profiles = new List<QualityPixelCount> { Profile(800 * 600, 0), Profile(1600 * 900, 1), Profile(3840 * 2160, 2) };
			// Three strings, as many as the profiles and in the same order.
			quality.tk2DSettings = new[] { "2x", "4x", "4x" };
			DataManager data = game.AddComponent<DataManager>();
			data.levels.levels = Levels();
			data.jellies.jellies = Jellies();
			data.kitchen.food = Foods();
			game.AddComponent<Localizer>();
			game.AddComponent<PlatformServices>();
			game.AddComponent<AnalyticsManager>();
			game.AddComponent<NotificationManager>();
			// Audio and dialogs are children of Game, so they stay inactive with it and wake only
			// when Game is switched on below.
			Audio(game.transform);
			Dialogs(game.transform, templates);

			// The scene object first: its Awake starts CymeLio.Global, which the managers use.
			splash.SetActive(true);
			game.SetActive(true);
		}

		public static void MainMenu()
		{
			GameObject camera = Inactive("Main Camera");
			// The MainCamera tag is what Camera.main looks up.
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographic = true;
			// The UI sits under the camera and each button under the UI, each on its own named
			// child object.
			MainMenuUI ui = Part<MainMenuUI>(camera, "UI");
			ui.buttonPlay = Part<GameUIButtonScale>(ui, "Play");
			ui.buttonSettings = Part<GameUIButtonScale>(ui, "Settings");
			ui.buttonExit = Part<GameUIButtonScale>(ui, "Exit");
			// This object is created active, so its components wake at once, before the camera and
			// its UI are activated on the next line.
			new GameObject("MainMenu").AddComponent<BrivoMex.MainMenu>();
			camera.SetActive(true);
		}

		/// <summary>
		/// Unity defers Awake and OnEnable on an inactive object's components until it is
		/// activated, which is why every root here starts inactive and is switched on only after
		/// its fields are set.
		/// </summary>
		static GameObject Inactive(string pName)
		{
			GameObject r = new GameObject(pName);
			r.SetActive(false);
			return r;
		}

		/// <summary>
		/// worldPositionStays is false, so the new child keeps an identity local transform and sits
		/// at its parent's origin.
		/// </summary>
		static GameObject Child(GameObject pParent, string pName)
		{
			GameObject r = new GameObject(pName);
			r.transform.SetParent(pParent.transform, false);
			return r;
		}

		/// <summary>
		/// The part goes on a new named child, not on the parent itself; the Component overload
		/// below forwards to the parent's game object.
		/// </summary>
		static T Part<T>(GameObject pParent, string pName) where T : Component => Child(pParent, pName).AddComponent<T>();

		static T Part<T>(Component pParent, string pName) where T : Component => Part<T>(pParent.gameObject, pName);

		/// <summary>
		/// Three key and text pairs; a key not added here has no English entry.
		/// </summary>
		static LocalizerLanguage English()
		{
			LocalizerLanguage r = new LocalizerLanguage { name = "English", language = SystemLanguage.English };
			r.strings.Add(new LocalizerLanguage.LanguageKeyPair("GAME EXIT TITLE", "Leaving?"));
			r.strings.Add(new LocalizerLanguage.LanguageKeyPair("GAME EXIT MESSAGE", "Do you want to quit the game?"));
			r.strings.Add(new LocalizerLanguage.LanguageKeyPair("SHARE TWITTER", "Rolling jellies & turning gravity!"));
			return r;
		}

		/// <summary>
		/// The range always starts at 0, so the three profiles' ranges overlap; Profile(800 * 600,
		/// 0) covers 0 to 480,000 pixels at quality index 0.
		/// </summary>
		static QualityPixelCount Profile(int pPixels, int pQuality) =>
			new QualityPixelCount { pixels = new Range(0, pPixels), quality = new QualityType { index = pQuality } };

		/// <summary>
		/// Five levels whose scene numbers start at 1 while names and indices start at 0: i = 0
		/// gives Level_01, LEVEL 0 and index 0, and i = 4 gives Level_05, LEVEL 4 and index 4; each
		/// allows 3 undos.
		/// </summary>
		static List<DataLevel> Levels()
		{
			List<DataLevel> r = new List<DataLevel>();
			for (int i = 0; i < 5; i++) r.Add(new DataLevel("Level_" + (i + 1).ToString("00")) { name = "LEVEL " + i, index = i, undos = 3 });
			return r;
		}

		/// <summary>
		/// One entry per Jelly.Type value, in the order Enum.GetValues returns them (by underlying
		/// value), each named after its value and coloured white.
		/// </summary>
		static DataJelly[] Jellies()
		{
			Jelly.Type[] types = (Jelly.Type[])System.Enum.GetValues(typeof(Jelly.Type));
			DataJelly[] r = new DataJelly[types.Length];
			for (int i = 0; i < types.Length; i++) r[i] = new DataJelly { name = types[i].ToString(), type = types[i], color = Color.white };
			return r;
		}

		/// <summary>
		/// The loop covers every integer value from ProtonPie to BlackDoughnutHoles inclusive. Even
		/// values get a Lives reward and odd ones Undos: a value of 4 gives one life and 5 gives
		/// one undo.
		/// </summary>
		static List<DataFood> Foods()
		{
			List<DataFood> r = new List<DataFood>();
			for (DataFood.Type o = DataFood.Type.ProtonPie; o <= DataFood.Type.BlackDoughnutHoles; o++)
				r.Add(new DataFood { type = o, reward = new DataReward { type = (int)o % 2 == 0 ? DataReward.Type.Lives : DataReward.Type.Undos, value = 1 } });
			return r;
		}

		/// <summary>
		/// The music channel gets one player and the SFX channel four, each on its own child
		/// object; the clips are made in code with no art, and MUSIC is the only looping one.
		/// </summary>
		static void Audio(Transform pParent)
		{
			GlobalAudio audio = Part<GlobalAudio>(pParent.gameObject, "Audio");
			audio.channels = new List<AudioChannel> { Channel(audio, GlobalAudio.CHANNEL_MUSIC, 1), Channel(audio, GlobalAudio.CHANNEL_SFX, 4) };
			audio.clips = new List<AudioPlayerClip> { Clip("MUSIC", 120f, true), Clip("CLICK", 0.2f), Clip("PANEL", 0.5f), Clip("PANEL CLOSE", 0.5f), Clip("LEVEL", 1f), Clip("COLLECT", 0.5f), Clip("COLLECT SPECIAL", 0.5f), Clip("GET 0", 0.5f) };
		}

		static AudioChannel Channel(Component pParent, string pName, int pCount)
		{
			// Each player is a child named after the channel plus its index, 0 to pCount - 1;
			// AudioPlayer requires an AudioSource, so adding it also adds one.
			AudioChannel r = new AudioChannel { name = pName, players = new AudioPlayer[pCount] };
			for (int i = 0; i < pCount; i++) r.players[i] = Part<AudioPlayer>(pParent, pName + " " + i);
			return r;
		}

		/// <summary>
		/// Length in samples is seconds × 44,100 per channel, stereo, not streamed: 0.2 s gives
		/// 8,820 samples, so clip.length reads back the seconds given, which AudioManager.Sentence
		/// uses to time its next word.
		/// </summary>
		static AudioPlayerClip Clip(string pName, float pSeconds, bool pLoop = false) =>
			new AudioPlayerClip { name = pName, clip = AudioClip.Create(pName, (int)(pSeconds * 44100), 2, 44100, false), loop = pLoop };

		static void Dialogs(Transform pParent, Transform pTemplates)
		{
			// The dialogs get their own orthographic camera at depth 10, which renders after
			// cameras of lower depth and clears only depth, so dialogs draw over the scene.
			GameObject o = Child(pParent.gameObject, "Dialogs");
			Camera camera = o.AddComponent<Camera>();
			camera.orthographic = true;
			camera.depth = 10;
			camera.clearFlags = CameraClearFlags.Depth;
			Part<DialogBlocker>(o, "Blocker");
			GlobalDialogs dialogs = o.AddComponent<GlobalDialogs>();
			dialogs.camera = camera;
			dialogs.global = true;
			dialogs.eventNameOpen = GlobalReference.DIALOGS_OPEN;
			dialogs.eventNameClose = GlobalReference.DIALOGS_CLOSE;

			// Every dialog below is built the same way: Template makes it under the Prefabs root
			// and registers it, then its text, button and sprite parts are added as named children
			// and wired into its fields.
			GlobalDialog_Loading loading = Template<GlobalDialog_Loading>(dialogs, pTemplates, GlobalReference.DIALOGS_LOADING);
			loading.percent = Part<TextMeshPro>(loading, "Percent");
			loading.bar = Part<tk2dTiledSprite>(loading, "Bar");

			GlobalDialog_Confirm confirm = Template<GlobalDialog_Confirm>(dialogs, pTemplates, GlobalReference.DIALOGS_CONFIRM);
			confirm.textTitle = Part<TextMeshPro>(confirm, "Title");
			confirm.textMessage = Part<TextMeshPro>(confirm, "Message");
			confirm.buttonYes = Part<InputColliderTouchButton>(confirm, "Yes");
			confirm.buttonNo = Part<InputColliderTouchButton>(confirm, "No");

			GlobalDialog_Message message = Template<GlobalDialog_Message>(dialogs, pTemplates, GlobalReference.DIALOGS_MESSAGE);
			message.textTitle = Part<TextMeshPro>(message, "Title");
			message.textMessage = Part<TextMeshPro>(message, "Message");
			message.buttonClose = Part<InputColliderTouchButton>(message, "Close");

			GlobalDialog_Settings settings = Template<GlobalDialog_Settings>(dialogs, pTemplates, GlobalReference.DIALOGS_SETTINGS);
			settings.version = Part<TextMeshPro>(settings, "Version");
			settings.buttonClose = Part<GameUIButtonScale>(settings, "Close");
			settings.buttonCredits = Part<GameUIButtonScale>(settings, "Credits");
			settings.buttonReset = Part<GameUIButtonScale>(settings, "Reset");
			settings.buttonResetTutorials = Part<GameUIButtonScale>(settings, "Reset Tutorials");
			settings.buttonFullscreen = Part<GameUIButtonScale>(settings, "Fullscreen");
			settings.buttonSettingsInput = Part<GameUIButtonScale>(settings, "Input");
			settings.buttonSettingsVideo = Part<GameUIButtonScale>(settings, "Video");
			settings.sliderMusic = Slider(settings, "Music");
			settings.sliderFX = Slider(settings, "FX");
			settings.sliderMusicBar = Bar(settings, "Music Bar");
			settings.sliderFXBar = Bar(settings, "FX Bar");

			GlobalDialog_Settings_Video video = Template<GlobalDialog_Settings_Video>(dialogs, pTemplates, GlobalReference.DIALOGS_SETTINGS_VIDEO);
			video.buttonClose = Part<GameUIButtonScale>(video, "Close");
			video.containerQuality = Child(video.gameObject, "Qualities").transform;
			video.draggerResolution = Dragger(video, "Resolutions");
			// Row templates live under the Prefabs root, not under the dialog; the button is
			// fetched with GetComponent because Row put it on the same object.
			GlobalDialog_Settings_Video_QualityItem quality = Row<GlobalDialog_Settings_Video_QualityItem>(pTemplates, "Quality Row");
			quality.button = quality.GetComponent<InputColliderTouchButton>();
			quality.textName = Part<TextMeshPro>(quality, "Name");
			quality.background = Part<tk2dSlicedSprite>(quality, "Background");
			quality.colorDefault = Color.black;
			quality.colorSelected = Color.white;
			video.sourceQuality = quality.gameObject;
			GlobalDialog_Settings_Video_ResolutionItem resolution = Row<GlobalDialog_Settings_Video_ResolutionItem>(pTemplates, "Resolution Row");
			resolution.button = resolution.GetComponent<InputColliderTouchButton>();
			resolution.textWidth = Part<TextMeshPro>(resolution, "Width");
			resolution.textHeight = Part<TextMeshPro>(resolution, "Height");
			resolution.background = Part<tk2dSlicedSprite>(resolution, "Background");
			resolution.colorDefault = Color.black;
			resolution.colorSelected = Color.white;
			video.sourceResolution = resolution.gameObject;

			GlobalDialog_Settings_Input input = Template<GlobalDialog_Settings_Input>(dialogs, pTemplates, GlobalReference.DIALOGS_SETTINGS_INPUT);
			input.buttonClose = Part<GameUIButtonScale>(input, "Close");
			input.keyboardItemsDragger = Dragger(input, "Keys");
			GlobalDialog_Settings_Input_KeyboardItem key = Row<GlobalDialog_Settings_Input_KeyboardItem>(pTemplates, "Key Row");
			key.button = key.GetComponent<InputColliderTouchButton>();
			key.textAction = Part<TextMeshPro>(key, "Action");
			key.textKey = Part<TextMeshPro>(key, "Key");
			input.keyboardItemsSource = key.gameObject;

			GlobalDialog_Settings_Input_GetKey getKey = Template<GlobalDialog_Settings_Input_GetKey>(dialogs, pTemplates, GlobalReference.DIALOGS_SETTINGS_INPUT_GET_KEY);
			getKey.textMessage = Part<TextMeshPro>(getKey, "Message");
			getKey.buttonClose = Part<GameUIButtonScale>(getKey, "Close");

			GlobalDialog_Credits credits = Template<GlobalDialog_Credits>(dialogs, pTemplates, GlobalReference.DIALOGS_CREDITS);
			credits.buttonClose = Part<GameUIButtonScale>(credits, "Close");

			GlobalDialog_Share share = Template<GlobalDialog_Share>(dialogs, pTemplates, GlobalReference.DIALOGS_SHARE);
			share.buttonClose = Part<InputColliderTouchButton>(share, "Close");
			share.buttonFacebook = Part<InputColliderTouchButton>(share, "Facebook");
			share.buttonTwitter = Part<InputColliderTouchButton>(share, "Twitter");

			GlobalDialog_Notifications notify = Template<GlobalDialog_Notifications>(dialogs, pTemplates, GlobalReference.DIALOGS_NOTIFY);
			notify.buttonClose = Part<InputColliderTouchButton>(notify, "Close");
			notify.buttonNotify = Part<InputColliderTouchButton>(notify, "Notify");
		}

		/// <summary>
		/// Names the template after its uid, sets the uid field to the same string, then appends a
		/// DialogItem with it as prefab to the manager's source list; a uid used twice gives two
		/// entries.
		/// </summary>
		static T Template<T>(DialogManager pManager, Transform pTemplates, string pUid) where T : Dialog
		{
			T r = Part<T>(pTemplates.gameObject, pUid);
			r.uid = pUid;
			pManager.source.Add(new DialogManager.DialogItem { prefab = r });
			return r;
		}

		// A list row: its item script and its button on the same object, as the panels' handlers expect.
		static T Row<T>(Transform pTemplates, string pName) where T : Component
		{
			T r = Part<T>(pTemplates.gameObject, pName);
			r.gameObject.AddComponent<InputColliderTouchButton>();
			return r;
		}

		/// <summary>
		/// The x offset of 400 equals the width of the bars Bar makes.
		/// </summary>
		static InputColliderTouchSlider Slider(Component pParent, string pName)
		{
			InputColliderTouchSlider r = Part<InputColliderTouchSlider>(pParent, pName);
			r.offset = new Vector2(400, 0);
			return r;
		}

		static tk2dSlicedSprite Bar(Component pParent, string pName)
		{
			tk2dSlicedSprite r = Part<tk2dSlicedSprite>(pParent, pName);
			r.dimensions = new Vector2(400, 40);
			return r;
		}

		/// <summary>
		/// The dragger's target is a new empty child named Items under it.
		/// </summary>
		static InputColliderTouchDragger Dragger(Component pParent, string pName)
		{
			InputColliderTouchDragger r = Part<InputColliderTouchDragger>(pParent, pName);
			r.target = Child(r.gameObject, "Items");
			return r;
		}
	}
}
