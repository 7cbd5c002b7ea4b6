/*
 * One food item on the kitchen screen: its button floats up and down on a sine wave, and its look
 * reflects whether the player has claimed it. Start finds the item's DataFood and treats it as
 * unlocked if foodPrevious lists it. It marks the item pending when the player owns it but has not
 * claimed it, and a pending item plays an unlock effect after a short random delay. Tapping hands
 * the item to KitchenGlobal.main.MoreInfo.
 */
using UnityEngine;
using BrivoMex.Data;
using CymeLio;

namespace BrivoMex
{
    public class KitchenFoodItem : MonoBehaviour
    {
        private static readonly Range TIME = new Range( 5, 10 );
        private static readonly Range DELTA = new Range( 10, 20 );

        private static readonly Range UNLOCK_TIME = new Range( 0.7f, 1 );

        public DataFood.Type type;

        public InputColliderTouchButton button;
        public ParticleSystem particlesUnlock;
        public ParticleSystem particlesNew;
        public GameObject assetOff;

        /// <summary>
        /// Visual state: true once the item is shown in full colour, set by Set from foodPrevious
        /// at start or by the delayed Unlock.
        /// </summary>
        [HideInInspector]
        public bool unlocked;

        /// <summary>
        /// Pending claim: owned food that is not yet in foodPrevious and not yet shown unlocked;
        /// recomputed by ProcessLock.
        /// </summary>
        [HideInInspector]
        public bool unlock;

        private DataFood data;

        private float time;
        private float timeTotal;
        private float delta;
        private Global.WaitItem waitHandle;

        /// <summary>
        /// Cached button transform; floating moves the button, not this object.
        /// </summary>
        private Transform _transform;
        private Vector3 _position;
        private SpriteRenderer _renderer;



        private void Awake()
        {
            _transform = button.transform;
            _renderer = GetComponentInChildren<SpriteRenderer>();

            Events_Set();
        }

        private void Start()
        {
            Float();

            data = GlobalReference.data.kitchen.food.Find( ( oFind ) =>
            {
                return oFind.type == type;
            } );

            unlocked = GlobalReference.data.player.foodPrevious.Contains(type);
            ProcessLock();

            Set( unlocked );

            if( unlock )
            {
                // The delay is drawn from UNLOCK_TIME, and the handle is kept so OnDestroy can
                // cancel a pending unlock.
                waitHandle = Global.instance.Wait( UNLOCK_TIME.Random(), () => { Unlock(); }, true );
            }
        }

        private void OnDestroy()
        {
            // Skipped when Global.instance is already null.
            if( Global.instance != null )
            {
                Global.instance.Wait_Remove( waitHandle );
            }

            Events_Clear();
        }

        private void Update()
        {
            time += Time.deltaTime;
            // Wraps time into one period. With timeTotal 8, time 2 gives ratio 0.25 and
            // sin(pi/2)=1, so the button sits at +delta; at ratio 0.75 it sits at -delta.
            time %= timeTotal;

            Float_Lerp( time / timeTotal );
        }

        public void ProcessLock()
        {
            unlock = !unlocked && GlobalReference.data.player.food.Contains(type);
        }

        private void Set( bool pUnlocked )
        {
            unlocked = pUnlocked;
            _renderer.color = (unlocked ? Color.white : KitchenGlobal.main.lockedColor);
            assetOff.SetActive( !unlocked );
        }

        private void Unlock()
        {
            GlobalReference.audio.PlayClip( "COLLECT SPECIAL", GlobalAudio.CHANNEL_SFX );

            Set( true );
            particlesUnlock.Play();
            particlesNew.Play();
        }



        private void Float()
        {
            time = 0;
            timeTotal = TIME.Random();
            // Only y is ever set, so the button stays at local x and z of zero.
            _position = Vector3.zero;
            delta = DELTA.Random();
        }

        private void Float_Lerp( float pRatio )
        {
            float fSin = Mathf.Sin( Mathf.PI * 2 * pRatio );

            _position.y = fSin * delta;

            _transform.localPosition = _position;
        }

        private void Events_Set()
        {
            button.__released += Event_Released;
        }

        private void Events_Clear()
        {
            button.__released -= Event_Released;
        }

        private void Event_Released( GameObject pCaller )
        {
            KitchenGlobal.main.MoreInfo( this );
        }
    }
}
