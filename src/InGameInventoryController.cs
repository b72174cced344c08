/*
 * Slides the inventory panel in and out with a set of position tweeners, and hides it when an item
 * is used, the character changes or input returns to the NONE state. Show activates the panel,
 * refreshes each item's count and tweens in. Hide tweens back and starts a coroutine that waits on
 * the first tweener. When that tweener stops, the panel stays active only if a Show came in
 * meanwhile, so a quick Show during a hide keeps the inventory open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameInventoryController : MonoBehaviour {

	public AzurePositionTweener[] tweeners;
	public UIPanel panel;
	public UIScrollView scroll;
	public InGameItemElement[] items;
	private bool shouldShow, isAutoHiding;

	private InGameInputController inputController;

	void Start()
	{
		inputController = FindObjectOfType<InGameInputController>();

		InGameInputController.Instance.ItemUsed += ItemUsedHandler;
		InGameInputController.Instance.CharacterChanged += CharacterHandler;
		InGameInputController.Instance.StateChanged += HandleStateChanged;

		// The tweeners are reset while the panel is active, and then the panel starts out hidden.
		panel.gameObject.SetActive(true);
		
		for (int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].Reset();
		}

		panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		InGameInputController.Instance.ItemUsed -= ItemUsedHandler;
		InGameInputController.Instance.CharacterChanged -= CharacterHandler;
		InGameInputController.Instance.StateChanged -= HandleStateChanged;
	}

	void HandleStateChanged (InGameInputController.STATE state)
	{
		switch (state) {
		
		case InGameInputController.STATE.NONE:
			Hide ();
			break;
		}
	}

	void CharacterHandler(InGameCharacter character)
	{
		Hide();
	}

	void ItemUsedHandler(int usesLeft)
	{
		Hide();
	}

	public bool IsTweening()
	{
		// Only the first tweener is checked; item slots use this to ignore presses while the panel
		// slides.
		return tweeners[0].IsTweening;
	}

	public void Show()
	{
		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX("SFX_InventoryOpen");
		shouldShow = true;
		scroll.ResetPosition();
		
		for (int i=0; i<items.Length; i++)
		{
			items[i].UpdateAmount();
		}
		
		for (int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].Tween();
		}
	}
	
	public void Hide()
	{
		// A panel that is already hidden is left alone, so several events calling Hide in a row do
		// nothing more.
		if (!panel.gameObject.activeSelf)
			return;
		
		panel.gameObject.SetActive(true);
		shouldShow = false;
		
		for (int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].TweenBack();
		}

		// isAutoHiding keeps a second coroutine from starting while one is still waiting on the
		// tweeners.
		if (!isAutoHiding)
			StartCoroutine(AutoHide());
	}

	public void SetToNoneState()
	{
		inputController.ChangeState(InGameInputController.STATE.NONE);
	}

	private IEnumerator AutoHide()
	{
		isAutoHiding = true;
		AzureSoundManager2D.PlaySFX("SFX_InventoryClose");

		while(tweeners[0].IsTweening)
		{
			yield return null;
		}
		
		isAutoHiding = false;
		panel.gameObject.SetActive(shouldShow);
	}
}
