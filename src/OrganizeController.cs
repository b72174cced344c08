/*
 * Runs the unit-arranging UI. In VIEW it slides in a panel with an arrange button, a confirm
 * window guards the way into ORGANIZE, and in ORGANIZE the button reads DONE while a help sprite
 * fades in. Clicks arrive through OrganizeButton.ButtonClicked and are ignored while isAnimating
 * is set by the panel show and hide and the confirm-window coroutines. The panel tweener's start
 * and target are swapped among four tweenRoots, and StartHiding reads them to learn whether
 * organizing began.
 */
using UnityEngine;
using System.Collections;

public class OrganizeController : MonoBehaviour 
{
	public AzurePositionTweener tweener;
	public UIPanel panel;
	public UISprite help;
	public AzureTweener helpTweener;

	public Transform[] tweenRoots;
	private bool isAnimating;
	private InGameInputController.STATE state;

	public UILabel buttonLabel;

	public GameObject confirmWindow;
	public UISprite confirmBackground;
	public AzureTweener confirmTweener;

	private InGameInputController inputController;

	void Start()
	{
		inputController = FindObjectOfType<InGameInputController>();

		panel.gameObject.SetActive(true);
		tweener.Reset();
		panel.gameObject.SetActive(false);

		InGameInputController.Instance.StateChanged += StateHandler;
		OrganizeButton.ButtonClicked += HandleButtonClicked;
	}

	void OnDestroy()
	{
		InGameInputController.Instance.StateChanged -= StateHandler;
		OrganizeButton.ButtonClicked -= HandleButtonClicked;
	}

	void StateHandler (InGameInputController.STATE state)
	{
		// The last state is kept so that SHOW_OR_END can tell VIEW from ORGANIZE.
		this.state = state;

		switch (state)
		{
		case InGameInputController.STATE.VIEW:
			buttonLabel.text = "ARRANGE\nUNITS";
			Show();
			break;

		case InGameInputController.STATE.ORGANIZE:
			buttonLabel.text = "DONE";

			if (!help.gameObject.activeSelf)
				StartCoroutine(ShowHelp());
			break;

		case InGameInputController.STATE.NONE:
			Hide();

			if (help.gameObject.activeSelf)
				StartCoroutine(HideHelp());
			break;
		}
	}

	private void Show()
	{
		if (!isAnimating)
			StartCoroutine(StartShowing());
	}

	private IEnumerator StartShowing()
	{
		isAnimating = true;
		panel.gameObject.SetActive(true);

		tweener.Tween();

		yield return new WaitForSeconds(tweener.Duration);

		while(tweener.IsTweening)
		{
			yield return null;
		}

		isAnimating = false;
	}

	private void Hide()
	{
		if (panel.gameObject.activeSelf)
			StartCoroutine(StartHiding());
	}
	
	private IEnumerator StartHiding()
	{
		// ShowHelp sets the tweener to roots 1 and 2, so a start of root 1 means ORGANIZE was
		// entered; the hide then uses roots 3 and 2 instead of 0 and 1.
		bool hasOrganized = (tweener.startPosition == tweenRoots[1]);

		tweener.startPosition = hasOrganized ? tweenRoots[3] : tweenRoots[0];
		tweener.targetPosition = hasOrganized ? tweenRoots[2] : tweenRoots[1];

		isAnimating = true;

		tweener.TweenBack();

		yield return new WaitForSeconds(tweener.Duration);

		while (tweener.IsTweening)
		{
			yield return null;
		}

		panel.gameObject.SetActive(false);
		isAnimating = false;

		// Restoring roots 0 and 1 sets the tweener up for the next StartShowing.
		tweener.startPosition = tweenRoots[0];
		tweener.targetPosition = tweenRoots[1];
	}

	private IEnumerator ShowHelp()
	{
		tweener.startPosition = tweenRoots[1];
		tweener.targetPosition = tweenRoots[2];

		tweener.Reset();
		tweener.Tween();
		help.gameObject.SetActive(true);

		float dur  = helpTweener.Duration;
		helpTweener.Reset();
		helpTweener.Tween();

		while (helpTweener.IsTweening)
		{
			// Alpha follows the help tweener's CurrentT as a fraction of its duration.
			help.alpha = helpTweener.CurrentT / dur;
			yield return null;
		}

		help.alpha = 1;
	}

	private IEnumerator HideHelp()
	{
		float dur  = helpTweener.Duration;
		helpTweener.TweenBack();
		
		while (helpTweener.IsTweening)
		{
			help.alpha = helpTweener.CurrentT / dur;
			yield return null;
		}
		
		help.alpha = 0;
		help.gameObject.SetActive(false);
	}

	private void HandleButtonClicked(OrganizeButton.ACTION action)
	{
		if (isAnimating)
			return;

		switch (action)
		{
		case OrganizeButton.ACTION.SHOW_OR_END:
		
			// In VIEW the button opens the confirm window, in ORGANIZE it ends organizing, and in
			// any other state it does nothing.
			if (state == InGameInputController.STATE.VIEW)
				ShowConfirmWindow();
			else if (state == InGameInputController.STATE.ORGANIZE)
				inputController.EndOrganize();
			break;

		case OrganizeButton.ACTION.HIDE_CONFIRM:
			HideConfirmWindow(true);
			break;

		case OrganizeButton.ACTION.START_ORGANIZE:
			HideConfirmWindow(false);
			inputController.ChangeState(InGameInputController.STATE.ORGANIZE);
			break;
		}
	}

	public void ShowConfirmWindow()
	{
		StartCoroutine(StartShowingConfirm());
	}
	
	private IEnumerator StartShowingConfirm()
	{
		isAnimating = true;

		confirmWindow.SetActive(true);
		// Input stays in CONFIRM while the window is open; cancelling returns it to VIEW, while
		// accepting goes straight to ORGANIZE.
		inputController.ChangeState(InGameInputController.STATE.CONFIRM);
		confirmTweener.Reset();
		confirmTweener.Tween();
		confirmBackground.alpha = 0;
		
		float t = 0;
		float dur = 0.2f;

		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;

			// The background fades to half alpha over 0.2 seconds, and the coroutine then also
			// waits for the window tweener to finish.
			confirmBackground.alpha = t / dur * 0.5f;
			yield return null;
		}

		while (confirmTweener.IsTweening)
		{
			yield return null;
		}

		isAnimating = false;
	}
	
	public void HideConfirmWindow(bool changeState)
	{
		StartCoroutine(StartHidingConfirm(changeState));
	}
	
	private IEnumerator StartHidingConfirm(bool changeState)
	{
		isAnimating = true;

		confirmTweener.TweenBack();
		
		float t = 0;
		float dur = 0.3f;
		
		while (t < dur)
		{
			t += Time.deltaTime;
			
			if (t > dur) 
				t = dur;
			
			confirmBackground.alpha = (1 - t / dur) * 0.5f;
			yield return null;
		}
		
		while (confirmTweener.IsTweening)
		{
			yield return null;
		}
		
		confirmWindow.SetActive(false);

		if (changeState)
			inputController.ChangeState(InGameInputController.STATE.VIEW);

		isAnimating = false;
	}
}
