/*
 * Pressing A passes the assigned transforms, copied into a new list, and the max value to the
 * layouter's ApplyLayout.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadBundles : MonoBehaviour {
	public tk2dSpriteAnimator anima;
	public Transform[] objects;
	public Azure2DLayouter layouter;
	public int max;

	void Start() {

	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.A)) {
			layouter.ApplyLayout(new List<Transform>(objects), max);
		}
	}
}
