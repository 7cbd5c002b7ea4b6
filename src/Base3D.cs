/*
 * Caches the transform at Awake and copies its world position, rotation and local scale into
 * public fields; the setters write the stored position back to the transform.
 */
using UnityEngine;

public class Base3D : MonoBehaviour {
	[HideInInspector]public Vector3 position;
	[HideInInspector]public Quaternion rotation;
	[HideInInspector]public Vector3 scale;
	
	protected Transform _transform;
	
	virtual public void Awake() {
		Init();
	}
	
	virtual protected void Init() {
		_transform = transform;
		
		position = _transform.position;
		rotation = _transform.rotation;
		scale = _transform.localScale;
	}
	
	public void SetPosition(Vector3 pPosition) {
		position = pPosition;
		_transform.position = position;
	}
	
	public void SetPosition(float pX, float pY, float pZ) {
		position.x = pX;
		position.y = pY;
		position.z = pZ;
		_transform.position = position;
	}
	
	/// <summary>
	/// Reads the live position first so moves made elsewhere are kept, then rounds each axis to a
	/// whole unit, e.g. 2.6 becomes 3.
	/// </summary>
	public void Snap() {
		position = _transform.position;
		position.x = Mathf.Round(position.x);
		position.y = Mathf.Round(position.y);
		position.z = Mathf.Round(position.z);
		_transform.position = position;
	}
}
