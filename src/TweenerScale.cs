/*
 * Animates a Transform's localScale between two vectors with a selectable ease curve. Init must
 * run before Lerp or PlayTo; it defaults the subject to this object's own transform. Play looks up
 * the ease method again, so a changed ease type takes effect on the next play.
 */
using UnityEngine;

public class TweenerScale : Tweener
{
    public Transform subject;
    public Vector3 from;
    public Vector3 to;

    public TweenHelper.EaseType ease;
    protected Transform _transform;
    protected TweenHelper.EaseMethod easeMethod;

    protected Vector3 _scale;

    public override void Init()
    {
        base.Init();

        if(subject == null)
        {
            subject = transform;
        }

        easeMethod = TweenHelper.EaseMethods[(int) ease];
        _transform = subject;
    }

    public override void Play(float pStartRatio, float pTime)
    {       
        easeMethod = TweenHelper.EaseMethods[(int)ease];
        base.Play(pStartRatio, pTime);
    }
    public override void Lerp(float pRatio)
    {
        base.Lerp(pRatio);     

        float easeRatio = easeMethod(0f, 1f, pRatio);

        // Not clamped, so an ease that overshoots overshoots the scale as well; from (1,1,1) to
        // (2,2,2) at an eased ratio of 0.5 gives (1.5,1.5,1.5).
        _scale = from + (to - from) * easeRatio;
       
        _transform.localScale = _scale;
    }

    /// <summary>
    /// Starts from the subject's current scale, so a running tween can be redirected from where it
    /// is.
    /// </summary>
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
