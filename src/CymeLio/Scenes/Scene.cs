/*
 * Runs a scene's startup load. Awake makes this the static instance, initializes Global and calls
 * Load, which pauses the scene and then works through the bundles and then the part scenes, one
 * entry at a time. Update polls the running step through Load_Update, a state machine over State.
 * Each finished or skipped entry adds its loadWeight to the progress base before the next entry
 * starts. loadingIndex serves both phases and is reset to zero between them. When the last part is
 * done, the scene resumes and raises the loaded event.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using CymeLio.Bundles;

namespace CymeLio.Scenes
{
    public class Scene : MonoBehaviour 
    {
		public enum State
		{
			Idle,	
            /// <summary>
            /// In this state the next Update runs __skipFrame instead of polling a load.
            /// </summary>
            SKipFrame,	
			LoadingBundle,
			LoadingPart,
			Completed
		}

        public enum InputScope
        {
            Global,
            Scene
        }

		/// <summary>
		/// Set in every Awake, so the scene that woke last wins.
		/// </summary>
		public static Scene instance;
		public const String EVENT_SCENE_LOADED = "Scene_Loaded";
		public const String EVENT_SCENE_PAUSED = "Scene_Paused";
		public const String EVENT_SCENE_LOADING = "Scene_Loading";

		public ScenePartReference[] parts;
        public SceneBundle[] bundles;
        
        protected Int32 loadingIndex = 0;
		protected State loadingState = State.Idle;
		protected AsyncOperation loadingOperation;
        protected Single loadingRatio = 0;
        protected Single loadingLoadedRatio = 0;

        protected EventObject loadingCompleted;
		protected EventObject loadingProgress;

        /// <summary>
        /// Time and progress of the last observed advance, used for the inactivity timeout.
        /// </summary>
        protected Single loadingTimeActivity;
        protected Single loadingRatioActivity;

        [HideInInspector]
		public bool paused = true;
		protected EventObject eventPause;

        /// <summary>
        /// Deferred action, run once by the next Update in SKipFrame state.
        /// </summary>
        protected Action __skipFrame;

        #region Runtime

        public virtual void Awake()
		{
			instance = this;
            Init();
        }

        public virtual void Update()
        {
            Load_Update();
        }

        public virtual void OnDestroy()
        {
            Events_Clear();
            Global.OnSceneChange();
        }

        protected virtual void Init()
		{
            Global.Init();
            Global.scene = this;

			// Missing arrays become empty so the Length checks in the loading steps fall straight
			// through.
			if (parts==null) {  parts = new ScenePartReference[0]; }
            if (bundles == null) { bundles = new SceneBundle[0]; }
			// Events_Set must come before Load, because Load calls Pause, which raises eventPause.
			Events_Set();
			Load();
		}

		public virtual void Pause()
		{
			// Raises the pause event only on a real change; Resume does the same.
			if (!paused) {  paused = true; eventPause.Call(paused); }
		}

		public virtual void Resume()
		{
            if (paused)
            {
                paused = false;
                eventPause.Call(paused);
            }
		}

		#endregion



		#region Loading

		protected virtual void Load()
		{
			Pause();
			loadingIndex = 0;
            loadingRatio = 0;
            loadingLoadedRatio = 0;
			loadingState = State.Idle;
			loadingCompleted = EventManager.RegisterEvent(EVENT_SCENE_LOADED);
			loadingProgress = EventManager.RegisterEvent(EVENT_SCENE_LOADING);
            loadingCompleted.scope = EventManager.EventScope.Global;
            loadingProgress.scope = EventManager.EventScope.Global;
            Load_Bundle();
		}

        protected virtual void Load_Bundle()
        {
            if (loadingIndex < bundles.Length)
            {
                if (bundles[loadingIndex].active)
                {
                    // A bundle that already holds its loaded data counts as done at once.
                    if (bundles[loadingIndex].bundle.bundle == null)
                    {
                        // A bundle of that name already known to BundleManager is reused with this
                        // entry's autoLoad setting. If it is already loaded, the entry completes
                        // immediately without a new request.
                        Bundle buffer = BundleManager.Get(bundles[loadingIndex].bundle.name);
                        if (buffer != null)
                        {
                            buffer.autoLoad = bundles[loadingIndex].bundle.autoLoad;
                            bundles[loadingIndex].bundle = buffer;
                            if (buffer.bundle != null) { buffer.AutoLoad(); Load_Bundle_Complete(); return; }
                        }
                        else
                        {
                            // An unknown bundle marked as loadable takes its version and remote
                            // path from the manifest entry whose uid matches its name, before it
                            // is registered.
                            if (bundles[loadingIndex].isLoadablesBundle && CymeLio.Loadable.LoadableManager.instance != null)
                            {
                                CymeLio.Loadable.LoadableManifestBundle manifestBundle = CymeLio.Loadable.LoadableManager.instance.manifest.bundles.Find(oFind => oFind.uid == bundles[loadingIndex].bundle.name);

                                if (manifestBundle != null)
                                {
                                    String path = CymeLio.Loadable.LoadableManager.instance.serverPath + "/" + manifestBundle.fileName;

                                    bundles[loadingIndex].bundle.version = manifestBundle.version;
                                    bundles[loadingIndex].bundle.loadPathway = Bundle.LoadPathway.Remote;
                                    bundles[loadingIndex].bundle.paths = new string[] { path };
                                }
                            }

                            BundleManager.Add(bundles[loadingIndex].bundle);
                        }

                        // Restarts the inactivity timer for the new request.
                        loadingTimeActivity = Time.realtimeSinceStartup;
                        loadingRatioActivity = 0;

                        bundles[loadingIndex].bundle.Load();

                        loadingState = State.LoadingBundle;
                        
                    }
                    else { Load_Bundle_Complete();  }
                }
                else { Load_Bundle_Complete(); }
            }
            else
            {
                // No bundles are left, or there were none, so the part phase starts at index 0.
                loadingIndex = 0;
                Load_Part();
            }
        }

        protected virtual void Load_Part()
        {
            if (loadingIndex < parts.Length)
            {
                if (parts[loadingIndex].active)
                {
					// Additive mode, so parts join the current scene instead of replacing it.
					loadingOperation = SceneManager.LoadSceneAsync(parts[loadingIndex].name, LoadSceneMode.Additive);
					loadingState = State.LoadingPart;
                }
				else {  Load_Part_Complete(); }
            }
            else
            {
                Load_Complete();
            }
        }
        
        protected virtual void Load_Update()
        {
			if (loadingState == State.LoadingBundle)
			{
                // A failed bundle still counts as complete: its weight is added and loading moves
                // on.
                if (bundles[loadingIndex].bundle.Request_Error())
                {
                    Debug.Log("Loading Bundle error!!!!!");
                    loadingState = State.Idle;
                    Load_Bundle_Complete();
                    return;
                }
                else if (bundles[loadingIndex].bundle.Request_IsDone())
                {
                    bundles[loadingIndex].bundle.Loaded();
                    loadingState = State.Idle;
                    Load_Bundle_Complete();
                    return;
                }
                else
                {
                    Boolean hasTimedOut = false;
                    Single loadingCurrentRatio = bundles[loadingIndex].bundle.Request_Progress();
                    
                    // The timer restarts whenever progress rises. With an inactivityTimeOut of 5
                    // and progress stuck at 0.4 since the 10-second mark, the timeout fires after
                    // 15 seconds. Zero or less turns the check off.
                    if (bundles[loadingIndex].inactivityTimeOut > 0)
                    {
                        if (loadingRatioActivity < loadingCurrentRatio)
                        {
                            loadingTimeActivity = Time.realtimeSinceStartup;
                            loadingRatioActivity = loadingCurrentRatio;
                        }
                        else
                        {
                            hasTimedOut = (Time.realtimeSinceStartup - loadingTimeActivity) > bundles[loadingIndex].inactivityTimeOut;
                        }
                    }

                    if (hasTimedOut)
                    {
                        Debug.Log("Loading Bundle Timeout!");
                        // Request_Error(true) decides whether the stall ends the request. If it
                        // doesn't, the timer and progress mark restart and the request keeps
                        // running.
                        if (bundles[loadingIndex].bundle.Request_Error(true))
                        {
                            loadingState = State.Idle;
                            Load_Bundle_Complete();
                            return;
                        }
                        loadingTimeActivity = Time.realtimeSinceStartup;
                        loadingRatioActivity = 0;
                    }
                    else
                    {
                        // Weights place the progress: bundles weighing 0.2 and 0.3, with the
                        // second at 40%, give 0.2 + 0.3 × 0.4 = 0.32.
                        loadingRatio = loadingLoadedRatio + bundles[loadingIndex].loadWeight * loadingCurrentRatio;
                        Load_Progress(loadingRatio);
                    }
                }
            }
			else if (loadingState == State.LoadingPart)
			{
				if (loadingOperation.isDone)
				{
                    // Part completion waits two Updates. The first unloads unused assets and
                    // queues the second, which completes the part.
                    loadingState = State.SKipFrame;
                    __skipFrame = () =>
                    {
                        Resources.UnloadUnusedAssets();
                        loadingState = State.SKipFrame;

                        __skipFrame = () =>
                        {
                            loadingState = State.Idle;
                            Load_Part_Complete();
                        };
                    };
                }
                else
				{
					loadingRatio = loadingLoadedRatio + parts[loadingIndex].loadWeight * loadingOperation.progress;
					Load_Progress(loadingRatio);
				}
			}
			else if (loadingState == State.Completed)
			{
				Load_Complete();
			}
            else if (loadingState == State.SKipFrame)
            {
                loadingState = State.Idle;
                if (__skipFrame != null)
                {
                    // The field is cleared before the call so the action can install the next one.
                    var bufferAction = __skipFrame;
                    __skipFrame = null;
                    bufferAction();
                }
            }
		}
		protected virtual void Load_Progress(Single pRatio)
		{
			loadingProgress.Call(pRatio);
		}

		protected virtual void Load_Complete()
		{
			loadingState = State.Idle;
			Resume();
			loadingCompleted.Call(this);
		}

		protected virtual void Load_Part_Complete()
		{
			// Inactive parts arrive here too, so their weight is counted even though nothing was
			// loaded.
			loadingLoadedRatio += parts[loadingIndex].loadWeight;
			loadingIndex++;
			if (loadingIndex < parts.Length)
			{
				Load_Part();
			}
			else
			{
				// Completion is left to the next Update. With no parts at all, Load_Part calls
				// Load_Complete directly instead.
				loadingState = State.Completed;
			}
		}

        protected virtual void Load_Bundle_Complete()
        {
			loadingLoadedRatio += bundles[loadingIndex].loadWeight;
            loadingIndex++;
            if (loadingIndex < bundles.Length)
            {
                Load_Bundle();
            }
            else
            {
                loadingIndex = 0;
                Load_Part();
            }
        }

		#endregion



		#region Events

		protected virtual void Events_Set()
		{
			eventPause = EventManager.RegisterEvent(EVENT_SCENE_PAUSED);
		}

		/// <summary>
		/// Empty hook, called from OnDestroy, for subclasses to override.
		/// </summary>
		protected virtual void Events_Clear()
        {

        }

		#endregion
    }
}
