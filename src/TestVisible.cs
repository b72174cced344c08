/*
 * Logs a message when this object's renderer is no longer visible to any camera.
 */
using UnityEngine;

public class TestVisible : MonoBehaviour {
	void Start() {
		
	}

	void OnBecameInvisible() {
		Debug.Log("IM INVISIBLE");
	}
}
