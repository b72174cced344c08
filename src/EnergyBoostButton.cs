/*
 * Shrinks this object's parent from full to zero scale over 0.2 seconds, then deactivates it; the
 * class also declares a static EPUpgraded event.
 */
using UnityEngine;
using System.Collections;

public class EnergyBoostButton : MonoBehaviour {
	public static event System.Action EPUpgraded;

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(1);
	}
	
	void OnClick () {
	}
	
	IEnumerator StartShrinking () {
		float t=0;
		float dur = 0.2f;
		while (t<dur) {
			t+=Time.deltaTime;
			if (t > dur) t = dur;
			transform.parent.localScale = Vector3.Lerp (Vector3.one, Vector3.zero, t/dur);
			yield return null;
		}
		transform.parent.gameObject.SetActive(false);
	}
}
