/*
 * One second after start, logs this object's BoxCollider size and center.
 */
using UnityEngine;
using System.Collections;

public class TestCollider : MonoBehaviour {
	IEnumerator Start() {
		yield return new WaitForSeconds(1);
		Debug.Log("SIZE: " + ((BoxCollider) GetComponent<Collider>()).size);
		Debug.Log("CENTER: " + ((BoxCollider) GetComponent<Collider>()).center);
	}
}
