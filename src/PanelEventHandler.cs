/*
 * Tweens the attached ObjectTweener forward when input enters ORGANIZE and back to its start for
 * any other state; subclasses can override the handler.
 */
using UnityEngine;

public class PanelEventHandler : MonoBehaviour {

	protected ObjectTweener tweener;

	void Start()
	{
		tweener = GetComponent<ObjectTweener>();
		InGameInputController.Instance.StateChanged += StateChangedHandler;
	}

	void OnDestroy()
	{
		InGameInputController.Instance.StateChanged -= StateChangedHandler;
	}

	protected virtual void StateChangedHandler (InGameInputController.STATE state)
	{
		if (state == InGameInputController.STATE.ORGANIZE)
			tweener.Tween();
		else tweener.TweenToStart();
	}
}
