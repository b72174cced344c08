/*
 * Raises the static ButtonClicked event with its configured action and plays a command sound; only
 * the HIDE_CONFIRM variant registers itself as a button while enabled.
 */
using UnityEngine;
using System;

public class OrganizeButton : BaseButtonZenvonix {

	public enum ACTION
	{
		SHOW_OR_END,
		HIDE_CONFIRM,
		START_ORGANIZE
	}

	public ACTION action;
	
	public static event Action<ACTION> ButtonClicked;

	void OnClick()
	{
		if (ButtonClicked != null)
			ButtonClicked(action);

		AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
	}
	
	public override void Click()
	{
		OnClick();
	}
	
	void OnEnable()
	{
		if (action == ACTION.HIDE_CONFIRM)
			AssignButton();
	}
	
	void OnDisable()
	{
		if (action == ACTION.HIDE_CONFIRM)
			ReleaseButton();
	}
}
