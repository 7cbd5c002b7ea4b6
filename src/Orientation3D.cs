/*
 * Serializable pair of position and rotation, with helpers that capture a transform's world pose
 * and blend two poses.
 */
using UnityEngine;


[System.Serializable]
public class Orientation3D
{
    public Vector3 position;
    public Quaternion rotation;

    #region CONSTRUCTOR
    public Orientation3D()
    {
        position = new Vector3();
        rotation = Quaternion.identity;
    }

    public Orientation3D(Vector3 pPostion, Quaternion pRotation)
    {
        position = pPostion;
        rotation = pRotation;
    }
    #endregion

    #region STATIC
    static public Orientation3D Lerp(Orientation3D pFrom, Orientation3D pTo, float pAmount)
    {
        // Vector3.Lerp and Quaternion.Lerp clamp pAmount to 0..1, so 0.5 gives the midpoint and
        // 1.5 acts as 1.
        return new Orientation3D
        {
            position = Vector3.Lerp(pFrom.position, pTo.position, pAmount),
            rotation = Quaternion.Lerp(pFrom.rotation, pTo.rotation, pAmount)
        };
    }

    static public void Lerp(Orientation3D pFrom, Orientation3D pTo, float pAmount, ref Orientation3D pValue)
    {
        // Writes into the given instance instead of allocating, so pValue must already exist.
        pValue.position = Vector3.Lerp(pFrom.position, pTo.position, pAmount);
        pValue.rotation = Quaternion.Lerp(pFrom.rotation, pTo.rotation, pAmount);
    }

    static public Orientation3D FromTransform(Transform pTransform)
    {
        return new Orientation3D(pTransform.position, pTransform.rotation);
    }
    #endregion
}
