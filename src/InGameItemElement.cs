/*
 * Drives one inventory slot. It loads its item by ID, shows the owned count capped at 99 and
 * enables its collider only when at least one item is owned. A click is ignored while the
 * inventory slides; otherwise it moves input into item targeting and raises the static Pressed
 * event.
 */
using UnityEngine;
using System;

/// <summary>
/// One item slot in the inventory. ID must be a key of ZenvonixData.ItemDictionary.
/// </summary>
public class InGameItemElement : MonoBehaviour {

	public static event Action Pressed;

	public int ID;
	public UILabel Amount;
	public UISprite Icon;

	private ItemData item;
	private UIButton button;
	private bool isInitialized;

	private static InGameInputController input;
	private static InGameInventoryController inventory;

	/// <summary>
	/// EnableButton can also call Start when UpdateAmount runs before this object's own Start, and
	/// isInitialized keeps the setup to a single run.
	/// </summary>
	void Start()
	{
		if (!isInitialized)
		{
			item = ZenvonixData.ItemDictionary[ID];
			Icon.spriteName = item.Name;
			button = GetComponent<UIButton>();
			button.normalSprite = item.Name;

			if (!input)
				input = FindObjectOfType<InGameInputController>();
			if (!inventory)
				inventory = FindObjectOfType<InGameInventoryController>();

			isInitialized = true;
		}
	}

	public void UpdateAmount()
	{
		// A negative FortressIndex shows 99 and enables the button, whatever the stock.
		if (Communicator.FortressIndex < 0)
		{
			Amount.text = "99";
			EnableButton(true);
		}
		else
		{
			if (Communicator.Items.ContainsKey(ID))
			{
				int amount = Communicator.Items[ID];
				// Counts of 100 or more display as 99, so 150 shows 99 while 5 shows 5; a count of
				// 0 disables the button.
				Amount.text = amount < 100 ? amount.ToString() : "99";	
				EnableButton(amount > 0);
			}
			else
			{
				Amount.text = "0";
				EnableButton(false);
			}
		}
	}

	private void EnableButton(bool enable)
	{
		if (!isInitialized)
			Start();

		button.GetComponent<Collider>().enabled = enable;
		button.defaultColor = Color.white;
		button.UpdateColor(true);
	}

	void OnClick()
	{
		if (!inventory.IsTweening())
		{
			input.EnterTargetingItem(item);
			
			if (Pressed != null)
				Pressed();
		}
	}
}
