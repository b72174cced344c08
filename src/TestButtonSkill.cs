/*
 * Clicking this object plays the assigned ObjectTweener's forward tween.
 */
using UnityEngine;

public class TestButtonSkill : MonoBehaviour {
	public ObjectTweener tweener;

	void Start() {
	
	}

	void OnClick() {
		tweener.Tween();
	}
}
