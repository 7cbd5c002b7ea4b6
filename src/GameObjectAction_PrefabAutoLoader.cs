/*
 * Instantiates the source object as a child at zero local position on Awake and destroys it on
 * OnDestroy. Load unloads any earlier copy first, so only one copy exists at a time.
 */
using UnityEngine;

public class GameObjectAction_PrefabAutoLoader : MonoBehaviour {
    public GameObject source;

    GameObject prefab;

	virtual public void Awake() {
		Load();
	}
	
	virtual public void OnDestroy() {
		Unload();
	}
	
	public void Load() {
		Unload();
		
		prefab = Instantiate(source);
		prefab.transform.parent = transform;
		prefab.transform.localPosition = Vector3.zero;
	}
	
	public void Unload() {
		if(prefab != null) {
			Destroy(prefab);
			prefab = null;
		}
	}
}
