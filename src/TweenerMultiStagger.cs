/*
 * Runs one sub-tween per item, each lasting nodeTime and starting at even steps, so neighbouring
 * items overlap. Each Lerp turns the overall ratio into item ratios. It raises __itemStarted and
 * __itemCompleted as an item crosses 0 or 1, and __itemLerp each time through LerpItem. Subclasses
 * change what an item is through Items_Count and LerpItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweenerMultiStagger : Tweener
{
	public List<GameObject> objects;
	public float timeTotal = 1f;
	public float nodeTime = 0.5f;
	public TweenHelper.EaseType ease;

	public event Action<int> __itemStarted;
	public event Action<int> __itemCompleted;
	public event Action<int, float> __itemLerp;

	protected TweenHelper.EaseMethod easeMethod;

	private float[] _itemRatios;

	public override void Init()
	{
		base.Init();

		// Play uses time, so the whole run lasts timeTotal.
		time = timeTotal;
		// Cached for subclasses; this class itself only hands out the ratios.
		easeMethod = TweenHelper.EaseMethods[(int)ease];
	}

	protected virtual int Items_Count()
	{
		return objects.Count;
	}

	public override void Lerp(float pRatio)
	{
		base.Lerp(pRatio);

		int oCount = Items_Count();
		if (_itemRatios == null || _itemRatios.Length != oCount)
		{
			// A fresh array of zeros makes every item count as not yet started.
			_itemRatios = new float[oCount];
		}

		// item i runs from i * oStep for nodeTime, the last one ending at timeTotal
		float oStep = oCount > 1 ? (timeTotal - nodeTime) / (oCount - 1) : 0f;
		for (int i = 0; i < oCount; i++)
		{
			// Example: timeTotal 1, nodeTime 0.5 and 3 items give a step of 0.25, so at 0.5 item 1
			// is at 0.5 and item 2 is at 0. A ratio of 1 forces every item to 1 even when rounding
			// falls short.
			float oRatio = pRatio >= 1f ? 1f : Mathf.Clamp01((pRatio * timeTotal - i * oStep) / nodeTime);

			// The start and end events compare against the ratio last applied, so each one fires
			// once per crossing, and again if the tween is played again.
			if (oRatio > 0f && _itemRatios[i] <= 0f && __itemStarted != null)
			{
				__itemStarted(i);
			}

			LerpItem(oRatio, i);

			if (oRatio >= 1f && _itemRatios[i] < 1f && __itemCompleted != null)
			{
				__itemCompleted(i);
			}

			_itemRatios[i] = oRatio;
		}
	}

	protected virtual void LerpItem(float pRatio, int pIndex)
	{
		if (__itemLerp != null)
		{
			__itemLerp(pIndex, pRatio);
		}
	}
}
