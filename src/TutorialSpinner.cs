/*
 * Rotates its transform about Z by -20 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class TutorialSpinner: MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		transform.Rotate (0, 0, 20 * -Time.deltaTime);
	}
}
