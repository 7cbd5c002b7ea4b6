/*
 * Tweens a tk2dGroup's tint from one color to another using a chosen ease.
 */
using UnityEngine;

public class tk2dTweenerGroup : Tweener
{
    public Color from;

    public Color to;

    public TweenHelper.EaseType ease;

    public tk2dGroup group;

    private TweenHelper.EaseMethod easeMethod;

    private Color _color;

    public override void Init()
    {
        base.Init();

        easeMethod = TweenHelper.EaseMethods[(int)ease];
    }

    public override void Play(float pStartRatio, float pTime)
    {
        // Lerp(0) runs before base.Play, so the group receives a tint before playback begins.
        Lerp(0);

        base.Play(pStartRatio, pTime);
    }

    public override void Lerp(float pRatio)
    {
        base.Lerp(pRatio);

        // The weight for the blend is the eased value of the inherited ratio.
        group.Tint(from + (to - from) * easeMethod(0, 1, ratio));
    }
}
