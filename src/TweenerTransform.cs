/*
 * Tweens a Transform's position, Euler rotation and scale, each with its own from and to values
 * and ease curve, in either world or local space. Play compares from and to per axis to find which
 * of them move. Lerp then writes only those vectors that have at least one moving axis and leaves
 * the others to whatever else drives the transform. Init must run first; it caches the subject,
 * captures its current values and resolves each ease method.
 */
using UnityEngine;

public class TweenerTransform : Tweener
{
    [System.Serializable]
    public class TweenerTransformVector
    {
        public Vector3 from;
        public Vector3 to;
        public TweenHelper.EaseType ease;
        [HideInInspector]public TweenHelper.EaseMethod easeMethod;

        [HideInInspector]public Vector3 value;
        [HideInInspector]public float ratio;
        /// <summary>
        /// One flag per axis, recomputed by UpdateChanged on each Play.
        /// </summary>
        [HideInInspector]public bool[] changed = new bool[]{false, false ,false};

        public void Init()
        {
             // The ease is resolved only here, so changing ease after Init does not take effect on
             // a later Play.
             easeMethod = TweenHelper.EaseMethods[(int) ease];
        }

        public bool Changed()
        {
            return changed[0] || changed[1] || changed[2];
        }
        public void UpdateChanged()
        {
            for(int i = 0; i < changed.Length ; i ++)
            {
                // Uses an exact float comparison, so an axis whose from and to are equal is never
                // interpolated.
                changed[i] = from[i] != to[i];
            }
        }
        public void Lerp(float pRatio)
        {
            // One eased ratio is shared by all axes of the vector; axes that do not move keep the
            // values Play copied from from.
            if (changed[0] || changed[1] || changed[2])
            {
                ratio = easeMethod(0f, 1f, pRatio);
                for (int i = 0; i < changed.Length; i++)
                {
                    if (changed[i])
                    {
                        value[i] = from[i] + (to[i] - from[i]) * ratio;
                    }
                }
            }
        }
    }


    public Transform subject;
    public bool local;
    public TweenerTransformVector position;
    public TweenerTransformVector rotation;
    public TweenerTransformVector scale;
    private Transform _transform;

    public override void Init()
    {
        base.Init();

        if (subject == null)
        {
            subject = transform;
        }
        _transform = subject;
        SetFromTransform();
        position.Init();
        rotation.Init();
        scale.Init();
    }

    private void SetFromTransform()
    {
        if(local)
        {
            position.value = _transform.localPosition;
            rotation.value = _transform.localEulerAngles;
        }
        else
        {
            position.value = _transform.position;
            rotation.value = _transform.eulerAngles;

        }
        scale.value = _transform.localScale;
    }

    /// <summary>
    /// Sets the transform immediately, without tweening, using the same local or world choice as
    /// Lerp.
    /// </summary>
    public void SetTransfrom(Vector3 pPosition, Vector3 pEular, Vector3 pScale)
    {
        position.value = pPosition;
        rotation.value = pEular;
        scale.value = pScale;

        if (local)
        {
            subject.transform.localPosition = position.value;
            subject.transform.localEulerAngles = rotation.value;
        }
        else
        {
            subject.transform.position = position.value;
            subject.transform.eulerAngles = rotation.value;
        }
        subject.transform.localScale = scale.value;
    }

    public override void Play(float pStartRatio, float pTime)
    {
        position.UpdateChanged();
        rotation.UpdateChanged();
        scale.UpdateChanged();

        // Resets value to from so that axes that do not move hold their constant value. With
        // position from (0,0,0) to (0,5,0), only y runs from 0 to 5.
        position.value = position.from;
        rotation.value = rotation.from;
        scale.value = scale.from;
        base.Play(pStartRatio, pTime);
    }
    public override void Lerp(float pRatio)
    {
        base.Lerp(pRatio);
        position.Lerp(pRatio);
        rotation.Lerp(pRatio);
        scale.Lerp(pRatio);

        // The whole vector is written if any axis moves. Rotation interpolates Euler angles as
        // plain numbers, so going from 350 to 10 sweeps back through 180.
        if(position.Changed())
        {
            if (local)
            {
                _transform.localPosition = position.value;
            }
            else
            {
                _transform.position = position.value;
            }
        }
        if (rotation.Changed())
        {
            if (local)
            {
                _transform.localEulerAngles = rotation.value;
            }
            else
            {
                _transform.eulerAngles = rotation.value;
            }
        }

        if (scale.Changed())
        {
            _transform.localScale =  scale.value;
        }
    }

}
