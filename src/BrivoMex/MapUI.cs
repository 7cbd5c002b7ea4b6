/*
 * Builds and runs the level map. Make turns each marker under the dragger's target into a
 * MapButton and draws a connector toward the next marker. It picks each button's state from the
 * progression saved at the previous visit and focuses the view on the current level. After the
 * Scene_Loaded event and a half-second wait, Progress plays the levels completed since that visit,
 * one after another: fill the stars, scroll to the next button, unlock it, fly the avatar there,
 * then repeat. Level taps and the Select key only work once the state is Ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CymeLio.Scenes;
using CymeLio.Dialogs;
using CymeLio.Localization;
using BrivoMex.Data;

namespace BrivoMex
{
	public class MapUI : ScenePart
	{
		/// <summary>
		/// The state is Idle until Progress runs, Animating while completions play, and Ready once
		/// input may open levels.
		/// </summary>
		public enum State
		{
			Idle,
			Animating,
			Ready
		}

		public InputColliderTouchDragger dragger;

		public GameObject sourceLevelButton;

		public GameObject sourceLevelConnector;

		public MapAvatar avatar;

		public GameObject foodNotification;

		[Header("Buttons")]
		public InputColliderTouchButton buttonSettings;

		public InputColliderTouchButton buttonCafe;

		public InputColliderTouchButton buttonShareTheLove;

		public InputColliderTouchButton buttonComingSoon;

		public InputColliderTouchButton buttonExit;

		[Header("Numbers")]
		public TMPro.TextMeshPro textFoodCount;

		private MapUI.State state = State.Idle;

		private MapButton current;

		private List<DataPlayerProgression> progression;

		private DataLevel progressionNext;

		private int progressionIndex;

		private float progressionTime;

		private ProgressionState progressionState;

		private MapButton progressionFrom;

		private MapButton progressionTo;

		private List<MapButton> levels = new List<MapButton>();

		private List<tk2dTiledSprite> conectors = new List<tk2dTiledSprite>();

		// --------------------------------------------------- 
		// Mono
		// ---------------------------------------------------

		protected override void Awake()
		{
			base.Awake();

			if(!loadingParentScene)
				MapGlobal.ui = this;
		}

		private void Start()
		{
			Make();

			// The notification shows how many food items were gained since the previous count, and
			// only appears when that number is positive. For example, 7 now and 4 before shows 3.
			var oDiff = GlobalReference.data.player.food.Count - GlobalReference.data.player.foodPrevious.Count;

			textFoodCount.text = oDiff.ToString();
			foodNotification.SetActive(oDiff > 0);

			Events_Set();
		}

		private void OnDestroy()
		{
			Events_Clear();
		}

		private void Make()
		{
			MapButton oMapButton;
			string[] oNameParts;
			int oLevelIndex = 0;
			DataLevel oData;

			// The reference level is the one after the progression recorded at the previous visit.
			// If no level follows, the last level is used.
			var oScoreLevelRef = GlobalReference.data.player.Progression_Next(GlobalReference.data.player.progressionPrevious);
			oScoreLevelRef = oScoreLevelRef == null ? GlobalReference.data.levels.Last() : oScoreLevelRef;
			MapButton.State oState;

			Map_ButtonMarker[] oMarkers = dragger.target.GetComponentsInChildren<Map_ButtonMarker>();

			for (int i = 0; i < oMarkers.Length; i++)
			{
				// A marker name must split on underscores into exactly two parts, the second being
				// the level index; for example, Level_12 gives index 12. A name that fails this
				// only logs an error, and the loop goes on.
				oNameParts = oMarkers[i].gameObject.name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

				if(oNameParts.Length != 2 || !int.TryParse(oNameParts[1], out oLevelIndex))
					Debug.LogError(">>> Could not parse level Name: " + oMarkers[i].gameObject.name);

				oMapButton = Instantiate(sourceLevelButton).GetComponent<MapButton>();
				oMapButton.transform.parent = dragger.target.transform;
				oMapButton.transform.localPosition = oMarkers[i].transform.localPosition;

				oData = GlobalReference.data.levels.levels[oLevelIndex];
				// A level is Completed if it is in the previous progression, Ready if it is the
				// reference level, and Locked otherwise.
				oState = GlobalReference.data.player.Progression_FromName(oData.name, GlobalReference.data.player.progressionPrevious) != null ? MapButton.State.Completed : oScoreLevelRef == oData ? MapButton.State.Ready : MapButton.State.Locked;

				oMapButton.Set(oLevelIndex, oData, oState, oMarkers[i].planet);
				oMapButton.__released += Event_Button_Level;
				this.levels.Add(oMapButton);

				if (oData == oScoreLevelRef)
					this.current = oMapButton;

				// Every marker except the last gets a connector that starts at the marker, sits at
				// z -9, and is stretched and rotated toward the next marker. For example, a next
				// marker 3 right and 3 up gives a length of about 4.24 and an angle of 45 degrees.
				if(i < oMarkers.Length - 1)
				{
					var oConector = Instantiate(sourceLevelConnector).GetComponent<tk2dTiledSprite>();
					oConector.transform.parent = dragger.target.transform;

					var oPosition = oMarkers[i].transform.localPosition;
					oPosition.z = -9;
					oConector.transform.localPosition = oPosition;

					var oDirection = oMarkers[i + 1].transform.localPosition - oMarkers[i].transform.localPosition;
					var oDistance = oDirection.magnitude;
					var oAngle = Mathf.Atan2(oDirection.y, oDirection.x) / Mathf.PI * 180.0f;

					var oDimensions = oConector.dimensions;
					oDimensions.x = oDistance;
					oConector.dimensions = oDimensions;

					oConector.transform.localEulerAngles = new Vector3(0, 0, oAngle);
				}

				// A marker only marks a position and is destroyed once its button exists.
				Destroy(oMarkers[i].gameObject);
			}

			avatar.Set(this.current);
			dragger.Focus(this.current.transform.localPosition, new Vector3(0, 0, 0));
		}

		private void Progress()
		{
			// Copies the progression and drops as many leading entries as the previous progression
			// holds, which leaves the new completions. For example, 5 entries now and 3 before
			// leave 2.
			this.progression = new List<DataPlayerProgression>(GlobalReference.data.player.progression.ToArray());
			this.progressionNext = GlobalReference.data.player.Progression_Next(null);
			this.progression.RemoveRange(0, GlobalReference.data.player.progressionPrevious.Count);

			if (this.progression.Count > 0)
			{
				this.state = State.Animating;

				// The previous progression is brought up to date and saved before the animation
				// starts, so the next Make treats these levels as completed.
				GlobalReference.data.player.Progression_SetPrevious();
				GlobalReference.data.Save();

				Progression();
			}
			else
			{
				Ready();
			}
		}

		private void Ready()
		{
			this.state = State.Ready;

			// The thank-you dialog opens when the highest completed level is the last level and
			// the player has not yet seen the dialog.
			if(GlobalReference.data.player.Progression_GetHighestCompleted() != null)
				if(!GlobalReference.data.player.seenThankYou && GlobalReference.data.levels.Last() == GlobalReference.data.player.Progression_GetHighestCompleted())
					MapGlobal.dialogs.Open("THANK YOU");
		}

		private MapButton GetMapButton(DataLevel pData)
		{
			return this.levels.Find(delegate(MapButton oFind)
				{
					return oFind.data == pData;
				}
			);
		}

		private void Progression()
		{
			// Each new entry is a step while a next level remains. When Progression_Next is null,
			// the final entry gets no step. For example, 2 new entries with a next level give
			// steps at index 0 and 1; with no next level, only index 0 is a step.
			var oHasStep = ((progressionNext != null && progressionIndex < progression.Count) || (progressionNext == null && progressionIndex < progression.Count-1));
			if(oHasStep)
			{
				var oLevelData = GlobalReference.data.levels.FromName(this.progression[this.progressionIndex].levelName);

				// The first step starts from current, the button that was ready before. Later
				// steps find the button by the entry's level name.
				this.progressionFrom = progressionIndex == 0 ? current : GetMapButton(oLevelData);

				// The destination is the next new entry's button. After the last entry, it is the
				// button of the next unplayed level.
				this.progressionTo = progressionIndex < this.progression.Count - 1 ? GetMapButton(GlobalReference.data.levels.FromName(this.progression[this.progressionIndex + 1].levelName)) : GetMapButton(this.progressionNext);

				this.progressionFrom.State_ReadyToCompleted(
					delegate()
					{
						// Completing the last level opens the thank-you dialog instead of moving
						// on.
						if(GlobalReference.data.levels.levels.IndexOf(oLevelData) == GlobalReference.data.levels.levels.Count-1)
						{
							//End of game! :D
							Ready();
							MapGlobal.dialogs.Open("THANK YOU");
						}
						else
						{
							// Each stage starts in the callback of the stage before it. The map
							// scrolls to the destination over one second, the button plays its
							// unlock, and the avatar flies there. Then the index advances and,
							// after 0.2 seconds, the next step runs.
							this.dragger.Animate(this.progressionTo.transform.localPosition, 1.0f, TweenHelper.EaseType.CubicInOut, false,
								delegate (InputColliderTouchDragger pData)
								{
									this.progressionTo.State_LockedToReady(
										delegate()
										{
											this.avatar.Animate(this.progressionTo.transform.localPosition,
												delegate()
												{
													this.progressionIndex++;

													CymeLio.Global.instance.Wait(
														0.2f,
														delegate()
														{
															Progression();
														}
													);
												}
											);
										}
									);
								}
							);
						}
					}
				);
			}
			else
			{
				Ready();
			}
		}

		public void Events_Set()
		{
			this.buttonSettings.__released += Event_Button_Settings;
			this.buttonCafe.__released += Event_Button_Cafe;
			this.buttonShareTheLove.__released += Event_Button_ShareTheLove;
			this.buttonComingSoon.__released += Event_Button_ComingSoon;
			this.buttonExit.__released += Event_Button_Exit;

			// Level button handlers are attached in Make, and Events_Clear removes them along with
			// these.
			EventManager.AddListener("Scene_Loaded", Event_Scene_Loaded);

			InputManager.Keys_AddListeners(GlobalReference.data.player.input.keySelect.key, InputKey.InputLayer.Layer1,
				null,
				Event_Key_Select_Released
			);
		}

		private void Events_Clear()
		{
			this.buttonSettings.__released -= Event_Button_Settings;
			this.buttonCafe.__released -= Event_Button_Cafe;
			this.buttonShareTheLove.__released -= Event_Button_ShareTheLove;
			this.buttonComingSoon.__released -= Event_Button_ComingSoon;
			this.buttonExit.__released -= Event_Button_Exit;

			for (int i = 0; i < this.levels.Count; i++)
				this.levels[i].__released -= Event_Button_Level;

			EventManager.RemoveListener("Scene_Loaded", Event_Scene_Loaded);

			InputManager.Keys_RemoveListeners(GlobalReference.data.player.input.keySelect.key, InputKey.InputLayer.Layer1,
				null,
				Event_Key_Select_Released
			);
		}

		private void Event_Scene_Loaded(object pData)
		{
			// Progression only starts half a second after the scene-loaded event.
			CymeLio.Global.instance.Wait(
				0.5f,
				delegate()
				{
					Progress();
				}
			);
		}

		private void Event_Button_Level(GameObject pButton)
		{
			// Taps are ignored unless the state is Ready, so no level opens while completions are
			// animating.
			if (this.state == State.Ready)
			{
				GlobalReference.audio.PlayClip("CLICK", "SFX");

				var oLevelButton = pButton.GetComponent<MapButton>();
				var oLevelData = GlobalReference.data.levels.FromIndex(0, oLevelButton.levelIndex);
				var oLevelDataProgression = GlobalReference.data.player.Progression_FromName(oLevelData.name);
				var oStars = GlobalReference.data.player.Progression_GetTotalStars();

				// A level that needs more stars than the player's total opens the star lock
				// dialog. An already played level opens the level dialog, and an unplayed level
				// loads straight away.
				if (oLevelData.starLock > oStars)
					(MapGlobal.dialogs.Open("STAR LOCK") as MapDialog_Lock).Set(oStars, oLevelData);
				else if(oLevelDataProgression != null)
					(MapGlobal.dialogs.Open("LEVEL") as MapDialog_Level).Set(oLevelButton.levelIndex);
				else
					GlobalReference.game.LoadLevel(oLevelButton.levelIndex);
			}
		}

		private void Event_Button_Settings(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.dialogs.Open("SETTINGS");
		}

		private void Event_Button_Cafe(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.game.Load("Kitchen");
		}

		private void Event_Button_ShareTheLove(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.dialogs.Open("SHARE");
		}

		private void Event_Button_ComingSoon(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			MapGlobal.dialogs.Open("THANK YOU");
		}
			
		private void Event_Button_Exit(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			(GlobalReference.dialogs.Open("CONFIRM") as GlobalDialog_Confirm)
				.Set(Localizer.instance.Get("GAME EXIT TITLE"), Localizer.instance.Get("GAME EXIT MESSAGE"), 
					delegate()
					{	
						GlobalReference.game.Exit();
					},
					null
				);
		}

		private void Event_Key_Select_Released()
		{
			// Select plays the next unplayed level through the same path as a tap, but only when
			// no map dialog is open. Once no next level exists, Select does nothing.
			if (this.state == State.Ready && this.current != null && MapGlobal.dialogs.active == null)
			{
				var oLevelData = GlobalReference.data.player.Progression_Next(null);
				if(oLevelData != null)
					Event_Button_Level(GetMapButton(oLevelData).gameObject);
			}
		}

		public enum ProgressionState
		{
			Idle,
			Completing,
			Flying,
			Focusing
		}
	}
}
