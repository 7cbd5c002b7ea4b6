/*
 * Tracks whether the treasure has been collected: Home hides it and pulls it out of the level's
 * interactables, while History_Get and History_Set snapshot that flag and, on undo, put the
 * treasure back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex {
    public class Treasure : MonoBehaviour {
        
        public bool home;
        
        [HideInInspector]
        public Interactable interactable;
        public int value = 10;
        public Data.DataFood.Type food;
        
        public void Awake() {
            gameObject.AddComponent<HistoryTarget_Treasure>();
        }

        public void Start() {
            // Home and HomeUndo rely on this reference, so it must be set before either runs.
            interactable = GetComponent<Interactable>();
        }

        public void Home() 
        {
            home = true;
            interactable.grid.active = false;
            PlayGlobal.level.interactables.Remove(interactable);
            gameObject.SetActive(false);
        }

        void HomeUndo() 
        {
            home = false;
            interactable.grid.active = true;
            gameObject.SetActive(true);
            PlayGlobal.level.interactables.Add(interactable);
            // The treasure comes back in the Released trigger state.
            interactable.affector.Set(TriggerAffector.State.Released);
        }

        public void History_Get(ref HistoryItem_Treasure oItem) 
        {
            oItem.home = home;
        }

        public void History_Set(HistoryItem_Treasure oItem) 
        {
            // Only a collected-to-uncollected change acts; a snapshot marking an uncollected
            // treasure as collected is ignored.
            if (home && !oItem.home) 
            {
                HomeUndo();
            }
        }
    }
}
