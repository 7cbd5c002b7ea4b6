/*
 * Lets a part scene be opened on its own. When no Global instance exists, it loads its parent
 * scene or a test scene in place of itself. Exactly one of sceneName and testSceneName must be
 * set, and nothing happens if that scene is already loaded.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;

namespace CymeLio.Scenes
{
    public class ScenePart : MonoBehaviour 
    {
		public String sceneName = "";
        public String testSceneName = "";
        protected Boolean loadingParentScene = false;
        
        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
            if (Global.instance == null && sceneName.Length > 0 && testSceneName.Length == 0)
            {
                UnityEngine.SceneManagement.Scene bufferScene = SceneManager.GetSceneByName(sceneName);

                if (!bufferScene.isLoaded)
                {
                    LoadBase();
                }
            }
            else if (Global.instance == null && testSceneName.Length > 0 && sceneName.Length == 0)
            {
                UnityEngine.SceneManagement.Scene bufferScene = SceneManager.GetSceneByName(testSceneName);

                if (!bufferScene.isLoaded)
                {
                    LoadTest();
                }
            }
        }
        
        protected virtual void DestroyEverything()
        {
            // The list includes this object's own transform, and destroying a parent destroys its
            // children, so some entries may already be gone. Unity's object truth check skips
            // those.
            Transform[] all = GetComponentsInChildren<Transform>();
            for (Int32 i = 0; i < all.Length; i++)
            {
                if (all[i])
                {
                    DestroyImmediate(all[i].gameObject);
                }
            }

            if (this)
            {
                DestroyImmediate(gameObject);
            }
        }

        protected virtual void LoadBase()
        {
            loadingParentScene = true;
            Debug.Log(">>>>>>>>>>>> LOADING BASE SCENE <<<<<<<<<<<<<");
			// Global events are flushed and Global is reinitialized before the switch. The wait
			// below relies on Global.Init having provided Global.instance.
			EventManager.Flush(EventManager.EventScope.Global);
            DestroyEverything();
            Global.OnSceneChange();
            Global.Init();

            Global.instance.Wait(0.5f, () => {
                // Single mode replaces every open scene with the parent scene.
                SceneManager.LoadScene(sceneName, LoadSceneMode.Single);

            }, true);
        }


        protected virtual void LoadTest()
        {
            // Unlike LoadBase, this leaves the part's objects in place.
            loadingParentScene = true;
            Debug.Log(">>>>>>>>>>>> LOADING TEST SCENE <<<<<<<<<<<<<");
			EventManager.Flush(EventManager.EventScope.Global);
            Global.OnSceneChange();
            Global.Init();
            Global.instance.Wait(0.5f, () => {
                SceneManager.LoadScene(testSceneName, LoadSceneMode.Single);

            }, true);
        }
    }
}
