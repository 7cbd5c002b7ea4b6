/*
 * Helpers for setting layers on a whole hierarchy, posing an object from a legacy Animation clip,
 * searching up the hierarchy for a component, and calling a callback that may be null.
 */
using System;
using UnityEngine;

public static class UnityHelper
{
	public static void SetLayerRecursively(GameObject pObject, int pLayer)
	{
		pObject.layer = pLayer;
		Transform oTransform = pObject.transform;
		for (int i = 0; i < oTransform.childCount; i++)
		{
			// Recurses through every descendant, inactive ones included.
			SetLayerRecursively(oTransform.GetChild(i).gameObject, pLayer);
		}
	}

	// Poses the object as the clip is at pTime, without leaving the clip playing.
	public static void Animation_SampleAt(float pTime, string pClip, Animation pAnimation)
	{
		// A clip name that the Animation does not hold gives null, and the next line then throws.
		AnimationState oState = pAnimation[pClip];
		oState.enabled = true;
		oState.weight = 1;
		oState.time = pTime;
		pAnimation.Sample();
		// Disabled after sampling, so the pose stays but the clip does not keep playing.
		oState.enabled = false;
	}

	public static void Animation_SampleLast(string pClip, Animation pAnimation)
	{
		// Samples at the clip's length, which is its last frame.
		Animation_SampleAt(pAnimation[pClip].length, pClip, pAnimation);
	}

	public static Camera FindCameraUpTree(GameObject pObject)
	{
		return FindComponentUpTree(pObject, typeof(Camera)) as Camera;
	}

	public static Component FindComponentUpTree(GameObject pObject, Type pType)
	{
		// Starts at the object itself, then walks up through its parents; the nearest match wins.
		for (Transform o = pObject.transform; o != null; o = o.parent)
		{
			Component rComponent = o.GetComponent(pType);
			if (rComponent != null) return rComponent;
		}
		return null;
	}

	public static void Callback_Execute(ref Action pCallback)
	{
		if (pCallback != null) pCallback();
	}
}
