/*
 * Pressing U plays the upgrade animation on this object's Fortress component.
 */
using UnityEngine;

public class FortressUpgrader : MonoBehaviour {
	void Start() {
		
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.U)) {
			Fortress fort = GetComponent<Fortress>();
			fort.AnimateUpgrade();
		}
	}
}
