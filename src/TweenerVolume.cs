/*
 * Fades an AudioPlayer's underlying audio volume across a range, scaled by the player's own
 * volume, using the base class's ratio field rather than pRatio.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenerVolume : Tweener
{
    public AudioPlayer player;
    public Range range;
    public TweenHelper.EaseType ease;

    public void Play(Range pVolume, float pTime)
    {
        range = pVolume;
        base.Play(0f, pTime);
    }
    public override void Lerp(float pRatio)
    {
        base.Lerp(pRatio);

        float lerpValue = TweenHelper.Ease(range.from, range.to, ratio, ease);

        player._audio.volume = lerpValue * player.volume;
    }
}
