/*
 * Clicking this object tweens the assigned ObjectTweener back to start.
 */
using UnityEngine;

public class TestButtonCloseSkill : MonoBehaviour {
	public ObjectTweener tweener;

	void Start() {
	
	}

	void OnClick() {
		tweener.TweenToStart();
	}
}
