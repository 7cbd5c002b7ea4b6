/*
 * Tweens a subject's position, rotation and scale between from and to vectors, and each of the
 * three channels has its own ease. Init caches the transform, snapshots its current state and
 * resolves the ease methods. Play marks which axes differ between from and to and resets the
 * working values. Lerp eases the ratio once per channel and writes only the channels that have a
 * changing axis, in local or world space according to the local flag. Scale always goes through
 * localScale.
 */
using UnityEngine;

//一个tween组件实现了position，rotation，scale三种动画
public class TweenerEventedTransform : TweenerEvented
{
    public GameObject subject;

    public bool local;

    public Vector3 positionFrom;

    public Vector3 positionTo;

    public TweenHelper.EaseType positionEase;

    public Vector3 rotationFrom;

    public Vector3 rotationTo;

    public TweenHelper.EaseType rotationEase;

    public Vector3 scaleFrom;

    public Vector3 scaleTo;

    public TweenHelper.EaseType scaleEase;

    private Transform _transform;

    private Vector3 _position;

    private Quaternion _rotation;

    private Vector3 _eular;

    private Vector3 _scale;

    /// <summary>
    /// These per-axis flags are set in Play: each is true when from and to differ on that axis, and
    /// only flagged axes are interpolated.
    /// </summary>
    private bool _positionX;

    private bool _positionY;

    private bool _positionZ;

    private bool _rotationX;

    private bool _rotationY;

    private bool _rotationZ;

    private bool _scaleX;

    private bool _scaleY;

    private bool _scaleZ;

    /// <summary>
    /// Eased ratios for each channel, computed in Lerp only when that channel has a flagged axis.
    /// </summary>
    private float _positionRatio;

    private float _rotationRatio;

    private float _scaleRatio;

    private TweenHelper.EaseMethod _positionMethod;

    private TweenHelper.EaseMethod _rotationMethod;

    private TweenHelper.EaseMethod _scaleMethod;

    public override void Init()
    {
        base.Init();

        _transform = subject.transform;

        SetFromTransform();

        // The integer value of each ease enum indexes TweenHelper.EaseMethods, so the enum order
        // must match that array.
        _positionMethod = TweenHelper.EaseMethods[(int)positionEase];
        _rotationMethod = TweenHelper.EaseMethods[(int)rotationEase];
        _scaleMethod = TweenHelper.EaseMethods[(int)scaleEase];
    }

    private void SetFromTransform()
    {
        if (local)
        {
            _position = _transform.localPosition;
            _rotation = _transform.localRotation;
            _eular = _rotation.eulerAngles;
        }
        else
        {
            _position = _transform.position;
            _rotation = _transform.rotation;
            _eular = _rotation.eulerAngles;
        }

        _scale = _transform.localScale;
    }

    /// <summary>
    /// Writes the given values into the working fields and onto the subject at once, bypassing the
    /// tween. Position and rotation honour local, and scale is always local.
    /// </summary>
    public void SetTransfrom(Vector3 pPosition, Vector3 pEular, Vector3 pScale)
    {
        _position = pPosition;
        _eular = pEular;

        // Assigning eulerAngles rebuilds the quaternion from the Euler vector.
        _rotation.eulerAngles = _eular;

        _scale = pScale;

        if (local)
        {
            subject.transform.localPosition = _position;
            subject.transform.localRotation = _rotation;
        }
        else
        {
            subject.transform.position = _position;
            subject.transform.rotation = _rotation;
        }

        subject.transform.localScale = _scale;
    }

    public override void Play(float pStartRatio, float pTime)
    {
        // An axis whose from equals its to is never flagged, so if all three axes of a channel
        // match, Lerp never writes that channel and the subject keeps whatever value it already
        // has.
        _positionX = positionFrom.x != positionTo.x;
        _positionY = positionFrom.y != positionTo.y;
        _positionZ = positionFrom.z != positionTo.z;

        _rotationX = rotationFrom.x != rotationTo.x;
        _rotationY = rotationFrom.y != rotationTo.y;
        _rotationZ = rotationFrom.z != rotationTo.z;

        _scaleX = scaleFrom.x != scaleTo.x;
        _scaleY = scaleFrom.y != scaleTo.y;
        _scaleZ = scaleFrom.z != scaleTo.z;

        // The working vectors start at the from values, so the unflagged axes of a written channel
        // take their from value.
        _position = positionFrom;
        _eular = rotationFrom;
        _scale = scaleFrom;

        base.Play(pStartRatio, pTime);
    }

    public override void Lerp(float pRatio)
    {
        base.Lerp(pRatio);

        if (_positionX || _positionY || _positionZ)
        {
            // Easing maps pRatio onto 0..1 once per channel, and that result is reused for every
            // axis in the channel.
            _positionRatio = _positionMethod(0, 1, pRatio);
        }
        if (_rotationX || _rotationY || _rotationZ)
        {
            _rotationRatio = _rotationMethod(0, 1, pRatio);
        }
        if (_scaleX || _scaleY || _scaleZ)
        {
            _scaleRatio = _scaleMethod(0, 1, pRatio);
        }

        if (_positionX)
        {
            // For example, with from.x 0, to.x 10 and an eased ratio of 0.25, x = 0 + 10 * 0.25 =
            // 2.5.
            _position.x = positionFrom.x + (positionTo.x - positionFrom.x) * _positionRatio;
        }
        if (_positionY)
        {
            _position.y = positionFrom.y + (positionTo.y - positionFrom.y) * _positionRatio;
        }
        if (_positionZ)
        {
            _position.z = positionFrom.z + (positionTo.z - positionFrom.z)  * _positionRatio;
        }

        if (_rotationX)
        {
            // Rotation axes go through MathHelper.EulerWrap with the eased ratio instead of a
            // plain linear blend.
            _eular.x = MathHelper.EulerWrap(rotationFrom.x, rotationTo.x, _rotationRatio);
        }
        if (_rotationY)
        {
            _eular.y = MathHelper.EulerWrap(rotationFrom.y, rotationTo.y, _rotationRatio);
        }
        if (_rotationZ)
        {
            _eular.z = MathHelper.EulerWrap(rotationFrom.z, rotationTo.z, _rotationRatio);
        }

        if (_scaleX)
        {
            _scale.x = scaleFrom.x + (scaleTo.x - scaleFrom.x) * _scaleRatio;
        }
        if (_scaleY)
        {
            _scale.y = scaleFrom.y + (scaleTo.y - scaleFrom.y) * _scaleRatio;
        }
        if (_scaleZ)
        {
            _scale.z = scaleFrom.z + (scaleTo.z - scaleFrom.z) * _scaleRatio;
        }

        // The whole vector is written whenever any axis of the channel changes.
        if (_positionX || _positionY || _positionZ)
        {
            if (local)
            {
                _transform.localPosition = _position;
            }
            else
            {
                _transform.position = _position;
            }
        }

        if (_rotationX || _rotationY || _rotationZ)
        {
            _rotation.eulerAngles = _eular;

            if (local)
            {
                _transform.localRotation = _rotation;
            }
            else
            {
                _transform.rotation = _rotation;
            }
        }

        if (_scaleX || _scaleY || _scaleZ)
        {
            _transform.localScale = _scale;
        }
    }
}
