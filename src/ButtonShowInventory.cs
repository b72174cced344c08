/*
 * A battle-screen button that opens the in-game inventory until the per-battle item allowance runs
 * out. Start picks the allowance for dungeon, PvP or skirmish and passes it straight to
 * ItemUsedHandler to fill the display. It then subscribes that handler to the input controller's
 * ItemUsed event, and OnDestroy unsubscribes it. While uses remain, a click deselects the
 * character, switches input to the inventory state and raises Pressed; once they are spent,
 * pressing only shows or hides a limit notice.
 */
using UnityEngine;
using System;

public class ButtonShowInventory: MonoBehaviour {
	
	
	private InGameInventoryController inventory;
	
	public UISprite disabler, restriction;
	public UILabel usesLeft;
	private UIButton button;
	
	private InGameInputController input;
	
	public static event Action Pressed;
	
	private Boolean used;
	
	// Use this for initialization
	void Start ()
	{
		input = InGameInputController.FindObjectOfType <InGameInputController>();
		inventory = InGameInventoryController.FindObjectOfType<InGameInventoryController>();
		
		button = GetComponent<UIButton>();
		
		Int32 maxUses;
		if (Communicator.IsDungeon)
		{
			maxUses = ZenvonixConstants.ITEM_USAGE_MAX_DUNGEON;
		}
		else if (Communicator.IsPVP)
		{
			maxUses = ZenvonixConstants.ITEM_USAGE_MAX_PVP;
		}
		else
		{
			maxUses = ZenvonixConstants.ITEM_USAGE_MAX_SKIRMISH;
		}
		
		ItemUsedHandler(maxUses);
		
		InGameInputController.Instance.ItemUsed += ItemUsedHandler;
	}
	
	void OnDestroy()
	{
		InGameInputController.Instance.ItemUsed -= ItemUsedHandler;
	}
	
	void ItemUsedHandler(Int32 left)
	{
		// Zero or any negative count marks the button as spent; e.g. left = 0 shows both overlays
		// and makes OnClick return at once.
		used = left <= 0;
		usesLeft.text = left.ToString();
		disabler.gameObject.SetActive(used);
		restriction.gameObject.SetActive (used);
	}
	
	void OnPress (Boolean pressed)
	{
		// Only a spent button shows the notice; while uses remain, presses are left to OnClick.
		if (!used) return;
		if (pressed) {
			InGameInfoController.Show(button, "Item usage limit reached".Capitalize());
		} else {
			InGameInfoController.Hide();
		}
	}

	void OnClick ()
	{
		if (used) return;
		input.UnselectCharacter();
		input.ChangeState(InGameInputController.STATE.INVENTORY);
		inventory.Show();
		
		if (Pressed != null) Pressed();
	}
}
