/*
 * Serializable data record pairing a quality value with a shared material, a shader slot name and
 * a texture resource path.
 */
using System;
using UnityEngine;

[Serializable]
public class SolsaVoQualityManageMaterial
{
    public QualityType quality;
    public Material sharedMaterial;
    public string shaderSlot;
    public string textureResourcePath;
}
