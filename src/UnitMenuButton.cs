/*
 * Routes a click to the scene's UnitMenuController according to action, plays the matching sound
 * for the expel steps, and then raises the static Pressed event for every action.
 */
using UnityEngine;
using System;

[AddComponentMenu("World/UnitMenuButton")]
public class UnitMenuButton : BaseButtonZenvonix
{
	public enum ACTION
	{
		UNIT_UNLOCK = 2,
		UNIT_BUY = 3,
		UNIT_EXPEL = 4,
		UNIT_INFO = 5,
		UNIT_EXPEL_CANCEL = 6,
		UNIT_EXPEL_OK = 7,
        UNIT_REVIVE = 8
	}
	
	public ACTION action;
	public UnitItem unitItem;
	
	/// <summary>
	/// Looked up once and shared by all buttons; the first Awake to run fills it.
	/// </summary>
	private static UnitMenuController controller;
	
	void Awake()
	{
		if (!controller)
		{
			controller = FindObjectOfType(typeof(UnitMenuController)) 
				as UnitMenuController;
		}
	}
	
	void Start()
	{
	
	}
	
	private void OnClick()
	{
		switch (action)
		{
		case ACTION.UNIT_UNLOCK:
			controller.UnlockUnit(unitItem);
			break;
			
		case ACTION.UNIT_BUY:
			controller.BuyUnit(unitItem);
			break;
			
		case ACTION.UNIT_EXPEL:
			// lastUnit is static because the expel button records the unit and a different button,
			// with action UNIT_EXPEL_OK, confirms it later.
			lastUnit = unitItem;
			controller.ShowExpelWindow();
			
			AzureSoundManager2D.PlaySFX("REV3 pop up");
			break;
			
		case ACTION.UNIT_EXPEL_CANCEL:
			controller.HideExpelWindow();
			AzureSoundManager2D.PlaySFX("SFX_PopupClose");
			break;
			
		case ACTION.UNIT_EXPEL_OK:
			controller.Expel(lastUnit);
			AzureSoundManager2D.PlaySFX("SFX_DismissUnit");
			break;
			
		case ACTION.UNIT_INFO:
			controller.UpdateInfo(unitItem.UnitID);
			break;

        case ACTION.UNIT_REVIVE:
		    controller.Revive(unitItem);
		    break;
			
		}
		
		if (Pressed != null)
		{
			Pressed(action);
		}
	}
	
	public override void Click()
	{
		OnClick();
	}
	
	private static UnitItem lastUnit;
	
	/// <summary>
	/// Only the expel-cancel button assigns itself while enabled and releases itself on disable,
	/// which keeps the two calls paired.
	/// </summary>
	private void OnEnable()
	{
		if (action == ACTION.UNIT_EXPEL_CANCEL)
		{
			AssignButton();
		}
	}
	
	private void OnDisable()
	{
		if (action == ACTION.UNIT_EXPEL_CANCEL)
		{
			ReleaseButton();
		}
	}
	
	public static event Action<ACTION> Pressed;
}
