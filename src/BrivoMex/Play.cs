/*
 * Builds the list of companion scenes for the play screen, passes it to the base Scene setup, and
 * then initialises PlayGlobal; destroying the object disposes that shared state after the base
 * teardown.
 */
using UnityEngine;
using CymeLio.Scenes;


namespace BrivoMex {
    public class Play : Scene {

        private const string SCENE_UI = "Play_UI";
        private const string SCENE_DIALOGS = "Play_Dialogs";
        private const string SCENE_LEVEL_SUFFIX = "_Game";
        public bool isGameScene;

        /// <summary>
        /// parts must be assigned before base.Awake() so that it is already set when the base setup
        /// runs.
        /// </summary>
        public override void Awake() {
            // Parts
            if (isGameScene) {
                parts = new ScenePartReference[]{
                    new ScenePartReference(SCENE_DIALOGS, 0.5f, true),
                    new ScenePartReference(SCENE_UI, 0.5f, true)
                };
            }
            else {
                // Outside the game scene, a third part is named after the current level, so a
                // level named Level01 yields Level01_Game; in both branches the floats sum to 1.
                parts = new ScenePartReference[]{
                    new ScenePartReference(SCENE_DIALOGS, 0.2f, true),
                    new ScenePartReference(SCENE_UI, 0.1f, true),
                    new ScenePartReference(Application.loadedLevelName + SCENE_LEVEL_SUFFIX, 0.7f, true)
                };
            }


            // Base look
            base.Awake();

            // Init
            PlayGlobal.Init();
        }
        
        public override void OnDestroy() {
            // Base kill
            base.OnDestroy();

            // Kill objects
            PlayGlobal.Dispose();
        }
    }
}
