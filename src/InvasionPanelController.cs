/*
 * Reacts to world state changes. Entering INVADE tweens the panel in and fades the cancel button
 * in, keeping its collider off until the fade ends. NORMAL or ATTACK tweens the panel back and
 * hides the button.
 */
using UnityEngine;
using System.Collections;

public class InvasionPanelController : MonoBehaviour 
{
	public AzureTweener tweener;
	public UIPanel cancelButton;
	public GameObject root;

	private bool isAnimating = false;

	void OnDestroy()
	{
		WorldController.Instance.StateChanged -= HandleStateChanged;
	}

	void Start () 
	{
		cancelButton.gameObject.SetActive(false);
		tweener.Reset();
		WorldController.Instance.StateChanged += HandleStateChanged;
	
	}

	void HandleStateChanged (WorldController.STATE state)
	{
		switch(state)
		{
		case WorldController.STATE.INVADE:
			// A state change that arrives during an animation is ignored, so the panel can end up
			// out of step with the state.
			if(!isAnimating)
				StartCoroutine(Show());
			break;
		case WorldController.STATE.NORMAL:
		case WorldController.STATE.ATTACK:
			if(!isAnimating)
				StartCoroutine(Hide());
			break;
		}
	}
	
	IEnumerator Show()
	{
		isAnimating = true;
		
		float dur = tweener.Duration;
		cancelButton.gameObject.SetActive(true);
		cancelButton.GetComponent<Collider>().enabled = false;
		tweener.Reset();
		tweener.Tween();
		while(tweener.IsTweening)
		{
			// Alpha is the tweener's current time over its duration; for example, 0.15 of 0.3
			// gives 0.5.
			cancelButton.alpha = tweener.CurrentT / dur;
			yield return null;
		}
		cancelButton.alpha = 1.0f;
		cancelButton.GetComponent<Collider>().enabled = true;
		
		isAnimating = false;
	}
	
	IEnumerator Hide()
	{
		isAnimating = true;
		
		float dur = tweener.Duration;
		tweener.TweenBack();
		while(tweener.IsTweening)
		{
			// The same ratio is used while tweening back, and the alpha is then forced to 0 once
			// the tween stops.
			cancelButton.alpha = tweener.CurrentT / dur;
			yield return null;
		}
		cancelButton.alpha = 0.0f;
		cancelButton.gameObject.SetActive(false);
		isAnimating = false;
	}
}
