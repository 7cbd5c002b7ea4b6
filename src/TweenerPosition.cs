/*
 * Moves the subject's local position from from to to along the chosen ease, where the subject is
 * this object unless one is set. PlayTo starts a new run from wherever the subject is now.
 */
using UnityEngine;

public class TweenerPosition : Tweener
{
	public Transform subject;
	public Vector3 from;
	public Vector3 to;
	public TweenHelper.EaseType ease;

	protected Transform _transform;
	protected TweenHelper.EaseMethod easeMethod;

	public override void Init()
	{
		base.Init();

		if (subject == null)
		{
			subject = transform;
		}

		easeMethod = TweenHelper.EaseMethods[(int)ease];
		// Cached in Init, so Lerp and PlayTo need Awake to have run.
		_transform = subject;
	}

	public override void Lerp(float pRatio)
	{
		base.Lerp(pRatio);

		_transform.localPosition = from + (to - from) * easeMethod(0f, 1f, pRatio);
	}

	public void PlayTo(float pTime, Vector3 pDestination)
	{
		// from is overwritten, so after PlayTo a plain Play starts from this point.
		from = _transform.localPosition;
		to = pDestination;
		Play(0f, pTime);
	}
}
