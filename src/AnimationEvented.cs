/*
 * Forwards an event name to EventManager and calls the object that Get returns for that name.
 */
using UnityEngine;

[System.Serializable]
public class AnimationEvented : MonoBehaviour
{
    private void Event_Animation(string pEvent)
    {
        EventManager.Get(pEvent).Call();
    }
}
