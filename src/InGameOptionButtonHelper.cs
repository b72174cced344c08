/*
 * Slides an option button out during BATTLE, USING_ITEM and RESULT, and back in for every other
 * input state. Its collider is off during each slide and comes back on only after a slide in
 * finishes. StopAllCoroutines drops a slide still running when the state changes again.
 */
using UnityEngine;
using System.Collections;

public class InGameOptionButtonHelper : MonoBehaviour {
	public AzureTweener tweener;
	public GameObject button;

	void OnDestroy()
	{
		InGameInputController.Instance.StateChanged -= HandleStateChanged;
	}

	void Start()
	{
		InGameInputController.Instance.StateChanged += HandleStateChanged;
	}

	void HandleStateChanged (InGameInputController.STATE state)
	{
		switch (state)
		{
		case InGameInputController.STATE.BATTLE:
		case InGameInputController.STATE.USING_ITEM:
		case InGameInputController.STATE.RESULT:
			StopAllCoroutines();
			StartCoroutine(Hide());
			break;

		default:
			StopAllCoroutines();
			StartCoroutine(Show());
			break;
		}
	}

	private IEnumerator Show()
	{
		button.GetComponent<Collider>().enabled = false;
		tweener.Tween();
		while(tweener.IsTweening)
		{
			yield return null;
		}
		button.GetComponent<Collider>().enabled = true;
	}

	private IEnumerator Hide()
	{
		button.GetComponent<Collider>().enabled = false;
		tweener.TweenBack();
		while(tweener.IsTweening)
		{
			yield return null;
		}
	}
}
