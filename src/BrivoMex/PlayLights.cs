/*
 * Destroys its own GameObject as soon as the component wakes.
 */
using UnityEngine;

namespace BrivoMex
{
    public class PlayLights : MonoBehaviour
    {
        public void Awake()
        {
            Destroy( base.gameObject);
        }
    }
}
