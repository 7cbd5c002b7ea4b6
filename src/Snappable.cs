using UnityEngine;

// Marks an object that snaps to the level grid when placed; it does nothing at run time.
public class Snappable : MonoBehaviour
{
}
