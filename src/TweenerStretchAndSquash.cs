/*
 * Tweens localScale in x and y along an elastic-out curve and adds a decaying wobble: x follows a
 * cosine and y a sine, so the two axes pulse out of phase. The z scale is always set to 1,
 * whatever from and to hold. Init must run first so that the target transform is cached.
 */
using UnityEngine;

public class TweenerStretchAndSquash : Tweener
{
    public Transform subject;
    public Vector3 from;
    public Vector3 to;

    protected Transform _transform;

    protected Vector3 _scale;

    public Vector2 oscillations = new Vector2(3f, 3f);
    public float oscillationOffset = 1f;
    public override void Init()
    {
        base.Init();

        if (subject == null)
        {
            subject = transform;
        }

        _transform = subject;
    }

    public override void Lerp(float pRatio)
    {
        base.Lerp(pRatio);

        float easeRatio = TweenHelper.Ease_Elastic_Out(0f, 1f, pRatio);

        // The wave amplitude falls linearly to zero by pRatio 1; oscillations sets the number of
        // cycles per axis over the whole tween.
        float waveX = Mathf.Cos( 2 * Mathf.PI * oscillations.x * pRatio ) * (1-pRatio);
        float waveY = Mathf.Sin( 2 * Mathf.PI * oscillations.y * pRatio ) * (1-pRatio);

        _scale.x = from.x + (to.x - from.x) * easeRatio;
        _scale.y = from.y + (to.y - from.y) * easeRatio;

        // The interpolated size is scaled by easeRatio again and a wobble term is added. At pRatio
        // 0 that term equals the full x size times oscillationOffset for x and 0 for y, and at
        // pRatio 1 it vanishes for both.
        _scale.x = _scale.x * easeRatio + _scale.x * (1f-pRatio) * waveX * oscillationOffset;
        _scale.y = _scale.y * easeRatio + _scale.y * (1f-pRatio) * waveY * oscillationOffset;

        _scale.z = 1f;
        _transform.localScale = _scale;
    }

    public void PlayTo(float pTime, Vector3 pDestination)
    {
        from = _transform.localScale;
        to = pDestination;
        Play(0f, pTime);
    }
    public void PlayFromTo(float pTime, Vector3 pOrigin, Vector3 pDestination)
    {
        from = pOrigin;
        to = pDestination;
        Play(0f, pTime);
    }
}
