/*
 * Shows one object from a list. Set activates the object at the given index and deactivates every
 * other one, and Awake applies startIndex. An index outside the array leaves all objects inactive.
 */
using UnityEngine;

[AddComponentMenu("{ CM }/Game Object Actions/Game Object Switcher")]
public class GameObjectAction_GameObjectSwitcher : MonoBehaviour {
	public int startIndex;
	public GameObject[] objects;
	
	int index;
	
	public void Awake() {
		Set(startIndex);
	}
	
	public void Set(int pIndex) {
		for(int a = 0;a < objects.Length;a++) {
			if(a == pIndex) {
				objects[a].gameObject.SetActive(true);
			}
			else {
				objects[a].gameObject.SetActive(false);
			}
		}
		
		index = pIndex;
	}
}
