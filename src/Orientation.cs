using UnityEngine;

// The gravity frame of a level: its matrix turns the default frame (down -y, left -x, forward +z) into this one.
[System.Serializable]
public class Orientation
{
	public Matrix4x4 matrix;
	public Vector3 down;
	public Vector3 left;
	public Vector3 forward;
	public int downIndex;
	public int downValue;
	public int leftIndex;
	public int leftValue;
	public int forwardIndex;
	public int forwardValue;

	public Orientation()
	{
		SetMatrix(Matrix4x4.identity);
	}

	public Orientation(Matrix4x4 pMatrix)
	{
		SetMatrix(pMatrix);
	}

	public void SetMatrix(Matrix4x4 pMatrix)
	{
		matrix = pMatrix;
		down = Axis(matrix * Vector3.down, ref downIndex, ref downValue);
		left = Axis(matrix * Vector3.left, ref leftIndex, ref leftValue);
		forward = Axis(matrix * Vector3.forward, ref forwardIndex, ref forwardValue);
	}

	// The frame turned by quarter turns about its forward axis.
	public static Orientation FromDir(Orientation pFrom, int pQuarterTurns)
	{
		return new Orientation(Matrix4x4.Rotate(Quaternion.AngleAxis(pQuarterTurns * 90f, pFrom.forward)) * pFrom.matrix);
	}

	// Snaps a direction to its nearest world axis.
	private static Vector3 Axis(Vector3 pDirection, ref int pIndex, ref int pValue)
	{
		Vector3 rAxis = Vector3.zero;
		pIndex = 0;
		for (int i = 1; i < 3; i++)
		{
			if (Mathf.Abs(pDirection[i]) > Mathf.Abs(pDirection[pIndex])) pIndex = i;
		}
		pValue = pDirection[pIndex] > 0 ? 1 : -1;
		rAxis[pIndex] = pValue;
		return rAxis;
	}
}
