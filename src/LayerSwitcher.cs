using UnityEngine;

public class LayerSwitcher : MonoBehaviour {

	// Layer to be selected
	public int layer;

	// Called first, just after instantiate
	protected virtual void Awake ( )
	{
	
	}

	// Called second, after Awake
	protected virtual void Start ( )
	{
        UnityHelper.SetLayerRecursively(gameObject, layer);
    }
}
