/*
 * Results dialog shown at the end of a level. Set fills in time, moves and pastry counts, decides
 * whether the food panel shows and hides unearned stars. It also resets all three tweens to their
 * start with only the skip button visible. Once the dialog is open, tween completions drive the
 * sequence: stars, then result rows, then the food check, which may open the FOOD dialog or play
 * the special tween, and finally the replay and continue buttons. Skip jumps every tween to its
 * end.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using BrivoMex.Data;

namespace BrivoMex
{
	public class PlayDialog_Results : PlayDialogKeyInput
	{
		public GameUIButtonScale buttonReplay;
		public GameUIButtonScale buttonContinue;
		public InputColliderTouchButton buttonSkip;
		
		public TextMeshPro textCollected;
		public TextMeshPro textCollectedTotal;
		public TextMeshPro textTime;
		public TextMeshPro textMoves;
		public TextMeshPro textIngredients;

		[Header("Stars")]
		public tk2dSprite[] stars;
		public tk2dSprite[] brains;
		public ParticleSystem[] starBursts;
		public ParticleSystem[] starGlows;
		public GameObject best;

		[Header("Details")]
		public GameObject special;
		public Transform time;
		public Transform moves;
		
		public TweenerScale tweenSpecial;
		public TweenerMultiScaleStagger tweenResults;
		public TweenerMultiScaleStagger tweenStars;
		

		private DataFood food;
		private bool foodFound;

		/// <summary>
		/// Set by skip, so that Opened does not start the star tween if skip came first.
		/// </summary>
		private bool skipped;
		private AudioDropbag audioSquish;
		
		/// <summary>
		/// Must run before the dialog opens, because Opened plays the star tween that Render_Stars
		/// fills here. audioSquish, which later callbacks play, is also fetched here.
		/// </summary>
		public void Set(bool pImproved)
		{
			Render_TimeDetails();
			Special_Render();

			best.SetActive(pImproved);

			Render_Stars();
			
			tweenResults.Lerp(0);
			tweenStars.Lerp(0);
			tweenSpecial.Lerp(0);
			
			audioSquish = PlayGlobal.audio.GetDropbag("SQUISH");
			RenderButtons(true);
		}

		public override void Open()
		{
			base.Open();

			PlayGlobal.audio.PlayClip("WIN", "SFX");
		}

		public override void Opened()
		{
			base.Opened();
			
			if (!skipped)
			{
				tweenStars.Play();
			}
		}

		/// <summary>
		/// pHide true shows only the skip button. False swaps in replay and continue, plays a
		/// squish and fades the music back in.
		/// </summary>
		private void RenderButtons(bool pHide)
		{
			if (!pHide)
			{
				PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);

				PlayGlobal.audio.Music_FadeIn();
			}

			buttonReplay.gameObject.SetActive(!pHide);
			buttonContinue.gameObject.SetActive(!pHide);
			buttonSkip.gameObject.SetActive(pHide);
		}
		
		/// <summary>
		/// Three outcomes. If the statistics list food, the FOOD dialog opens and the special tween
		/// plays once it closes. If the level has a food but none was collected, the special tween
		/// plays at once. With no food, the buttons appear immediately.
		/// </summary>
		private void Special_ShowCheck()
		{
			if (foodFound)
			{
				PlayDialog_Food tamagotchi = (PlayDialog_Food)PlayGlobal.dialogs.Open("FOOD");
				tamagotchi.Set(food);
				tamagotchi.__closed += delegate() { 
					Special_Continue();
				};
			}
			else
			{
				if (food != null)
				{
					Special_Continue();
				}
				else
				{
					RenderButtons(false);
				}
			}
		}

		private void Special_Continue()
		{
			PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);

			tweenSpecial.Play();
		}
		
		private Vector3 _pos;

		/// <summary>
		/// Looks up the first food type listed in the level's collectables within the kitchen data.
		/// food stays null when that list is empty or nothing matches.
		/// </summary>
		private void Special_Render()
		{
			food = null;
			
			if (PlayGlobal.level.collects.food.Count > 0)
			{
				food = GlobalReference.data.kitchen.food.Find(delegate(DataFood oFind)
				{
					return oFind.type == PlayGlobal.level.collects.food[0];
				});
			}

			foodFound = PlayGlobal.level.statistics.food.Count > 0;

			special.SetActive(food != null);

			if (food != null)
			{
				// The name shows as ??? unless food was found this run or the player already owns
				// that type.
				textIngredients.text = (!foodFound && !GlobalReference.data.player.food.Contains(food.type) ? "???" : food.name.ToUpper());
			}
			else
			{
				// With the food panel hidden, the time and moves blocks are placed at fixed local
				// x positions instead.
				_pos = time.localPosition;
				_pos.x = -102;
				time.localPosition = _pos;

				_pos = moves.localPosition;
				_pos.x = 124;
				moves.localPosition = _pos;
			}
		}

		private void Render_TimeDetails()
		{
			// Example: 135.7 s gives min 2 and sec 135 − 120 = 15, shown as 2:15. Seconds are
			// truncated and padded to two digits.
			int min = Mathf.FloorToInt(PlayGlobal.level.statistics.time / 60);
			int sec = (int)PlayGlobal.level.statistics.time - (min * 60);
			
			textTime.text = min + ":" + sec.ToString("00");
			// The format groups thousands and prints 0 for zero, so 1234 shows as 1,234 with the
			// current culture's separator.
			textMoves.text = PlayGlobal.level.statistics.moves.ToString("###,###,###,##0");
			textCollected.text = PlayGlobal.level.statistics.pastries.ToString("###,###,###,##0");
			textCollectedTotal.text = PlayGlobal.level.collects.pastriesTotal.ToString("###,###,###,##0");
		}
		
		private Color _color = new Color(1f, 1f, 1f, 1f);
		private void Render_Stars()
		{
			//Set start/initial colors, and fill arrays with which sprites to be animated for stars during tween
			List<Transform> gotArray = new List<Transform>();
			// Every star and brain starts fully transparent. Only stars below the earned count
			// stay active and go to the tween, so with 2 stars earned, indices 0 and 1 animate.
			// brains must be at least as long as stars.
			_color.a = 0f;
			
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i].color = brains[i].color = _color;
				stars[i].gameObject.SetActive(PlayGlobal.level.statistics.stars > i);
	    
				if (PlayGlobal.level.statistics.stars > i)
				{
					gotArray.Add(stars[i].transform);
				}
			}
			
			tweenStars.transforms = gotArray.ToArray();
		}
		
		/// <summary>
		/// Cancel replays only once the replay button is showing.
		/// </summary>
		protected override void Input_Key_Cancel()
		{
			base.Input_Key_Cancel();
			
			if (buttonReplay.gameObject.activeSelf)
			{
				Event_Replay(null);
			}
		}
		
		/// <summary>
		/// Select continues once the buttons show; during the animation it skips instead.
		/// </summary>
		protected override void Input_Key_Select()
		{
			base.Input_Key_Select();
			
			if (buttonContinue.gameObject.activeSelf)
			{
				Event_Continue(null);
			}
			else if (buttonSkip.gameObject.activeSelf)
			{
				Event_Skip(null);
			}
		}
		
		protected override void Events_Set()
		{
			base.Events_Set();
			
			buttonReplay.__released += Event_Replay;
			buttonContinue.__released += Event_Continue;
			buttonSkip.__released += Event_Skip;
			tweenResults.__completed += Event_Tween_Results_Completed;
			tweenResults.__itemStarted += Event_Tween_Results_ItemStarted;
			tweenStars.__itemCompleted += Event_Tween_Stars_ItemCompleted;
			tweenStars.__itemStarted += Event_Tween_Stars_ItemStarted;
			tweenStars.__itemLerp += Event_Tween_Stars_ItemLerp;
			tweenStars.__completed += Event_Tween_Stars_Completed;
			tweenSpecial.__completed += Event_Tween_Special_Completed;
		}
		
		protected override void Events_Clear()
		{
			buttonReplay.__released -= Event_Replay;
			buttonContinue.__released -= Event_Continue;
			buttonSkip.__released -= Event_Skip;
			tweenResults.__completed -= Event_Tween_Results_Completed;
			tweenResults.__itemStarted -= Event_Tween_Results_ItemStarted;
			tweenStars.__itemCompleted -= Event_Tween_Stars_ItemCompleted;
			tweenStars.__itemStarted -= Event_Tween_Stars_ItemStarted;
			tweenStars.__itemLerp -= Event_Tween_Stars_ItemLerp;
			tweenStars.__completed -= Event_Tween_Stars_Completed;
			tweenSpecial.__completed -= Event_Tween_Special_Completed;
			
			base.Events_Clear();
		}

		private void Event_Replay(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			PlayGlobal.level.Reload();
		}
		
		private void Event_Continue(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			GlobalReference.game.Load("Map");
		}
		
		/// <summary>
		/// Does nothing when food was found this run, leaving that sequence to reach the FOOD
		/// dialog. Otherwise it marks skipped, finishes every tween and shows the buttons.
		/// </summary>
		private void Event_Skip(GameObject pButton)
		{
			if (!foodFound)
			{
				skipped = true;
				
				tweenStars.Stop();
				// Stop alone leaves a tween wherever it was, so Lerp(1) places it at its end
				// state.
				tweenStars.Lerp(1);
				
				tweenResults.Stop();
				tweenResults.Lerp(1);
				
				tweenSpecial.Stop();
				tweenSpecial.Lerp(1);
				
				RenderButtons(false);
			}
		}

		private void Event_Tween_Results_Completed()
		{
			Special_ShowCheck();
		}
		
		private void Event_Tween_Results_ItemStarted(int pIndex)
		{
			AudioPlayer source = PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);
			// Pitch rises by a third per item: index 0 plays at 1, index 2 at about 1.67.
			source.pitch = 1f + (pIndex * 0.333f);
		}

		private void Event_Tween_Stars_ItemStarted(int pIndex)
		{
			AudioPlayer source = GlobalReference.audio.PlayClip("COLLECT", "SFX");
			source.pitch = 1f + (pIndex * 0.333f);
			
			// Item indices equal star indices, because the tween's transforms are the earned stars
			// in order from 0. starBursts and starGlows must cover every earned star.
			starBursts[pIndex].Play();
		}
		
		private void Event_Tween_Stars_ItemCompleted(int pIndex)
		{
			starGlows[pIndex].Play();
			
			stars[pIndex].color = Color.white;
			brains[pIndex].color = Color.white;
		}
		
		private void Event_Tween_Stars_ItemLerp(int pIndex, float pRatio)
		{
			_color = Color.white;
			// Alpha is full by the halfway point of each star's tween: ratio 0.25 gives 0.5, and
			// 0.5 or more gives 1.
			_color.a = Mathf.Clamp01(pRatio * 2f);
			
			stars[pIndex].color = _color;
			brains[pIndex].color = _color;
		}
		
		private void Event_Tween_Stars_Completed()
		{
			tweenResults.Play();
		}

		private void Event_Tween_Special_Completed()
		{
			RenderButtons(false);
		}
	}
}
