/*
 * MonoBehaviour that only stores two GameObject references: a source root and a baked root.
 */
using UnityEngine;

public class MeshBaker : MonoBehaviour {

    public GameObject sourceRoot;
    public GameObject bakedRoot;
 
}
