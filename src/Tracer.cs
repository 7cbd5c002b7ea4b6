/*
 * On Awake, destroys every descendant GameObject, then deactivates its own GameObject.
 */
using UnityEngine;

public class Tracer : MonoBehaviour
{

    public void Awake()
    {
        KillChildren();
        gameObject.SetActive(false);
    }

    protected void KillChildren()
    {
        Transform[] children = GetComponentsInChildren<Transform>();

        foreach(Transform t in children)
        {
            // GetComponentsInChildren includes this object's own Transform, so that one is
            // skipped.
            if (t != transform) Destroy(t.gameObject);
        }
    }
}
