/*
 * Closes the inventory on click by switching input to the NONE state, and registers itself as a
 * button only while enabled.
 */
using UnityEngine;


public class InGameInventoryCloseButton : BaseButtonZenvonix {

	InGameInventoryController inventory;

	void Start()
	{
		inventory = FindObjectOfType<InGameInventoryController>();
	}

	void OnClick()
	{
		inventory.SetToNoneState();
	}
	
	public override void Click()
	{
		OnClick();
	}

	void OnEnable()
	{
		AssignButton();
	}

	void OnDisable()
	{
		ReleaseButton();
	}
}
