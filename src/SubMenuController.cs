/*
 * Slides a submenu in or out by input state: the listed states hide it and any other state shows
 * it. The show target is the PVP or default transform, chosen once in Start. Show and Hide start
 * AutoHide, which waits for the tween and then leaves the object active only if the last request
 * was a show.
 */
using UnityEngine;
using System.Collections;

public class SubMenuController : MonoBehaviour
{
	public AzurePositionTweener tweener;
	public Transform showTransformDefault;
	public Transform showTransformPVP;
	
	private bool hide = false;
	private bool isAutoHiding;
	
	void Start()
	{
		tweener.targetPosition = Communicator.IsPVP ? showTransformPVP : showTransformDefault;

		InGameInputController.Instance.StateChanged += StateHandler;
		
		tweener.Reset();
	}

	void OnDestroy()
	{
		InGameInputController.Instance.StateChanged -= StateHandler;
	}
	
	void StateHandler(InGameInputController.STATE state)
	{
		switch(state)
		{
			case InGameInputController.STATE.ORGANIZE:
			case InGameInputController.STATE.CONFIRM:
			case InGameInputController.STATE.BATTLE:
			case InGameInputController.STATE.USING_ITEM:
			case InGameInputController.STATE.INVENTORY:
			case InGameInputController.STATE.VIEW:
			case InGameInputController.STATE.VIEW_ENEMY:
			case InGameInputController.STATE.TARGETING_SKILL:
			case InGameInputController.STATE.TARGETING_ITEM:
			case InGameInputController.STATE.RESULT:
				Hide();
				break;
			default:
				Show();
				break;
		}
	}
	
	
	void Show()
	{
		tweener.gameObject.SetActive(true);
		tweener.Tween();
		hide = false;
		if (!isAutoHiding)
			StartCoroutine(AutoHide());
    }
	
	void Hide()
	{
		// Hiding does nothing when the menu is already inactive.
		if(tweener.gameObject.activeSelf)
		{
			tweener.TweenBack();
			hide = true;
			if (!isAutoHiding)
				StartCoroutine(AutoHide());
		}
	}
	
	IEnumerator AutoHide()
	{
		isAutoHiding = true;
		while (tweener.IsTweening)
		{
			yield return null;
		}

		tweener.gameObject.SetActive(!hide);
		isAutoHiding = false;
    }
	
}
