/*
 * Maps each button action to a call on the scene's UnitStatusMenuController. The three tabs open
 * indices 0, 1 and 2, the confirm actions open, close or accept the upgrade dialogs, and each
 * action plays its sound after the call. The controller is found once and shared statically.
 */
using UnityEngine;

[AddComponentMenu("World/UnitStatusMenuButton")]
public class UnitStatusMenuButton : BaseButtonZenvonix
{
	public enum ACTION
	{
		TAB_SKILL1,
		TAB_SKILL2,
		TAB_EQUIPMENT,
		CONFIRM_SKILL,
		CONFIRM_UNIT,
		CONFIRM_CLOSE,
		CONFIRM_OK
	}
	
	public ACTION action;
	
	private static UnitStatusMenuController controller;
	
	void Awake()
	{
		if (!controller)
		{
			controller = FindObjectOfType(typeof(UnitStatusMenuController)) 
				as UnitStatusMenuController;
		}
	}
	
	void Start()
	{
	
	}
	
	private void OnClick()
	{
		switch (action)
		{
		case ACTION.TAB_SKILL1:
			controller.ShowTab(0);
			AzureSoundManager2D.PlaySFX("SFX_TabStatus");
			break;
		case ACTION.TAB_SKILL2:
			controller.ShowTab(1);
			AzureSoundManager2D.PlaySFX("SFX_TabStatus");
			break;
		case ACTION.TAB_EQUIPMENT:
			controller.ShowTab(2);
			AzureSoundManager2D.PlaySFX("SFX_TabStatus");
			break;
		case ACTION.CONFIRM_SKILL:
			controller.ShowConfirmSkillUpgrade();
			AzureSoundManager2D.PlaySFX("REV3 pop up");
			break;
		case ACTION.CONFIRM_UNIT:
			controller.ShowConfirmUnitUpgrade();
			AzureSoundManager2D.PlaySFX("REV3 pop up");
			break;
		case ACTION.CONFIRM_CLOSE:
			controller.HideConfirmWindow();
			AzureSoundManager2D.PlaySFX("SFX_PopupClose");
			break;
		case ACTION.CONFIRM_OK:
			controller.Upgrade();
			AzureSoundManager2D.PlaySFX("SFX_LevelUpUnit");
			break;
		}
	}
	
	public override void Click()
	{
		OnClick();
	}
	
	/// <summary>
	/// Only the confirm-close button assigns itself while enabled and releases itself when
	/// disabled, which keeps the two calls paired.
	/// </summary>
	private void OnEnable()
	{
		if (action == ACTION.CONFIRM_CLOSE)
		{
			AssignButton();
		}
	}
	
	private void OnDisable()
	{
		if (action == ACTION.CONFIRM_CLOSE)
		{
			ReleaseButton();
		}
	}
}
