/*
 * A jelly whose special action toggles floating: it rises against the level's down direction with
 * growing speed and does not fall. When its leading edge reaches an occupied cell, it snaps to the
 * cell below and bounces back with damped speed. Floating updates run only while the level is in
 * the Play state. Stopping makes it fallable again and drops it. History records the floating flag
 * and the speed.
 */
using UnityEngine;

namespace BrivoMex
{
    public class Jelly_Bubbles : Jelly
    {
        const float ACCELERATION = .4f;
        const float SPEED_MAX = 3;
        const float SPEED_START = .2f;



        Vector3 _above;
        GridObject _gridObject = new GridObject();

        public float floatSpeed = .1f;
        public bool floating;

        public override void Awake()
        {
            base.Awake();
            gameObject.AddComponent<HistoryTarget_JellyBubbles>();
        }

        protected override void Update()
        {
            base.Update();

            if (PlayGlobal.level.state == PlayLevel.State.Play)
            {
                Float_Update();
            }
        }

        public override void Special()
        {
            base.Special();

            if (!floating)
            {
                Float();
            }
            else
            {
                Float_Stop();
            }
        }

        public override void Move(int pAxis, int pDir)
        {
            if (!floating)
            {
                base.Move(pAxis, pDir);
            }
        }

        public void Float()
        {
            // Every float starts from SPEED_START, whatever the earlier speed was.
            floatSpeed = SPEED_START;
            fallable = false;
            floating = true;
            grid.ground = true;
            corners.Stop();
        }

        public void Float_Update()
        {
            if (floating)
            {
                // Speed gains 0.4 per second and is clamped to ±3, so after a bounce the negative
                // speed climbs back toward rising.
                floatSpeed += Time.deltaTime * ACCELERATION;
                floatSpeed = Mathf.Clamp(floatSpeed, -SPEED_MAX, SPEED_MAX);

                position += PlayGlobal.level.orientation.down * -1 * Time.deltaTime * floatSpeed;

                _above = position;
                // The leading edge is rounded toward travel: with down along -y (downValue < 0), y
                // 2.3 gives 3; otherwise it rounds down.
                _above[PlayGlobal.level.orientation.downIndex] = PlayGlobal.level.orientation.downValue < 0 ? Mathf.Ceil(_above[PlayGlobal.level.orientation.downIndex]) : Mathf.Floor(_above[PlayGlobal.level.orientation.downIndex]);

                _gridObject = PlayGlobal.level.grid.At(Mathf.Round(_above.x), Mathf.Round(_above.y), Mathf.Round(_above.z), grid);

                if (_gridObject != null)
                {
                    // Snaps to the cell just below the obstacle: an obstacle cell at y 3 with down
                    // (0,-1,0) puts the jelly at y 2.
                    position.x = Mathf.Round(_above.x) + Mathf.Round(PlayGlobal.level.orientation.down.x);
                    position.y = Mathf.Round(_above.y) + Mathf.Round(PlayGlobal.level.orientation.down.y);
                    position.z = Mathf.Round(_above.z) + Mathf.Round(PlayGlobal.level.orientation.down.z);

                    // Bounce: speed reverses and keeps 40%, so 1.0 becomes -0.4; under 0.01 it
                    // stops instead.
                    if (Mathf.Abs(floatSpeed) < .01)
                    {
                        floatSpeed = 0;
                    }
                    else
                    {
                        floatSpeed *= -.4f;
                    }
                }

                transform.position = position;
            }
        }

        public void Float_Stop()
        {
            floating = false;
            fallable = true;
            grid.ground = false;
            Fall();
        }

        protected override void Event_Flip_Complete(object pData)
        {
            base.Event_Flip_Complete(pData);

        }
        public void History_Get(ref HistoryItem_JellyBubbles oItem)
        {
            oItem.floating = floating;
            oItem.floatSpeed = floatSpeed;
        }

        public void History_Set(HistoryItem_JellyBubbles oItem)
        {
            if (oItem.floating && !floating)
            {
                Float();
            }
            else if (!oItem.floating && floating)
            {
                Float_Stop();
            }

            // Speed is set after the state change because Float resets it to SPEED_START.
            floatSpeed = oItem.floatSpeed;
        }
    }
}
