/*
 * Shows the selected item's name, description, icon and owned count in a sliding panel while input
 * is in TARGETING_ITEM, with a glow that pulses in and out. Entering that state tweens the panel
 * in, starts the glow and hides the inventory. Any other state tweens the panel out, and
 * Hide(true) also reopens the inventory. AutoHide waits for the first tweener plus one frame, then
 * leaves the panel active and the glow running only if shouldShow was set again meanwhile.
 */
using UnityEngine;
using System.Collections;

public class InGameItemDescriptionController : MonoBehaviour 
{
	public UILabel itemName;
	public UILabel itemDescription;
	public UILabel itemAmount;
	public UISprite itemSprite;
	
	public AzurePositionTweener[] tweeners;
	public UIPanel panel;
	private bool shouldShow, isAutoHiding;

	private InGameInventoryController inventory;

	public UISprite glow;
	private bool isGlowing;

	void Start()
	{
		InGameInputController.Instance.ItemChanged += UpdateItemInfo;
		InGameInputController.Instance.StateChanged += StateHandler;

		inventory = FindObjectOfType<InGameInventoryController>();
		panel.gameObject.SetActive(true);
		ResetTweeners();
		panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		InGameInputController.Instance.ItemChanged -= UpdateItemInfo;
		InGameInputController.Instance.StateChanged -= StateHandler;
	}

	void UpdateItemInfo(ItemData item)
	{
		string name = HolyEmpireHelper.Capitalize(item.Name);
		
		// Skips the text rewrite when the same item is picked again; items are told apart by
		// capitalized name. The owned count changes with use, so it is always refreshed.
		if (itemName.text != name)
		{
			itemName.text = name;
			// Literal backslash-n pairs in the item data are turned into real line breaks.
			itemDescription.text = item.Description.Replace("\\n", "\n");
			itemSprite.spriteName = item.Name;
		}
		if (Communicator.Items.ContainsKey(item.ID))
			itemAmount.text = Communicator.Items[item.ID].ToString();
		else
			itemAmount.text = "0";
	}

	void StateHandler (InGameInputController.STATE state)
	{
		switch (state)
		{
		case InGameInputController.STATE.TARGETING_ITEM:
			panel.gameObject.SetActive(true);
			
			if (!isGlowing)
				StartCoroutine(StartGlowing());

			// Resetting before tweening in makes each entry start from the start position, even if
			// a hide was only part done.
			ResetTweeners();
			
			for (int i=0; i<tweeners.Length; i++)
			{
				tweeners[i].Tween();
			}
			
			shouldShow = true;
			inventory.Hide();
			break;

		default:
			Hide(false);
			break;
		}
	}

	private void ResetTweeners()
	{
		for (int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].Reset();
		}
	}

	public void Hide(bool showInventory)
	{
		if (!panel.gameObject.activeSelf)
			return;
		
		panel.gameObject.SetActive(true);
		
		for (int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].TweenBack();
		}
		
		shouldShow = false;

		if (!isAutoHiding)
			StartCoroutine(AutoHide());
		
		if (showInventory)
			inventory.Show();
	}
	
	private IEnumerator AutoHide()
	{
		isAutoHiding = true;
		
		while(tweeners[0].IsTweening)
		{
			yield return null;
		}

		yield return null;

		// Clearing isGlowing ends the StartGlowing loop once its current fade-in and fade-out pass
		// finishes.
		isGlowing = shouldShow;
		panel.gameObject.SetActive(shouldShow);
		isAutoHiding = false;
	}

	private IEnumerator StartGlowing()
	{
		isGlowing = true;

		float t = 0;
		float dur = 2;
		
		while (isGlowing)
		{
			while (t < dur)
			{
				t += Time.deltaTime;
				
				if (t > dur) 
					t = dur;

				glow.alpha = t/dur;
				yield return null;
			}

			while (t > 0)
			{
				t -= Time.deltaTime;
				
				if (t < 0) 
					t = 0;

				glow.alpha = t/dur;
				yield return null;
			}

			// Each full cycle lasts 4 seconds: alpha rises from 0 to 1 over 2 seconds and falls
			// back to 0 over 2, then the sprite turns to a random angle.
			glow.transform.Rotate(0, 0, Random.Range(0f, 360f));
		}
	}
}
