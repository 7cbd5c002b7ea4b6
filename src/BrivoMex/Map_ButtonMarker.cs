/*
 * Holds the planet sprite reference for a map marker button and nothing else.
 */
using UnityEngine;

namespace BrivoMex
{
    public class Map_ButtonMarker : MonoBehaviour
    {
        public tk2dSprite planet;
    }
}
