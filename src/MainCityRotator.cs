/*
 * Pressing R sweeps the T value of every MainMenuRotator found at start from startT to endT over
 * duration seconds.
 */
using UnityEngine;
using System.Collections;

public class MainCityRotator : MonoBehaviour {
	MainMenuRotator[] rotators;
	public float startT = -12, endT = 12, duration = 5;

	void Start() {
		rotators = FindObjectsOfType<MainMenuRotator>();
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.R)) {
			StartCoroutine(StartRotating());
		}
	}

	/// <summary>
	/// t is clamped to duration so the last frame sets T exactly to endT; with the defaults,
	/// halfway (t = 2.5) gives T = 0.
	/// </summary>
	IEnumerator StartRotating() {
		float t = 0;
		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;
			float tilt = Mathf.Lerp(startT, endT, t / duration);

			for(int a = 0; a < rotators.Length; a++) {
				rotators[a].T = tilt;
			}

			yield return null;
		}
	}
}
