/*
 * Routes player input during a level: bound keys, the mouse wheel and tap-drags, each gated by the
 * level state and camera mode read from PlayGlobal. Awake registers this object as PlayGlobal.game
 * and hooks its events unless a parent scene is loading; Start binds keys from the player's input
 * data. Update polls pointer input every frame and forwards a slow tick to the level every third
 * frame. Key handlers mostly record intent, such as a held direction or a rotate start or finish,
 * and Input_Update_Play_PC replays the held movement each frame. On "Scene_Loaded", Begin is
 * scheduled through Global.instance.Wait, and "INPUT CHANGED" rebinds every key.
 */
using CymeLio.Scenes;
using System;
using System.Collections.Generic;
using UnityEngine;

using CymeLio;

namespace BrivoMex
{
    public class PlayGame : ScenePart
    {
        /// <summary>
        /// Public toggles read by the handlers below: swipe gates keyboard movement in
        /// Input_Key_Move_Start, tap decides whether a click may be taken by a jelly, and double
        /// tap gates the special key.
        /// </summary>
        public bool inputAllowSwipe = true;
        public bool inputAllowTap = true;
        public bool inputAllowDoubleTap = true;
        /// <summary>
        /// Reset from inputAllowRotateStart in Start, then checked by both the rotate key press and
        /// the release handlers.
        /// </summary>
        public bool inputAllowRotate
        {
            get;
            set;
        }
        public bool inputAllowPinch
        {
            get;
            set;
        }
        public bool inputAllowRotateStart = true;

        /// <summary>
        /// Awake strips the suffix from the loaded level name and keeps the result only if it still
        /// contains the prefix, e.g. "Play_Level_3_Game" becomes "Play_Level_3".
        /// </summary>
        private const string LEVEL_PREFIX = "Play_Level_";
        private const string LEVEL_SUFFIX = "_Game";

        /// <summary>
        /// With a threshold of 3, SlowUpdate_Update runs on frames 3, 6, 9 and so on, and the
        /// counter returns to 0 each time.
        /// </summary>
        bool slowUpdateActive = true;
        int slowUpdateThreshold = 3;

        /// <summary>
        /// Duration passed to RotateAnim_Start for each 90 degree step made with the left or right
        /// key while the camera is in Rotate mode.
        /// </summary>
        const float INPUT_ROTATE_TIME = 0.75f;

        float inputKeyRotate = 0;
        float inputMouseWheel = 0;

        int slowUpdateCount = 0;

        /// <summary>
        /// Holds the previous and current pointer screen positions; each drag frame moves "to" into
        /// "from" first, so rotation uses only the movement since the last frame.
        /// </summary>
        RangeVector3 touchDelta = new RangeVector3();
        float[] touchTime = new float[4];
        bool touching = false;
        /// <summary>
        /// Scratch vectors filled through ref by InputHelper.Tap_Position and reused for the
        /// world-space conversion.
        /// </summary>
        Vector3 _touchFrom;
        Vector3 _touchTo;

        /// <summary>
        /// inputMoveActive counts held direction keys, and inputMoveDir is the direction of the
        /// most recent accepted press; movement repeats each frame while the count is above zero.
        /// </summary>
        Vector3 inputMoveDir;
        int inputMoveActive = 0;
        /// <summary>
        /// Handles for the "UI SWIPE" and "UI ZOOM" events, created in Events_Set and fired only by
        /// view-mode input.
        /// </summary>
        EventObject __viewSwipe;
        EventObject __viewZoom;

        protected override void Awake()
        {
            string oLevelName = Application.loadedLevelName.Replace(LEVEL_SUFFIX, "");
            if (oLevelName.Contains(LEVEL_PREFIX))
            {
                sceneName = oLevelName;
            }
            // sceneName is assigned before base.Awake runs, so any use of it there already sees
            // the stripped name.
            base.Awake();

            // While a parent scene is loading, neither the global reference nor the listeners are
            // set up, although OnDestroy still calls Events_Clear.
            if (!loadingParentScene)
            {
                PlayGlobal.game = this;
                Events_Set();
            }
        }
        public void Start()
        {
            Input_Set();

            inputAllowRotate = inputAllowRotateStart;
        }
        public void OnDestroy()
        {
            Input_Clear();
            Events_Clear();
        }
        public void Update()
        {
            // Input is handled before the slow tick, so a frame's movement reaches the level
            // before its periodic update.
            Input_Update();
            SlowUpdate();
        }

        private void SlowUpdate()
        {
            if (slowUpdateActive)
            {
                slowUpdateCount++;
                if (slowUpdateCount >= slowUpdateThreshold)
                {
                    slowUpdateCount = 0;
                    SlowUpdate_Update();
                }
            }
        }
        private void SlowUpdate_Update()
        {
            PlayGlobal.level.SlowUpdate();
        }

        private void Begin()
        {
            // Re-enables every key layer, then starts the UI, reapplies the current jelly, focuses
            // the camera and opens the "INTRO" dialog.
            InputManager.keyLayerMask = InputKey.InputLayer.All;
            PlayGlobal.ui.Begin();
            PlayGlobal.level.jellies.Set(PlayGlobal.level.jellies.jelly);
            PlayGlobal.camera.Focus();
            EventManager.Get("DIALOGS_OPEN").Call("INTRO");
        }

        void Input_Set()
        {
            Input_Set_Mobile();
            Input_Set_PC();
        }
        void Input_Set_PC()
        {
            var data = GlobalReference.data.player.input;

            // Primary and alternate keys share the same handlers, so holding both keys for one
            // direction adds 2 to inputMoveActive.
            InputManager.Keys_AddListeners(data.keyLeft.key, InputKey.InputLayer.Layer1, Input_Key_Left_Pressed, Input_Key_Left_Released);
            InputManager.Keys_AddListeners(data.keyRight.key, InputKey.InputLayer.Layer1, Input_Key_Right_Pressed, Input_Key_Right_Released);
            InputManager.Keys_AddListeners(data.keyUp.key, InputKey.InputLayer.Layer1, Input_Key_Up_Pressed, Input_Key_Up_Released);
            InputManager.Keys_AddListeners(data.keyDown.key, InputKey.InputLayer.Layer1, Input_Key_Down_Pressed, Input_Key_Down_Released);

            InputManager.Keys_AddListeners(data.keyLeftAlt.key, InputKey.InputLayer.Layer1, Input_Key_Left_Pressed, Input_Key_Left_Released);
            InputManager.Keys_AddListeners(data.keyRightAlt.key, InputKey.InputLayer.Layer1, Input_Key_Right_Pressed, Input_Key_Right_Released);
            InputManager.Keys_AddListeners(data.keyUpAlt.key, InputKey.InputLayer.Layer1, Input_Key_Up_Pressed, Input_Key_Up_Released);
            InputManager.Keys_AddListeners(data.keyDownAlt.key, InputKey.InputLayer.Layer1, Input_Key_Down_Pressed, Input_Key_Down_Released);
            InputManager.Keys_AddListeners(data.keyRotate.key, InputKey.InputLayer.Layer1, Input_Key_Rotate_Pressed, Input_Key_Rotate_Released);
            InputManager.Keys_AddListeners(data.keySwitch.key, InputKey.InputLayer.Layer1, Input_Key_Switch_Pressed, Input_Key_Switch_Released);
            // Special, rewind and zoom act only on press, and cancel acts only on release.
            InputManager.Keys_AddListeners(data.keySpecial.key, InputKey.InputLayer.Layer1, Input_Key_Special_Pressed, null);
            InputManager.Keys_AddListeners(data.keyRewind.key, InputKey.InputLayer.Layer1, Input_Key_Rewind_Pressed, null);
            InputManager.Keys_AddListeners(data.keyZoomIn.key, InputKey.InputLayer.Layer1, Input_Key_ZoomIn_Pressed, null);
            InputManager.Keys_AddListeners(data.keyZoomOut.key, InputKey.InputLayer.Layer1, Input_Key_ZoomOut_Pressed, null);
            InputManager.Keys_AddListeners(data.keyCancel.key, InputKey.InputLayer.Layer1, null, Input_Key_Menu_Released);
        }
        void Input_Set_Mobile()
        {
        }
        void Input_Clear()
        {
            // Keys are removed only while Global.instance exists; Input_Clear_PC drops every
            // Layer1 key, including any not added here.
            if (Global.instance != null)
            {
                Input_Clear_PC();
            }
        }
        void Input_Clear_PC()
        {
            InputManager.Keys_RemoveWithLayer(InputKey.InputLayer.Layer1);
        }
        void Input_Clear_Mobile()
        {
        }
        void Input_Update()
        {
            // View mode is handled in any level state; otherwise input is processed only while the
            // level is in Play or Rotating.
            if (PlayGlobal.camera.mode == PlayCamera.Mode.View)
            {
                Input_Update_View();
            }
            else
            {
                if (PlayGlobal.level.state == PlayLevel.State.Play || PlayGlobal.level.state == PlayLevel.State.Rotating)
                {
                    Input_Update_Play_PC();
                }
            }
        }
        void Input_Update_Play_Mobile()
        {
        }
        void Input_Update_Play_PC()
        {
            Input_Update_Play_PC_Zoom();

            // Sends the latest direction to the current jelly every frame while any direction key
            // is held.
            if (inputMoveActive > 0)
            {
                PlayGlobal.level.jellies.jelly.Event_Touch_Swipe(inputMoveDir);
            }
            // A click starts a drag only in Normal mode and when InputManager reports no collider
            // hit; a jelly under the pointer takes the click only if taps are allowed and its
            // Event_Touch_Tap returns true, otherwise the click begins a camera drag.
            if (PlayGlobal.camera.mode == PlayCamera.Mode.Normal && InputHelper.Tap_Pressed() && !InputManager.colliderWasHit)
            {
                Jelly j = PlayGlobal.level.jellies.Input_CollisionCheck();
                if (!j || !inputAllowTap || !j.Event_Touch_Tap())
                {
                    touching = true;
                    InputHelper.Tap_Position(ref _touchFrom);
                    touchDelta.from = touchDelta.to = _touchFrom;
                }
            }
            if (touching && InputHelper.Tap_Released())
            {
                touching = false;
            }
            if (touching)
            {
                Input_Update_Play_PC_ViewAngle();
            }
        }
        void Input_Update_Play_PC_Zoom()
        {
            // Reads Unity's "Mouse ScrollWheel" axis, which is 0 when the wheel does not move.
            inputMouseWheel = Input.GetAxis("Mouse ScrollWheel");
            if (inputMouseWheel != 0f)
            {
                PlayGlobal.camera.View_Zoom(inputMouseWheel);
            }
        }
        /// <summary>
        /// Converts the frame's pointer delta into camera rotation: both screen points get the
        /// camera's z as depth, go through ScreenToWorldPoint, then through the level orientation
        /// matrix. Both axes are negated when downIndex is 0, and y is negated again if the camera
        /// is flipped; e.g. a world x change from 1 to 1.5 with downIndex 0 gives -0.5 as the first
        /// argument.
        /// </summary>
        void Input_Update_Play_PC_ViewAngle()
        {
            touchDelta.from = touchDelta.to;
            InputHelper.Tap_Position(ref _touchTo);
            touchDelta.to = _touchTo;

            _touchFrom = touchDelta.from;
            _touchTo = touchDelta.to;

            _touchTo.z = _touchFrom.z = PlayGlobal.camera._transform.position.z;

            _touchTo = PlayGlobal.camera.localCamera.ScreenToWorldPoint(_touchTo);
            _touchFrom = PlayGlobal.camera.localCamera.ScreenToWorldPoint(_touchFrom);

            _touchTo = PlayGlobal.level.orientation.matrix * _touchTo;
            _touchFrom = PlayGlobal.level.orientation.matrix * _touchFrom;

            float facing = (PlayGlobal.level.orientation.downIndex == 0) ? -1f : 1f;
            PlayGlobal.camera.View_Rotate((_touchTo.x - _touchFrom.x) * facing, (_touchTo.y - _touchFrom.y) * facing * ((PlayGlobal.camera.flipped) ? -1f : 1f));
        }
        /// <summary>
        /// Same drag-to-rotate math as Input_Update_Play_PC_ViewAngle, but on pointer button 0 and
        /// in any level state. It also fires "UI ZOOM" when the wheel moves and "UI SWIPE" when a
        /// drag ends.
        /// </summary>
        void Input_Update_View()
        {
            inputMouseWheel = Input.GetAxis("Mouse ScrollWheel");
            if (inputMouseWheel != 0f)
            {
                PlayGlobal.camera.View_Zoom(inputMouseWheel);
                __viewZoom.Call();
            }

            if (InputHelper.Tap_Pressed(0) && !InputManager.colliderWasHit)
            {
                touching = true;
                InputHelper.Tap_Position(ref _touchFrom);
                touchDelta.from = touchDelta.to = _touchFrom;
            }
            if (touching && InputHelper.Tap_Released(0))
            {
                touching = false;

                __viewSwipe.Call();
            }
            if (touching)
            {
                touchDelta.from = touchDelta.to;
                InputHelper.Tap_Position(ref _touchTo);
                touchDelta.to = _touchTo;

                _touchFrom = touchDelta.from;
                _touchTo = touchDelta.to;

                _touchTo.z = _touchFrom.z = PlayGlobal.camera._transform.position.z;

                _touchTo = PlayGlobal.camera.localCamera.ScreenToWorldPoint(_touchTo);
                _touchFrom = PlayGlobal.camera.localCamera.ScreenToWorldPoint(_touchFrom);

                _touchTo = PlayGlobal.level.orientation.matrix * _touchTo;
                _touchFrom = PlayGlobal.level.orientation.matrix * _touchFrom;

                float facing = (PlayGlobal.level.orientation.downIndex == 0) ? -1f : 1f;
                PlayGlobal.camera.View_Rotate((_touchTo.x - _touchFrom.x) * facing, (_touchTo.y - _touchFrom.y) * facing * ((PlayGlobal.camera.flipped) ? -1f : 1f));
            }
        }
        /// <summary>
        /// Ends any drag without firing "UI SWIPE".
        /// </summary>
        public void Input_Flush()
        {
            touching = false;
        }
        void Input_Key_Esc()
        {
            Application.Quit();
        }
        void Input_Key_Rotate_Pressed()
        {
            // Rotation starts only in Play, with the camera in Normal mode and no jelly busy; the
            // release completes it only while the level is Rotating and the camera is in Rotate
            // mode, so a press that did not start a rotation does nothing on release.
            if (inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal
                && !PlayGlobal.level.jellies.busy)
            {
                PlayGlobal.camera.Rotate_Start();
            }
        }
        void Input_Key_Rotate_Released()
        {
            if (inputAllowRotate && PlayGlobal.level.state == PlayLevel.State.Rotating
                && PlayGlobal.camera.mode == PlayCamera.Mode.Rotate)
            {
                PlayGlobal.camera.Rotate_Complete();
            }
        }
        void Input_Key_Switch_Pressed()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal)
            {
                PlayGlobal.level.jellies.Event_Input_Switch();
            }
        }
        void Input_Key_Switch_Released()
        {
        }
        void Input_Key_Special_Pressed()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal && inputAllowDoubleTap && PlayGlobal.level.jellies.jelly)
            {
                PlayGlobal.level.jellies.jelly.Event_Touch_DoubleTap();
            }
        }
        void Input_Key_Rewind_Pressed()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal && PlayGlobal.level.jellies.jelly)
            {
                // Rewind reuses the UI's undo button handler, passing null as its argument.
                PlayGlobal.ui.Event_Button_Undo(null);
            }
        }

        void Input_Key_Menu_Released()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal)
            {
                PlayGlobal.ui.Event_Button_Menu(null);
            }
        }
        void Input_Key_ZoomIn_Pressed()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal)
            {
                // Zoom keys send a fixed step of 5 in or out, where the wheel sends its axis
                // value.
                PlayGlobal.camera.View_Zoom(5f);
            }
        }
        void Input_Key_ZoomOut_Pressed()
        {
            if (PlayGlobal.level.state == PlayLevel.State.Play
                && PlayGlobal.camera.mode == PlayCamera.Mode.Normal)
            {
                PlayGlobal.camera.View_Zoom(-5f);
            }
        }
        void Input_Key_Left_Pressed()
        {
            // In Rotate mode, left steps the camera -90 degrees and right steps it +90, with the
            // sign swapped when the camera is flipped; the following move call then does nothing,
            // because movement needs Normal mode.
            if (PlayGlobal.camera.mode == PlayCamera.Mode.Rotate)
            {
                PlayGlobal.camera.RotateAnim_Start(-90 * ((PlayGlobal.camera.flipped) ? -1 : 1), INPUT_ROTATE_TIME);
            }

            Input_Key_Move_Start(Vector3.left);
        }
        void Input_Key_Left_Released()
        {
            Input_Key_Move_Stop();
        }
        void Input_Key_Right_Pressed()
        {
            if (PlayGlobal.camera.mode == PlayCamera.Mode.Rotate)
            {
                PlayGlobal.camera.RotateAnim_Start(90 * ((PlayGlobal.camera.flipped) ? -1 : 1), INPUT_ROTATE_TIME);
            }

            Input_Key_Move_Start(Vector3.right);
        }
        void Input_Key_Right_Released()
        {
            Input_Key_Move_Stop();
        }
        void Input_Key_Up_Pressed()
        {
            Input_Key_Move_Start(Vector3.up);
        }
        void Input_Key_Up_Released()
        {
            Input_Key_Move_Stop();
        }
        void Input_Key_Down_Pressed()
        {
            Input_Key_Move_Start(Vector3.down);
        }
        void Input_Key_Down_Released()
        {
            Input_Key_Move_Stop();
        }
        void Input_Key_Move_Start(Vector3 pDir)
        {
            // A press counts only with a current jelly, Normal mode and swipes allowed; e.g.
            // pressing left then up gives count 2 and direction up, and releasing up leaves count
            // 1 with direction still up.
            if (PlayGlobal.level.jellies.jelly && PlayGlobal.camera.mode == PlayCamera.Mode.Normal && inputAllowSwipe)
            {
                inputMoveDir = pDir;
                inputMoveActive++;
            }
        }
        void Input_Key_Move_Stop()
        {
            // The count never goes below zero.
            if (inputMoveActive > 0)
            {
                inputMoveActive--;
            }
        }
        /// <summary>
        /// Clears every held direction at once, whatever keys are still down.
        /// </summary>
        public void Input_Key_Move_StopAll()
        {
            inputMoveActive = 0;
            inputMoveDir = Vector3.zero;
        }
        void Input_Touch_TimeAdd()
        {
            for (int i = 1; i < touchTime.Length; ++i)
            {
                touchTime[i - 1] = touchTime[i];
            }
            touchTime[touchTime.Length - 1] = Time.realtimeSinceStartup;
        }
        void Input_Touch_TimeReset()
        {
            for (int i = 0; i < touchTime.Length; ++i)
            {
                touchTime[i] = 0;
            }
        }
        void Events_Set()
        {
            // Registers the same "UI SWIPE" and "UI ZOOM" names that PlayGlobal defines as
            // EVENT_UI_VIEW_SWIPE and EVENT_UI_VIEW_ZOOM.
            __viewSwipe = EventManager.RegisterEvent("UI SWIPE");
            __viewZoom = EventManager.RegisterEvent("UI ZOOM");
            EventManager.AddListener("Scene_Loaded", Events_Loaded);
            EventManager.AddListener("INPUT CHANGED", Events_Input_Changed);
        }
        void Events_Clear()
        {
            // Removes both registered events entirely, not only this object's listeners.
            EventManager.Remove("UI SWIPE");
            EventManager.Remove("UI ZOOM");
            EventManager.RemoveListener("Scene_Loaded", Events_Loaded);
            EventManager.RemoveListener("INPUT CHANGED", Events_Input_Changed);
        }
        void Events_Loaded(object pData)
        {
#pragma warning disable CS0618 // Type or member is obsolete
            Global.instance.Wait(0.1f, Begin);
#pragma warning restore CS0618 // Type or member is obsolete
        }
        void Events_Input_Changed(object pData)
        {
            // Clearing before binding keeps the new bindings from stacking on the old ones.
            Input_Clear();
            Input_Set();
        }
    }
}
