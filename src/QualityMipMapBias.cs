/*
 * Component holding a float bias set in the inspector; its Start method runs no code.
 */
using UnityEngine;

public class QualityMipMapBias : MonoBehaviour
{

    public float bias;

    public void Start()
    {

    }
}
