/*
 * Opens a notice when the quest panel reports too little EP and closes it when the close button is
 * pressed. Each direction fades the panel alpha over 0.3 s while the tweener runs forward or back,
 * then waits for the tweener to finish.
 */
using System.Collections;
using UnityEngine;

public class NotEnoughEPController : MonoBehaviour 
{
	public UIPanel panel;
	public AzureTweener tweener;

	private bool isAnimating;

	void Start()
	{
		NotEnoughCloseButton.ButtonPressed += HandleButtonPressed;
		GuildQuestController.NotEnoughEPTriggered += HandleNotEnoughEPTriggered;
	}

	void OnDestroy()
	{
		NotEnoughCloseButton.ButtonPressed -= HandleButtonPressed;
		GuildQuestController.NotEnoughEPTriggered -= HandleNotEnoughEPTriggered;
	}

	void HandleButtonPressed ()
	{
		Hide();
	}

	void HandleNotEnoughEPTriggered ()
	{
		Show();
	}

	void Show()
	{
		// A request that arrives during an animation is dropped; for example, pressing close while
		// the show is still running leaves the panel open.
		if(!isAnimating)
			StartCoroutine(StartShowing());
	}

	void Hide()
	{
		if(!isAnimating)
			StartCoroutine(StartHiding());
	}
	
	IEnumerator StartShowing()
	{
		panel.gameObject.SetActive(true);
		isAnimating = true;
		
		float t = 0, dur = 0.3f;
		tweener.Reset();
		tweener.Tween();

		

		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur)
				t = dur;
			panel.alpha = (t/dur);
			yield return null;
		}		
		while(tweener.IsTweening)
		{
			yield return null;
		}	
		isAnimating = false;
	}
	
	IEnumerator StartHiding()
	{
		isAnimating = true;
		
		float t = 0, dur = 0.3f;
		tweener.TweenBack();

		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			panel.alpha = 1-(t/dur);	
			yield return null;
		}	

		while(tweener.IsTweening)
		{
			yield return null;
		}	
		isAnimating = false;
		// The panel is deactivated only after both the fade and the tween have ended.
		panel.gameObject.SetActive(false);
	}
}
