/*
 * A level button on the map. It shows one of three state visuals, the level number, the stars
 * earned, a star-lock count, and moon sprites copied from a marker. Set fills the button from
 * level data and player progression, then applies a state. State_ReadyToCompleted and
 * State_LockedToReady play the transition animations and store a callback for later. When the
 * staggered star tween completes, the button switches to Completed and fires that callback once.
 */
using System;
using UnityEngine;
using CymeLio.Dialogs;
using BrivoMex.Data;

namespace BrivoMex
{
	public class MapButton : GameUIButtonScale
	{
		public enum State
		{
			Locked,
			Ready,
			Completed
		}

		private const string ANIMATION_READY_TO_COMPLETED = "Map Ready To Comleted";

		private const string ANIMATION_LOCKED_TO_READY = "Map Locked To Ready";

		private const float STARS_TIME = 0.5f;

		/// <summary>
		/// Indexed by (int)State: element 0 is Locked, 1 is Ready and 2 is Completed. State_Set
		/// activates only the element that matches.
		/// </summary>
		public GameObject[] states;

		public ParticleSystem particlesReady;

		public ParticleSystem particlesCompleted;

		public TMPro.TextMeshPro text;

		public GameObject[] stars;

		public tk2dSprite[] planet;

		[Header("Star Lock")]
		public GameObject starLock;

		public TMPro.TextMeshPro starLockText;

		[Header("Form")]
		public InputColliderTouchFormBinderDraggerButton formButton;

		[HideInInspector]
		public State state = State.Locked;

		[HideInInspector]
		public int levelIndex;

		[HideInInspector]
		public DataLevel data;

		private DataPlayerProgression progression;

		private int totalStars;

		private TweenerMultiScaleStagger tweenerStars;

		private Action __animationComplete;

		private void Awake()
		{
			tweenerStars = GetComponent<TweenerMultiScaleStagger>();
			formButton = GetComponent<InputColliderTouchFormBinderDraggerButton>();

			Events_Set();
		}

		protected override void OnDestroy()
		{
			Events_Clear();

			base.OnDestroy();
		}

		public void Set(int pLevel, DataLevel pData, State pState, tk2dSprite pSpritePlanet)
		{
			Start();

			this.levelIndex = pLevel;
			this.data = pData;
			this.progression = GlobalReference.data.player.Progression_FromName(this.data.name);

			this.text.text = (this.levelIndex + 1).ToString();

			ProcessStarLock();

			if (pSpritePlanet != null)
			{
				for(int o = 0; o < this.planet.Length; o++)
				{
					// Element 0 keeps its own sprite and only takes the marker's scale. The other
					// elements become moons that alternate by index. Even indexes (shown as levels
					// 1, 3, and so on) use Moon_Base, and odd indexes use Moon_Alt.
					if(o != 0)
					{
						this.planet[o].SetSprite((this.levelIndex % 2 == 0) ? "Moon_Base" : "Moon_Alt");
						this.planet[o].color = pSpritePlanet.color;
						this.planet[o].transform.localRotation = pSpritePlanet.transform.localRotation;
					}
					this.planet[o].scale = pSpritePlanet.scale;
				}
			}

			// Moves the form collider vertically to line up with the dragger. The new offset is
			// the dragger's collider offset y, plus the dragger's world y, minus this button's
			// world y. For example, an offset of 2, a dragger at y 0 and a button at y 5 give -3.
			this.formButton.formCollider.offset = new Vector2(0.0f, MapGlobal.ui.dragger.GetComponent<Collider2D>().offset.y + MapGlobal.ui.dragger.transform.position.y - _transform.position.y);

			State_Set(pState);
		}

		private void HideStars()
		{
			for(int i = 0; i < this.stars.Length; i++)
				this.stars[i].SetActive(false);
		}

		private void ProcessStarLock()
		{
			this.totalStars = GlobalReference.data.player.Progression_GetTotalStars();

			// The lock shows only while the level needs more stars than the player's total. The
			// format groups thousands, so 1500 shows as 1,500.
			if(this.data.starLock > this.totalStars)
			{
				this.starLock.SetActive(true);
				this.starLockText.text = this.data.starLock.ToString("###,###");
			}
			else
			{
				this.starLock.SetActive(false);
			}
		}

		private void State_Set(State pState)
		{
			this.state = pState;

			for(int i = 0; i < this.states.Length; i++)
				this.states[i].SetActive((int)this.state == i);

			switch(this.state)
			{
				case State.Locked:
					State_Locked();
					break;
				case State.Ready:
					State_Ready();
					break;
				case State.Completed:
					State_Completed();
					break;
			}

			// The level number is hidden only in the Locked state, whose value is 0.
			this.text.gameObject.SetActive((int)this.state != 0);
		}

		private void State_Completed()
		{
			this.progression = GlobalReference.data.player.Progression_FromName(this.data.name);

			for(int i = 0; i < this.stars.Length; i++)
				this.stars[i].SetActive(this.progression != null && this.progression.stars > i);

			Enable();
		}

		private void State_Locked()
		{
			Disable();
		}

		private void State_Ready()
		{
			Enable();
			this.particlesReady.Play();
		}

		public void State_ReadyToCompleted(System.Action pCompleted)
		{
			this.__animationComplete = pCompleted;

			// The Ready visual is shown with the Completed visual layered on top while the stars
			// are rebuilt for the tween.
			State_Set(State.Ready);
			states[(int)State.Completed].SetActive(true);

			HideStars();
			// The tween covers only the earned stars. Three stars last 3 × 0.5 = 1.5 seconds, 0.5
			// seconds per star. This needs progression to have been set by Set, and the star count
			// must not exceed the stars array.
			this.tweenerStars.transforms = new Transform[this.progression.stars];

			for(int i = 0; i < this.progression.stars; i++)
			{
				this.stars[i].SetActive(true);
				this.tweenerStars.transforms[i] = this.stars[i].transform;
			}

			this.tweenerStars.timeTotal = this.progression.stars * STARS_TIME;
			this.tweenerStars.nodeTime = STARS_TIME;
			this.tweenerStars.Init();
			// Lerp(0) holds the stars at the start of the tween during the 0.3-second wait, after
			// which Play begins.
			this.tweenerStars.Lerp(0.0f);

			this.particlesReady.Stop();
			this.particlesReady.Clear();
			this.particlesCompleted.Play();

			GlobalReference.audio.PlayClip("COLLECT SPECIAL", "SFX");

			CymeLio.Global.instance.Wait(
				0.3f,
				delegate()
				{
					this.tweenerStars.Play();
				}
			);
		}

		public void State_LockedToReady(System.Action pCompleted)
		{
			this.__animationComplete = pCompleted;

			// The Locked visual stays up with the Ready visual added while the legacy unlock clip
			// plays. Sample applies the clip's first frame immediately.
			this.State_Set(State.Locked);
			states[(int)State.Ready].SetActive(true);
			GetComponent<Animation>().Play(ANIMATION_LOCKED_TO_READY);
			GetComponent<Animation>().Sample();
		}

		private void Events_Set()
		{
			this.tweenerStars.__completed += Event_Animation_Stars;
			this.tweenerStars.__itemStarted += Event_Animation_Stars_ItemStarted;
		}

		private void Events_Clear()
		{
			this.tweenerStars.__completed -= Event_Animation_Stars;
			this.tweenerStars.__itemStarted -= Event_Animation_Stars_ItemStarted;
		}

		private void Event_Animation_Ready()
		{
			State_Set(State.Ready);

			if (this.__animationComplete != null)
			{
				// The callback is cleared before it is invoked. It therefore fires only once, even
				// if it starts another animation that stores a new callback.
				Action oCallback = __animationComplete;
				__animationComplete = null;
				oCallback();
			}
		}

		private void Event_Animation_Stars()
		{
			State_Set(State.Completed);

			if(this.__animationComplete != null)
			{
				Action oCallback = __animationComplete;
				__animationComplete = null;
				oCallback();
			}
		}

		private void Event_Animation_Stars_ItemStarted(int pIndex)
		{
			// Each star raises the pitch by 0.333, so indexes 0, 1 and 2 give 1.0, 1.333 and
			// 1.666.
			GlobalReference.audio.PlayClip("COLLECT", "SFX").pitch = 1.0f + pIndex * 0.333f;
		}
	}
}
