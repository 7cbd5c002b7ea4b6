/*
 * A staggered tween that scales each listed transform from 0 to 1 with its own eased ratio. It
 * counts transforms instead of objects.
 */
using UnityEngine;

public class TweenerMultiScaleStagger : TweenerMultiStagger
{
	public Transform[] transforms;

	protected override int Items_Count()
	{
		return transforms.Length;
	}

	protected override void LerpItem(float pRatio, int pIndex)
	{
		base.LerpItem(pRatio, pIndex);

		transforms[pIndex].localScale = Vector3.one * easeMethod(0f, 1f, pRatio);
	}
}
