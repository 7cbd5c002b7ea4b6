using System;
using System.Collections.Generic;
using UnityEngine;
using BrivoMex.Data;

namespace BrivoMex
{
	public class PlayLevel : MonoBehaviour
	{
		private const string SCENE_SUFFIX = "_Game";
		private const int STARS = 3;
		private const int UNDO_COST = 1;

		public enum State
		{
			None,
			Intro,
			Play,
			Rotating,
			Completed
		}

		public class Statistics
		{
			public float time;
			public int moves;
			public int pastries;
			public int stars;
			public int undos;
			public List<DataFood.Type> food = new List<DataFood.Type>();
		}

		[HideInInspector] public State state;
		[NonSerialized] public DataLevel data;
		[HideInInspector] public Orientation orientation = new Orientation();
		[HideInInspector] public LevelGrid grid = new LevelGrid();
		[HideInInspector] public JellyManager jellies;
		[HideInInspector] public BlockManager blocks;
		[HideInInspector] public TriggerManager triggers;
		[HideInInspector] public InteractableManager interactables;
		[HideInInspector] public CollectManager collects;
		[HideInInspector] public Statistics statistics = new Statistics();
		// The level's own time cookies plus the player's; Completed takes what was spent beyond the level's own from the player.
		[HideInInspector] public int undos;

		public int lives
		{
			get { return GlobalReference.data.player.lives; }
			set { GlobalReference.data.player.lives = value; }
		}

		// Stars follow the share of the level's pastries collected; a level without pastries gives them all.
		public int stars
		{
			get { return collects.pastriesTotal > 0 ? collects.pastriesCollected * STARS / collects.pastriesTotal : STARS; }
		}

		public event Action __slowUpdate;

		private EventObject __levelBegin;
		private EventObject __flipComplete;
		private EventObject __jellySaved;
		private float timeBegin;

		private void Awake()
		{
			PlayGlobal.level = this;

			jellies = FindObjectOfType<JellyManager>();
			blocks = FindObjectOfType<BlockManager>();
			triggers = FindObjectOfType<TriggerManager>();
			interactables = FindObjectOfType<InteractableManager>();

			gameObject.AddComponent<HistoryTarget_Level>();

			DataLevels oLevels = GlobalReference.data.levels;
			oLevels.Set(oLevels.levels.IndexOf(oLevels.FromScene(Application.loadedLevelName.Replace(SCENE_SUFFIX, ""))));
			data = oLevels.level;
			undos = data.undos + GlobalReference.data.player.undos;

			Events_Set();
		}

		private void OnDestroy()
		{
			Events_Clear();
		}

		public void SetState(State pState)
		{
			state = pState;
		}

		public void Begin()
		{
			SetState(State.Play);
			timeBegin = Time.timeSinceLevelLoad;
			__levelBegin.Call();
		}

		public void SlowUpdate()
		{
			jellies.SlowUpdate();
			triggers.SlowUpdate();
			interactables.SlowUpdate();
			if (__slowUpdate != null) __slowUpdate();
		}

		// Turns gravity about the forward axis; a whole turn changes nothing and is no flip.
		public void Orientation_Flip_Manual(int pQuarterTurns)
		{
			if (pQuarterTurns % 4 == 0) return;

			PlayGlobal.history.Capture();
			orientation.SetMatrix(Orientation.FromDir(orientation, pQuarterTurns).matrix);

			// The listeners take the flag as "sound": a flip by the player is heard.
			__flipComplete.Call(true);
		}

		// Only in play, as the rewind key: the undo button stays on screen through the win's outro.
		public void Undo()
		{
			if (state == State.Play) PlayGlobal.history.Restore(UNDO_COST);
		}

		// Play stops until the save, so a second jelly dying meanwhile (Jelly.Die) costs no second life.
		public void Failed()
		{
			SetState(State.None);
			PlayGlobal.dialogs.Open(PlayGlobal.DIALOGS_SAVE);
		}

		// The SAVE dialog has spent a life: the player's data is written as every other change to it is.
		public void Save()
		{
			GlobalReference.data.Save();
			PlayGlobal.history.Save();
			PlayGlobal.camera.Splat_Clean();
			SetState(State.Play);
			__jellySaved.Call();
		}

		public void Completed()
		{
			SetState(State.Completed);

			statistics.time = Time.timeSinceLevelLoad - timeBegin;
			statistics.pastries = collects.pastriesCollected;
			statistics.stars = stars;
			statistics.food = collects.foodCollected;

			DataPlayer oPlayer = GlobalReference.data.player;
			bool oImproved = oPlayer.Progression_Set(data.name, statistics.time, statistics.stars, statistics.pastries, statistics.moves, statistics.undos);
			oPlayer.Food_Set(statistics.food);
			oPlayer.undos = Mathf.Min(oPlayer.undos, undos);
			GlobalReference.data.Save();

			PlayGlobal.exit.Begin(() =>
			{
				(PlayGlobal.dialogs.Open(PlayGlobal.DIALOGS_RESULTS) as PlayDialog_Results).Set(oImproved);
			});
		}

		public void Reload()
		{
			GlobalReference.game.Load(data.scene);
		}

		public void Next()
		{
			GlobalReference.game.Load(GlobalReference.data.levels.Next().scene);
		}

		private void Events_Set()
		{
			__levelBegin = EventManager.RegisterEvent(PlayGlobal.EVENT_LEVEL_BEGIN);
			__flipComplete = EventManager.RegisterEvent(PlayGlobal.EVENT_FLIP_COMPLETE);
			__jellySaved = EventManager.RegisterEvent(PlayGlobal.EVENT_JELLY_SAVED);
			EventManager.AddListener("Scene_Loaded", Event_Loaded);
		}

		private void Events_Clear()
		{
			EventManager.Remove(PlayGlobal.EVENT_LEVEL_BEGIN);
			EventManager.Remove(PlayGlobal.EVENT_FLIP_COMPLETE);
			EventManager.Remove(PlayGlobal.EVENT_JELLY_SAVED);
			EventManager.RemoveListener("Scene_Loaded", Event_Loaded);
		}

		// In jelly-space levels each jelly falls along its own frame, the one it was placed in.
		private void Event_Loaded(object pData)
		{
			if (data.jellySpace)
			{
				Jelly[] oJellies = FindObjectsOfType<Jelly>();
				for (int i = 0; i < oJellies.Length; i++)
				{
					oJellies[i].orientation.SetMatrix(Matrix4x4.Rotate(oJellies[i].transform.rotation));
				}
			}
		}
	}
}
